/*
 * Holds the app's one service client and the signed-in member saved in PlayerPrefs. The client
 * sends the member's token with every request, so a new token means a rebuilt client.
 */
using Potato.Ar.Api.Sdk;
using Potato.Ar.Api.Sdk.Models;
using UnityEngine;

public static class ArApiProvider
{
    private static readonly object sync = new object();
    private static PotatoArApi instance;

    /// <summary>
    /// Built on first use with the saved member's token (none before sign-in).
    /// </summary>
    public static PotatoArApi Instance
    {
        get
        {
            lock (sync)
            {
                if (instance == null)
                {
                    Build(memberByCache()?.token?.token);
                }
                return instance;
            }
        }
    }

    /// <summary>
    /// The saved member, or null when nobody is signed in.
    /// </summary>
    public static AccountInfo memberByCache()
    {
        string json = PlayerPrefs.GetString(Constants.KEY_MEMBER);
        return string.IsNullOrEmpty(json) ? null : JsonUtility.FromJson<AccountInfo>(json);
    }

    /// <summary>
    /// Saves the member and rebuilds the client with its token. A profile answer may come without a
    /// token; the saved one is kept then.
    /// </summary>
    public static void Reset(AccountInfo info)
    {
        lock (sync)
        {
            AccountInfo saved = memberByCache();
            if ((info.token == null || string.IsNullOrEmpty(info.token.token)) && saved != null)
            {
                info = new AccountInfo { member = info.member, token = saved.token };
            }
            PlayerPrefs.SetString(Constants.KEY_MEMBER, JsonUtility.ToJson(info));
            Build(info.token?.token);
        }
    }

    /// <summary>
    /// Rebuilds the client from what is saved now and saves nothing; after deleKeyMember the client
    /// goes on without a token.
    /// </summary>
    public static void ResetLogin(AccountInfo info)
    {
        lock (sync)
        {
            Build(memberByCache()?.token?.token);
        }
    }

    /// <summary>
    /// Forgets the saved member (signs out locally). The client keeps its token until the next
    /// rebuild, so a following profile request still reaches the server as this member.
    /// </summary>
    public static void deleKeyMember()
    {
        PlayerPrefs.DeleteKey(Constants.KEY_MEMBER);
    }

    private static void Build(string token)
    {
        instance = new PotatoArApi(PotatoArApi.Builder
            .WithApiKey(Constants.APP_KEY)
            .WithSecretKey(Constants.APP_SECRET)
            .WithBaseUrl(Constants.API_BASE_URL)
            .WithAuthToken(token)
            .Build());
    }
}
