/*
 * Resource metadata returned by the resource lookups: identifiers, category, suffix, size and
 * dimensions, addTime as a long, and a config string.
 */
using System;

namespace Potato.Ar.Api.Sdk.Models
{
    [Serializable]
    public class ArResource
    {
        public string num;
        public string name;
        public string key;
        public string cate;
        public string suffix;
        public long addTime;
        public int width;
        public int height;
        public int size;
        public string config;
        public string description;
    }
}
