/*
 * Extends HttpClient with blocking helpers. Get waits on GetAsync, and GetBytes reads that
 * response body into a byte array.
 */
using System.Net.Http;
using UnityEngine;

namespace HttpTexture
{
    public class HttpTexture : HttpClient
    {
        //获取消息响应
        public HttpResponseMessage Get(string url)
        {
            return GetAsync(url).Result;
        }

        //获取字节流
        public byte[] GetBytes(string url)
        {
            using HttpResponseMessage response = Get(url);
            return response.Content.ReadAsByteArrayAsync().Result;
        }


    }

}
