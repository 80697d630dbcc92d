/*
 * Generic and concrete single-value wrappers whose info field holds the payload inside an
 * envelope's data. The API classes read through the concrete types, e.g. ArCardDataInfo for card
 * lookup and BoolDataInfo for the review flag.
 */
using System;
using Potato.Ar.Api.Sdk.Restful;

namespace Potato.Ar.Api.Sdk.Models
{
    [Serializable]
    public class DataInfo<T>
    {
        public T info;
    }

    [Serializable]
    public class ArCardDataInfo
    {
        public ArCard info;
    }

    [Serializable]
    public class ArAlbumDataInfo
    {
        public ArAlbum info;
    }

    [Serializable]
    public class ResourceDataInfo
    {
        public ArResource info;
    }

    [Serializable]
    public class BoolDataInfo
    {
        public bool info;
    }
    
}
