/*
 * JSON body for the image search POST: base64 image text, device system name and history flag.
 */
using System;
using Potato.Ar.Api.Sdk.Restful;

namespace Potato.Ar.Api.Sdk.Requests
{
    [Serializable]
    public class ImageSearchRequest: BaseRequestResponse
    {
        public string base64;
        public string deviceModelSystem;
        public bool history;
    }
}
