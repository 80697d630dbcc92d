/*
 * Card record returned by card lookup, image search and scan history, with a nested ArResource and
 * ArCardConfig.
 */
using System;
using Potato.Ar.Api.Sdk.Models.Enums;

namespace Potato.Ar.Api.Sdk.Models
{
    [Serializable]
    public class ArCard
    {
        public string num;
        public string type;
        public string name;
        public string audio;
        public string downloadLink;
        public string cover;
        public ArResource resource;
        public string description;
        public string intro;
        public bool free;
        public bool download;
        public bool isVr;
        public bool outOfCard;
        public string vrBackground;
        public bool purchased;
        /// <summary>
        /// Holds per-card placement values; a new config starts unscaled, as set up in
        /// ArCardConfig.
        /// </summary>
        public ArCardConfig arConfig;
    }
}
