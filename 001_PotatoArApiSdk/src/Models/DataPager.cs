/*
 * Generic page wrapper pairing paging metadata with that page's items in dataList. PagerInfo holds
 * the page number, size, counts, offset and first and last flags as the server reports them.
 */
using System;
using System.Collections.Generic;

namespace Potato.Ar.Api.Sdk.Models
{
    [Serializable]
    public class DataPager<T>
    {
        public PagerInfo pager;

        public object paras;

        public List<T> dataList;
    }

    [Serializable]
    public class PagerInfo
    {
        public int pageNumber;

        public int pageSize;

        public int pageCount;

        public int recordCount;

        public bool first;

        public int offset;

        public bool last;
    }
}
