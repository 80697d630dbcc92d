/*
 * Holds decoded request results (RequestData) in memory by key and hands them back synchronously.
 * RemoveKey and Collect never release an entry that is in use (reference count above zero) or
 * locked, and a released entry has its asset disposed before it is removed. Update runs Collect
 * periodically. Collect first drops expired entries, then drops the least recently hit half if the
 * cache is still over the memory limit, and finally asks Unity to unload unused assets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Wing.Tools.UWebCache
{
    public class MemoryCacher
    {
        private Timer _timer = new Timer();
        private Dictionary<string, RequestData> _cacheDatas = new Dictionary<string, RequestData>();

        public bool HasKey(string key)
        {
            return _cacheDatas.ContainsKey(key);
        }

        public bool IsInTime(string key)
        {
            // The key must exist, because the dictionary indexer throws for a missing key, so
            // check HasKey first. An expiry equal to now already counts as out of time.
            var data = _cacheDatas[key];
            return data.CacheInfo.expires > Utils.ConvertDateTimeInt(DateTime.Now);
        }

        public void RemoveKey(string key)
        {
            if (_cacheDatas.ContainsKey(key))
            {
                var data = _cacheDatas[key];
                // Entries that are still referenced stay in place, so this call may remove
                // nothing.
                if (!data.Used)
                {
                    data.Dispose();
                    _cacheDatas.Remove(key);
                }
            }
        }

        public RequestData Get(string key)
        {
            if (HasKey(key))
            {
                return _cacheDatas[key];
            }
            return null;
        }

        public void Cache(string key, RequestData data)
        {
            // Storing refreshes the hit time, which makes a newly cached entry the last candidate
            // for size-based eviction.
            data.Refresh();

            _cacheDatas[key] = data;
        }

        /// <summary>
        /// Serves a request straight from memory: progress is reported as complete, the raw bytes
        /// are cleared, and the callback reports success with code 0 and an empty error.
        /// </summary>
        public void Dispatch(Request request)
        {
            request.OnProgress(1);
            request.ResponseRaw = null;
            request.Data = Get(request.Key);
            request.SourceType = ESourceType.Memory;
            request.OnCallback(true, 0, "");
        }

        public long GetTotalRawSize()
        {
            // Size is the recorded raw size, while MemorySize may hold an estimate instead, such
            // as the texture figure computed in Texture2DRequest.
            return _cacheDatas.Sum(p => p.Value.Size);
        }

        public long GetTotalCacheSize()
        {
            return _cacheDatas.Sum(p => p.Value.MemorySize);
        }

        //collect the expired datetime cache
        //collect all cache memory if bigger than cache limit
        public void Collect(bool all = false, bool checkCacheSize = true)
        {
            var beforeCacheSize = GetTotalCacheSize();
            // With the defaults, nothing happens until the total memory size exceeds
            // MaxMemoryCacheSize.
            if (all || !checkCacheSize || beforeCacheSize > CacherSettings.MaxMemoryCacheSize)
            {
                KeyValuePair<string,RequestData>[] toDelete = null;
                if(all)
                { 
                    toDelete = _cacheDatas.Where(c => !c.Value.Used && !c.Value.Locked).ToArray();
                }
                else
                {
                    var now = Utils.ConvertDateTimeInt(DateTime.Now);
                    // Otherwise only entries whose expiry is strictly before now are dropped.
                    toDelete = _cacheDatas.Where(c => c.Value.CacheInfo.expires<now && !c.Value.Used && !c.Value.Locked).ToArray();
                }
                for (int index = 0; index < toDelete.Length; index++)
                {
                    var cache = toDelete[index];
                    cache.Value.Dispose();
                    _cacheDatas.Remove(cache.Key);
                }

                if (CacherSettings.MaxMemoryCacheSize >= 0 && GetTotalCacheSize() > CacherSettings.MaxMemoryCacheSize)
                {
                    // Take uses the count of all remaining entries. With 10 entries, up to 5 of
                    // the unused, unlocked ones with the oldest HitTime are released.
                    toDelete = _cacheDatas
                        .Where(c => !c.Value.Used && !c.Value.Locked) //find all not used request
                        .OrderBy(mf => mf.Value.HitTime) //sort by hit time
                        .Take(_cacheDatas.Count / 2)
                        .ToArray();

                    for (int index = 0; index < toDelete.Length; index++)
                    {
                        var cache = toDelete[index];
                        cache.Value.Dispose();
                        _cacheDatas.Remove(cache.Key);
                    }
                }

                Resources.UnloadUnusedAssets(); // since we convert raw data to the target type( asset or audio or tex...), some local asset cache will take the memory, we should unload it here

                if (CacherSettings.ShowDebugInfo)
                {
                    long left = GetTotalCacheSize();
                    Debug.Log($"MemoryCacher:collect {Utils.ByteToM(beforeCacheSize - left)}M of {Utils.ByteToM(beforeCacheSize)}M, left {Utils.ByteToM(left)}");
                }
            }
        }

        public void Update()
        {
            // A negative MemoryAutoGCTime turns automatic collection off. Collect runs here with
            // its defaults, so only an oversized cache is trimmed.
            if (CacherSettings.MemoryAutoGCTime >= 0 && _timer.Elapsed >= CacherSettings.MemoryAutoGCTime)
            {
                Collect();
                _timer.Start();
            }
        }
    }
}
