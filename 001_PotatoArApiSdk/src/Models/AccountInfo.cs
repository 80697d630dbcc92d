/*
 * Serializable shapes for an account payload: the member's phone, plus an auth token with its
 * expiry time held as a long.
 */
using System;

namespace Potato.Ar.Api.Sdk.Models
{
    [Serializable]
    public class AccountInfo
    {
        public MemberInfo member;

        public MemberAuthInfo token;
    }
    [Serializable]
    public class MemberInfo
    {
        public string phone;
    }
    [Serializable]
    public class MemberAuthInfo
    {
        public string token;

        public long expireTime;
    }
}
