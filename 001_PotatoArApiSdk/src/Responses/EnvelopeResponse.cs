/*
 * Common response envelope: state text, error list, success flag and typed data. ProcessResponse
 * reads errors[0] from it on HTTP failure.
 */
using System;
using System.Collections.Generic;
using Potato.Ar.Api.Sdk.Restful;

namespace Potato.Ar.Api.Sdk.Responses
{
    [Serializable]
    public class EnvelopeResponse<T> : BaseRequestResponse
    {
        public string operationState;
        public List<string> errors;

        public bool success;

        public T data;
    }
}
