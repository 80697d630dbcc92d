/*
 * Shared filter and paging fields. The query omits null strings and a null recommend, but always
 * sends page and pageSize, 0 when unset.
 */
using System;
using Potato.Ar.Api.Sdk.Restful;

namespace Potato.Ar.Api.Sdk.Requests
{
    [Serializable]
    public class CommonRequest: BaseRequestResponse
    {
        public string num;
        public string orderBy;
        public string cateName;
        public bool? recommend;
        public int page;
        public int pageSize;
    }
}
