/*
 * Decides sign-in state from the cached member and can confirm it with a profile request, whose
 * answer is written back through ArApiProvider. apiRequest attaches two continuations to a service
 * task. Failures are logged, with signature and token errors told apart by message text. Only
 * successful results reach the callback. CameraDevice looks up the AR camera component by its
 * scene path.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using easyar;
using Potato.Ar.Api.Sdk.Models;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ArService
{

    public static bool IsLogin()
    {

        return ArApiProvider.memberByCache() != null;
    }

    /// <summary>
    /// 强制判断异步请求，进入游戏场景优先判断这个
    /// </summary>
    public static async Task<bool> IsLoginForce()
    {
        // With no cached member, false is returned without any network request.
        if (!IsLogin())
        {
            return false;
        }
        try
        {
            AccountInfo AccountInfo = await ArApiProvider.Instance.Account.ProfileAsync();
            if (AccountInfo != null)
            {
                // Refreshes the stored account with the server's answer before reporting signed
                // in.
                ArApiProvider.Reset(AccountInfo);
                return true;
            }
            return false;
        }
        catch (Exception ex)
        {
            Debug.Log("强制判断登陆网络请失败==>" + ex.Message);
            return false;
        }

    }

    /// <summary>
    /// 异常情况下，弹出登陆注册界面之前，请求一次，如果token过期调用登陆逻辑提供正确的结果，如果不成功，弹出登陆注册界面
    /// </summary>
    public static async Task<bool> IsLoginFail()
    {
        try
        {
            // Unlike IsLoginForce, this asks the server even when nothing is cached.
            AccountInfo AccountInfo = await ArApiProvider.Instance.Account.ProfileAsync();
            if (AccountInfo != null)
            {
                ArApiProvider.ResetLogin(AccountInfo);
                return true;
            }
            return false;
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
            return false;
        }

    }


    public delegate void ApiRequestCallback<T>(T rlt);

    public static void apiRequest<T>(Task<T> task, ApiRequestCallback<T> callback)
    {

        task.ContinueWith((err) =>
        {

            // GetBaseException unwraps the AggregateException, so the innermost error's message
            // picks the branch below.
            string errInfo = err.Exception.GetBaseException().Message;
            if (errInfo.IndexOf("签名") >= 0)
            {

                Debug.Log("签名过期了，强制退出。并升级APP");
                return;
            }

            if (errInfo.IndexOf("令牌") >= 0)
            {

                Debug.Log("用户令牌过期了，需要强制用户退出");
                return;
            }


            Debug.Log(errInfo);
            return;

        }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());

        // A cancelled task matches neither continuation, so the callback is not called then.
        task.ContinueWith((rlt) =>
        {

            callback(rlt.Result);
            return;

        }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());

    }

    public static VideoCameraDevice CameraDevice()
    {
        return GameObject.Find("3D/EasyAR/VideoCameraDevice").GetComponent<VideoCameraDevice>();
    }
}
