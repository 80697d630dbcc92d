/*
 * List wrappers whose list field carries a collection as an envelope's data; ArApi and ArCardApi
 * read album lists through ArAlbumListInfo.
 */
using System;
using System.Collections.Generic;

namespace Potato.Ar.Api.Sdk.Models
{
    [Serializable]
    public class ListInfo<T>
    {
        public List<T> list;
    }

    [Serializable]
    public class ArCardListInfo
    {
        public List<ArCard> list;
    }

    [Serializable]
    public class ArAlbumListInfo
    {
        public List<ArAlbum> list;
    }
}
