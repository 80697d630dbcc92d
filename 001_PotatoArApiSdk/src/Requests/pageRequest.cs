/*
 * Minimal paging query, sent by scan history with page and pageSize.
 */
using System;
using Potato.Ar.Api.Sdk.Restful;

namespace Potato.Ar.Api.Sdk.Requests
{
    [Serializable]
    public class pageRequest : BaseRequestResponse
    {
        public int page;
        public int pageSize;
    }
}
