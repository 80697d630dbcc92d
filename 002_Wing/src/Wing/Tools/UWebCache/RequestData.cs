/*
 * Wraps one decoded result in the memory cache with its raw and estimated sizes, cache metadata, a
 * reference count and the last hit time. MemoryCacher reads Used, Locked and HitTime to choose
 * what to release, and calls Dispose to free the underlying Unity asset.
 */
using System;
using UnityEngine;

namespace Wing.Tools.UWebCache
{
    //runtime cache
    public class RequestData
    {
        public CacheInfo CacheInfo = new CacheInfo();

        public bool Used
        {
            // Ref and UnRef maintain the count; any value above zero keeps MemoryCacher from
            // removing the entry.
            get { return _refCount > 0; }
        }

        public bool Locked
        {
            get { return CacheInfo.locked; }
            // The lock flag is stored in CacheInfo, so it travels with the metadata.
            set { CacheInfo.locked = value; }
        }

        public string ETag;
        public string LastModified;
        private int _refCount = 0;
        private long _size = 0;
        public long MemorySize = 0;
        /// <summary>
        /// Set at construction; Ref and Refresh move it forward, and entries with older values are
        /// evicted first.
        /// </summary>
        private float _hitTime = Time.realtimeSinceStartup;
        private object _data;

        public long Size { get { return _size; } }
        public float HitTime { get { return _hitTime; } }
        public object Data { get { return _data; } }

        /// <summary>
        /// MemorySize starts equal to the raw size until a request replaces it with an estimate.
        /// </summary>
        public void SetData(object data,long size)
        {
            _data = data;
            _size = size;
            MemorySize = size;
        }

        public void Ref()
        {
            ++_refCount;
            this.Refresh();
        }

        public void Refresh()
        {
            this._hitTime = Time.realtimeSinceStartup;
        }

        public void UnRef()
        {
            // Clamped at zero, so extra UnRef calls cannot make the count negative.
            _refCount = Mathf.Max(0, _refCount - 1);
        }

        //Release the asset
        public void Dispose()
        {
            // AssetBundle and AudioClip are checked before the general UnityEngine.Object case
            // because they are Objects too and need their own unload call. A bundle is unloaded
            // with false, which keeps assets already loaded from it.
            if (Data is AssetBundle)
            {
                ((AssetBundle)Data).Unload(false);
            }
            else if(Data is AudioClip)
            {
                ((AudioClip)Data).UnloadAudioData();
            }
            else if(Data is UnityEngine.Object)
            {
                UnityEngine.Object.Destroy(Data as UnityEngine.Object);
            }
            else if(Data is IDisposable)
            {
                ((IDisposable)Data).Dispose();
            }
        }
    }
}
