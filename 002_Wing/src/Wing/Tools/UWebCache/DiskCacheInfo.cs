/*
 * Serializable records of the disk cache: one entry per cached file with key, utime and size, plus
 * a list of entries and an internal lookup keyed by string.
 */
using System;
using System.Collections.Generic;
using LitJson;

//工具：磁盘缓存

namespace Wing.Tools.UWebCache
{
    //记录磁盘缓存信息
    [Serializable]
    public class DiskCacheFileInfo
    {
        public string key;

        public int utime;

        public long size;

        public CacheInfo cacheinfo = new CacheInfo();

        /// <summary>
        /// Reads and writes the flag stored on cacheinfo, which is created with the record, so it
        /// works as long as cacheinfo is not replaced with null.
        /// </summary>
        public bool Locked
        {
            get { return cacheinfo.locked; }
            set { cacheinfo.locked = value; }
        }
    }

    //记录磁盘缓存文件
    [Serializable]
    public class DiskCacheInfo
    {
        public List<DiskCacheFileInfo> files = new List<DiskCacheFileInfo>();

        internal Dictionary<string, DiskCacheFileInfo> _files =
            new Dictionary<string, DiskCacheFileInfo>();
    }
}
