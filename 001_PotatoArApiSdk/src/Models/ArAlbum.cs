/*
 * Album record deserialized from album endpoints, carrying descriptive text, counts, links,
 * recommend and purchased flags, and its cards.
 */
using System;
using System.Collections.Generic;

namespace Potato.Ar.Api.Sdk.Models
{
    [Serializable]
    public class ArAlbum
    {
        public string num;
        public string name;
        public string cateName;
        public string identify;
        public string cover;
        public string slogen;
        public string intro;
        public string copyright;
        public int arCount;
        public int viewCount;
        public int favCount;
        public string buyLink;
        public string albumLink;
        public bool recommend;
        public bool purchased;
        /// <summary>
        /// Nested cards use the full ArCard shape, including each card's resource and arConfig.
        /// </summary>
        public List<ArCard> detail;
    }
}
