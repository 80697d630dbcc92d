/*
 * Per-entry cache metadata: expiry in unix seconds, plus the ETag and Last-Modified validators;
 * locked is not serialized.
 */
using System;
using UnityEngine.Networking;

namespace Wing.Tools.UWebCache
{
    [Serializable]
    public class CacheInfo
    {
        [NonSerialized]
        public bool locked = false;
        public int expires;
        public string etag;
        public string lastmodified;
    }
}
