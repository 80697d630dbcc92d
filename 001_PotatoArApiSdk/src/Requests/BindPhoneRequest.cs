/*
 * Phone-binding payload pairing the receiving number with its verification code.
 */
using System;
using Potato.Ar.Api.Sdk.Restful;

namespace Potato.Ar.Api.Sdk.Requests
{
    [Serializable]
    public class BindPhoneRequest:BaseRequestResponse
    {
        public string receive;
        public string verifyCode;
    }
}
