/*
 * Thin JSON-over-HTTP client used by the API classes, with one HttpClient per instance bound to a
 * base address, a JSON Accept header and a fixed User-Agent. Each verb method builds its request:
 * a query string for GET, a JSON body for POST, PUT and PATCH. It then awaits the request, lets
 * ProcessResponse turn a non-success status into a ResponseException, and deserializes the body
 * into T with Unity's JsonUtility. T must derive from BaseRequestResponse, which is why the
 * envelope and image info types inherit it.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Potato.Ar.Api.Sdk.Responses;
using UnityEngine;

namespace Potato.Ar.Api.Sdk.Restful
{
    public class RestClient
    {
        private readonly Uri _baseUri;

        private readonly HttpClient _client;

        public RestClient(string baseUrl)
        {
            _baseUri = new Uri(baseUrl);
            // Relative routes resolve against this base; a route beginning with / replaces any
            // path in baseUrl, keeping only the scheme and host.
            _client = new HttpClient {BaseAddress = _baseUri};
            _client.DefaultRequestHeaders.Accept.Clear();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            AddHeader("User-Agent", "KLWB_HttpClient");
        }

        public void AddHeader(string key, string value)
        {
            // Removing first makes repeated calls overwrite the header instead of adding a second
            // value.
            _client.DefaultRequestHeaders.Remove(key);
            _client.DefaultRequestHeaders.Add(key, value);
        }

        public async Task<T> Get<T>(string route,BaseRequestResponse baseRequest = null) where T: BaseRequestResponse
        {
            var args = "";
            if (baseRequest != null)
            {
                // The query includes every non-null public field, so a request with only num set
                // still sends its int fields.
                args = baseRequest.GetQueryString();
                Debug.Log(args);
            }

            // Route and query are joined by plain concatenation, so a route that already holds a
            // query would end up with a second ?.
            var response = await _client.GetAsync(route + args);
            // Throws before any deserialization when the status is not successful, so callers only
            // receive T for successful responses.
            await ProcessResponse(response);
            // The body must match T's field names; fields absent from the JSON keep their defaults
            // in the new T.
            return JsonUtility.FromJson<T>(await response.Content.ReadAsStringAsync());
        }

        public async Task<T> Post<T>(string route, BaseRequestResponse baseRequest = null) where T : BaseRequestResponse
        {
            // A null request posts {} instead of an empty body.
            var content = new StringContent(baseRequest != null ? JsonUtility.ToJson(baseRequest):"{}",Encoding.UTF8 , "application/json");
            Debug.Log(content);
            var response = await _client.PostAsync(route, content);
            await ProcessResponse(response);
            return JsonUtility.FromJson<T>(await response.Content.ReadAsStringAsync());
        }

        public async Task<T> Put<T>(string route, BaseRequestResponse baseRequest = null) where T : BaseRequestResponse
        {
            var content = new StringContent(baseRequest != null ? JsonUtility.ToJson(baseRequest) : "{}", Encoding.UTF8 , "application/json");
            var response = await _client.PutAsync(route, content);
            await ProcessResponse(response);
            return JsonUtility.FromJson<T>(await response.Content.ReadAsStringAsync());
            
        }

        public async Task<T> Patch<T>(string route, BaseRequestResponse baseRequest) where T : BaseRequestResponse
        {
            HttpMethod method = new HttpMethod("PATCH");
            // Unlike Post and Put there is no null default; the body always comes from
            // baseRequest.
            var content = new StringContent(JsonUtility.ToJson(baseRequest), Encoding.UTF8 , "application/json");
            // Sends a hand-built message with the PATCH verb to an absolute Uri combined from the
            // base and the route.
            HttpRequestMessage httpRequestMessage = new HttpRequestMessage(method, new Uri(_baseUri, route))
                {Content = content};
            var response = await _client.SendAsync(httpRequestMessage);
            await ProcessResponse(response);
            return JsonUtility.FromJson<T>(await response.Content.ReadAsStringAsync());
            
        }

        public async Task<T> Delete<T>(string route) where T : BaseRequestResponse
        {
            // Delete sends no body and takes no request object.
            var response = await _client.DeleteAsync(new Uri(_baseUri, route));
            await ProcessResponse(response);
            return JsonUtility.FromJson<T>(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Virtual, so a subclass can change how failures are detected or reported.
        /// </summary>
        protected virtual async Task ProcessResponse(HttpResponseMessage response)
        {
            Debug.Log("STATUS CODE : " + response.StatusCode);
            if (!response.IsSuccessStatusCode)
            {
                // The body is read here only on failure; on success the calling method reads the
                // content afterwards.
                var content = await response.Content.ReadAsStringAsync();
                Debug.Log(content);
                var err = "数据通信出错";
                try
                {
                    // Uses the first server error as the message. If the body does not parse or
                    // errors is null or empty, the throw is caught and the fallback text replaces
                    // it.
                    err = JsonUtility.FromJson<EnvelopeResponse<string>>(content).errors[0];
                }
                catch
                {
                    err = "数据转换错误";
                }
                throw new ResponseException(err);
            }
        }
    }

    /// <summary>
    /// Separate error shape with a numeric code and an array of messages.
    /// </summary>
    [Serializable]
    public class ErrorResponse : BaseRequestResponse
    {
        public int code;
        public string[] errors;
    }
}
