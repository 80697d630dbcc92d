/*
 * Paging request filtered by typeRelation; page and pageSize are ints, so they are always sent.
 */
using System;
using Potato.Ar.Api.Sdk.Restful;

namespace Potato.Ar.Api.Sdk.Requests
{
    [Serializable]
    public class MyAlbumRequest:BaseRequestResponse
    {
        public string typeRelation;
        public int page;
        public int pageSize;
    }
}
