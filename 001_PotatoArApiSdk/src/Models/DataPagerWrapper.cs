/*
 * Nests a pager object one level under data, matching responses shaped as data.pager.dataList. The
 * album and card variants repeat the DataPager fields for one fixed item type. Scan history
 * reaches its cards through ArCardDataPager, then ArCardPager, then dataList.
 */
using System;
using System.Collections.Generic;

namespace Potato.Ar.Api.Sdk.Models
{
    public class DataPagerWrapper<T>
    {
        public DataPager<T> pager;
    }

    [Serializable]
    public class ArAlbumPager
    {
        public PagerInfo pager;

        public object paras;

        public List<ArAlbum> dataList;
    }

    [Serializable]
    public class ArAlbumDataPager
    {
        public ArAlbumPager pager;
    }

    [Serializable]
    public class ArCardDataPager
    {
        public ArCardPager pager;
    }

    [Serializable]
    public class ArCardPager
    {
        public PagerInfo pager;

        public object paras;

        public List<ArCard> dataList;
    }
}
