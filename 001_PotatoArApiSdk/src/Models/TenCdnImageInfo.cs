/*
 * Image metadata: format, dimensions, size, md5, photo_rgb, code and error. Deriving from
 * BaseRequestResponse lets RestClient's generic methods return it.
 */
using System;
using Potato.Ar.Api.Sdk.Restful;

namespace Potato.Ar.Api.Sdk.Models
{
    [Serializable]
    public class TenCdnImageInfo: BaseRequestResponse
    {
        public string format;
        public int width;
        public int height;
        public int size;
        public string md5;
        public string photo_rgb;

        public int code;

        public string error;
    }
}
