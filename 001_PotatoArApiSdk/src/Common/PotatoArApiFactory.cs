/*
 * Builds and owns the single RestClient that the API wrappers use, with fixed app key, auth token
 * and client info headers set at construction. For each request, ResetNowTs writes the current
 * Unix time in milliseconds into a timestamp header. ApiSign then hashes the path, that timestamp
 * and the app secret with MD5 into a signature header, so the two calls must run in that order.
 * The headers sit on one shared client, so every request sends the last values written.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Potato.Ar.Api.Sdk.Models;
using Potato.Ar.Api.Sdk.Restful;
using UnityEngine;

namespace Potato.Ar.Api.Sdk.Common
{
    public class PotatoArApiFactory : IPotatoArApiFactory
    {
        protected readonly string AppKey;

        protected readonly string AppSecret;

        protected string AuthToken;
        protected string ClientInfo;

        protected long NowTs = DateTime.Now.Millisecond;

        // 共有的API客户端
        protected readonly RestClient RestClient;

        /// <summary>
        ///     构造函数
        /// </summary>
        /// <param name="appKey"></param>
        /// <param name="appSecret"></param>
        /// <param name="authToken"></param>
        /// <param name="clientInfo"></param>
        /// <param name="baseUrl"></param>
        protected internal PotatoArApiFactory(string appKey, string appSecret, string authToken, string clientInfo, string baseUrl) {
            // Only the key is required; secret, token and client info may be empty, and an empty
            // base URL falls back to a built-in default.
            if (string.IsNullOrEmpty(appKey))
                throw new ArgumentNullException(nameof(appKey));
            AppKey = appKey;
            AppSecret = appSecret;
            AuthToken = authToken;
            ClientInfo = clientInfo;
            if (string.IsNullOrEmpty(baseUrl)) baseUrl = "http://ar-service.example";
            RestClient = CreateRestClient(baseUrl);
        }

        /// <summary>
        /// Returns the same instance on every call instead of a new client, which is why all
        /// wrappers share headers.
        /// </summary>
        public RestClient CreateClient() {
            return RestClient;
        }

        public string GenerateMD5(string txt) {
            using (var hash = MD5.Create()) {
                var data = Encoding.Default.GetBytes(txt);
                var hashed = hash.ComputeHash(data);

                var sBuilder = new StringBuilder();

                // Each byte becomes two lowercase hex digits, so the 16-byte MD5 digest gives a
                // 32-character string.
                for (var i = 0; i < hashed.Length; i++)
                    sBuilder.Append(hashed[i].ToString("x2"));

                return sBuilder.ToString();
            }
        }

        public long ResetNowTs() {
            NowTs = ToUnixTime(DateTime.Now);
            RestClient.AddHeader("X-TIMESTAMP", NowTs.ToString());
            return NowTs;
        }

        public string ApiSign(string urlPath) {
            // Plain concatenation with no separator: path "/a", timestamp 1000 and secret "s" hash
            // the text "/a1000s".
            var sign = GenerateMD5(urlPath + NowTs + AppSecret);
            RestClient.AddHeader("X-APP-SIGN", sign);
            return sign;
        }

        public long ToUnixTime(DateTime date) {
            var utc0 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // The date is converted to UTC first, so the local time zone does not change the
            // result; one second after the epoch yields 1000.
            return Convert.ToInt64((date.ToUniversalTime() - utc0).TotalMilliseconds);
        }

        /// <summary>
        /// Virtual so a subclass can change the fixed headers; it runs once, while the client is
        /// created in the constructor.
        /// </summary>
        protected virtual System.Collections.Generic.Dictionary<string, string> GetHeaders() {
            var ts = ToUnixTime(DateTime.Now);
            var hHeaders = new System.Collections.Generic.Dictionary<string, string> {
                {"X-APP-CLIENT", "potato-api-sdk"}
            };
            if (!string.IsNullOrEmpty(AppKey))
                hHeaders.Add("X-APP-KEY", AppKey);
            if (!string.IsNullOrEmpty(AuthToken))
                hHeaders.Add("X-AUTH-TOKEN", AuthToken);
            var clientInfo= ClientInfo;
            // When no client info was given, a description of the device is serialized instead; if
            // that throws, the header value is left null.
            if (string.IsNullOrEmpty(clientInfo))
            {
                try
                {
                    clientInfo = JsonUtility.ToJson(new ClientDeviceInfo());
                }
                catch (Exception)
                {
                    clientInfo = null;
                }
            }
            hHeaders.Add("X-CLIENT-INFO", clientInfo);
            return hHeaders;
        }

        private RestClient CreateRestClient(string baseUrl) {
            var restClient = new RestClient(baseUrl);
            var hHeaders = GetHeaders();
            foreach (var key in hHeaders.Keys) restClient.AddHeader(key, hHeaders[key]);
            return restClient;
        }
    }
}
