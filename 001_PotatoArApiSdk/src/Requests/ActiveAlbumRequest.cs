/*
 * Album activation payload. Field names become the JSON keys or query names, so renaming one
 * changes what is sent.
 */
using System;
using Potato.Ar.Api.Sdk.Restful;

namespace Potato.Ar.Api.Sdk.Requests
{
    [Serializable]
    public class ActiveAlbumRequest : BaseRequestResponse
    {
        public string albumNum;
        public string codeNum;
        public string deviceInfo;
    }
}
