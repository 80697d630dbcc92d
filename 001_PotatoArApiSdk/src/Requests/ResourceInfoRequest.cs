/*
 * Query fields for resource lookup; AppApi fills one of them and sends the other as an empty
 * string.
 */
using System;
using Potato.Ar.Api.Sdk.Restful;

namespace Potato.Ar.Api.Sdk.Requests
{
    [Serializable]
    public class ResourceInfoRequest : BaseRequestResponse
    {
        public string num;
        public string link;
    }
}
