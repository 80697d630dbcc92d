/*
 * Base type for requests and responses. It gives every request a query string built by reflection,
 * and it declares the exception RestClient throws on HTTP failure.
 */
using System;
using System.Reflection;
using UnityEngine.Networking;

namespace Potato.Ar.Api.Sdk.Restful
{
    [Serializable]
    public class BaseRequestResponse
    {
        public string GetQueryString()
        {
            var fields = this.GetType().GetFields();

            var requestParameter = "?";
            foreach (FieldInfo field in fields)
            {
                // Only public fields are read, in reflection order. Null values are skipped, so
                // unset strings and null nullables vanish while ints and bools always appear. For
                // example, pageRequest with page 1 and pageSize 20 yields ?page=1&pageSize=20.
                if (field.GetValue(this) == null)
                    continue;
                // Both name and value are URL-escaped, and the & is left out only while the string
                // is still the bare leading ?. With no non-null fields the result is a lone ?.
                requestParameter += (requestParameter.Length == 1 ? "" : "&") + UnityWebRequest.EscapeURL(field.Name) + "=" + UnityWebRequest.EscapeURL(field.GetValue(this).ToString());
            }
            
            return requestParameter;
        }
    }

    [Serializable]
    public class ResponseException : Exception
    {
        public ResponseException()
        {
        }

        public ResponseException(string errorMsg) : base(errorMsg)
        {
        }
    }
}
