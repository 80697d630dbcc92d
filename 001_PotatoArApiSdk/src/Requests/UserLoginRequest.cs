/*
 * Login payload pairing the phone number with its verification code.
 */
using System;
using Potato.Ar.Api.Sdk.Restful;

namespace Potato.Ar.Api.Sdk.Requests
{
    [Serializable]
    public class UserLoginRequest:BaseRequestResponse
    {
        public string phone;
        public string code;
    }
}
