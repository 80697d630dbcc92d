/*
 * Finds the AR resource for the configured image number and caches its asset bundle under
 * "AssetBundle/", downloading it again when the local copy is missing or stale. It then puts the
 * bundle's prefab under this object and hands it to the tracker. SetAsyncAssets starts the search.
 * Its result fills getPath, assetBundleName and resourcesRotation, which GetModelBundle reads
 * later. A download is polled every frame by AssetBundleProgressBar, which starts the same loading
 * coroutine when the file is complete. A failed search logs the error and shows NoNetworkPanel
 * when the device is offline.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using FairyGUI;
using Potato.Ar.Api.Sdk;
using Potato.Ar.Api.Sdk.Models.Enums;
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;

public class VRShowModelBundle : MonoBehaviour
{
   /// <summary>
   /// Set in SetAsyncAssets; the bundle name is appended directly to this path.
   /// </summary>
   string getPath;
    /// <summary>
    /// 是否开启资源加载
    /// </summary>
    public bool isInfoLoadingPanel = false;
    /// <summary>
    /// 下载进度
    /// </summary>
    public float LoadProgress;
    /// <summary>
    /// bundle资源名称
    /// </summary>
    string assetBundleName;



    //自动显示模型旋转
    Vector3 resourcesRotation;
    [HideInInspector]
    public HttpDownLoad downLoad;
    
    /// <summary>
    /// Read once when the component is created, then passed as the platform argument of every image
    /// search.
    /// </summary>
    private readonly DeviceModelSystem GetPlatform = PlatformUtils.DeviceSystem;
    /// <summary>
    /// 异步获取bundl包
    /// </summary>
    public void SetAsyncAssets()
    {
        getPath = PlatformUtils.GetPath("AssetBundle/");
        if (!Directory.Exists(getPath))
        {
            Directory.CreateDirectory(getPath);
        }
        // The continuation is posted to the caller's synchronization context, so SetAsyncAssets
        // must be called from the main thread.
        ArApiProvider.Instance.Ar
               .ImageSearchAsync(PlatformUtils.IsArImageNum, GetPlatform, false)
               .ContinueWith(rlt => {
                   // Deferring the work once through the FairyGUI timer runs it inside the frame
                   // loop, where starting coroutines and touching GameObjects is allowed.
                   Timers.inst.Add(0.001f, 1, (object param2) => {
                       if (rlt.Exception is null)
                       {
                           PlatformUtils.VRBackground = rlt.Result.vrBackground;
                           PlatformUtils.ModelName = rlt.Result.name;
                           assetBundleName = rlt.Result.resource.name;
                           resourcesRotation = new Vector3(rlt.Result.arConfig.vrRotateX, rlt.Result.arConfig.vrRotateY, rlt.Result.arConfig.vrRotateZ);
                           FileInfo fileInfo = new FileInfo(getPath + assetBundleName);
                           // The cache is kept only if the sizes match and the upload time is not
                           // later than the file's creation time. For example, a server size of
                           // 1024 with a local length of 1024 loads the local file, but a local
                           // file created before the server's addTime is downloaded again.
                           if (fileInfo.Exists && rlt.Result.resource.size== fileInfo.Length && rlt.Result.resource.addTime <= PlatformUtils.DateTimeToLong(fileInfo.CreationTime))
                           {
                               DYQDebug.Log("本地加载 服务器上传时间："+ rlt.Result.resource.addTime + "本地新建时间：" +
                                   PlatformUtils.DateTimeToLong(fileInfo.CreationTime));
                               //如果本地文件存在直接调用
                               StartCoroutine(GetModelBundle(getPath+ assetBundleName));
                           }
                           else if (!fileInfo.Exists || (fileInfo.Exists && rlt.Result.resource.size != fileInfo.Length || 
                               fileInfo.Exists && rlt.Result.resource.addTime > PlatformUtils.DateTimeToLong(fileInfo.CreationTime)))
                           {
                               DYQDebug.Log("网络下载");
                               if (fileInfo.Exists)
                               {
                                   // The stale file is removed first, so the downloader writes a
                                   // fresh file under the same name.
                                   File.Delete(getPath + assetBundleName);
                               }
                               isInfoLoadingPanel = true;
                               downLoad = new HttpDownLoad();
                               downLoad.DownLoad(rlt.Result.resource.key, getPath, assetBundleName, GetModel, System.Threading.ThreadPriority.Normal);
                               // Progress is polled every frame until AssetBundleProgressBar sees
                               // the download finish and removes itself.
                               Timers.inst.AddUpdate(AssetBundleProgressBar);
                           }

                       }
                       else
                       {
                           //资源未使用读取场景中预制体
                           GetModel();
                           if (!PlatformUtils.GetNetworkState()) {
                               Timers.inst.Add(0.001f, 1, (object param) =>
                               {
                                   NoNetworkPanel nonetworkPanel = new NoNetworkPanel();
                                   nonetworkPanel.Show();
                               });
                           }
                           // A faulted task carries an AggregateException, so the useful message
                           // is on its inner exception.
                           DYQDebug.Log(rlt.Exception.InnerException.Message);
                       }
                   });
               }, TaskScheduler.FromCurrentSynchronizationContext());
    }
    void GetModel()
    {
        DYQDebug.Log("资源下载完成");
     }
    /// <summary>
    /// 请求bundle资源
    /// </summary>
    IEnumerator GetModelBundle(string url)
    {
        using (UnityWebRequest webRequest = UnityWebRequestAssetBundle.GetAssetBundle("file:///" + url))
        {
            yield return webRequest.SendWebRequest();
            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                DYQDebug.Log(webRequest.error);
                PlatformUtils.ModelName = string.Empty;
            }
            else if (webRequest.isDone)
            {
                var bundle = DownloadHandlerAssetBundle.GetContent(webRequest);
                // The prefab inside the bundle must have the same name as the bundle file.
                var prefab = bundle.LoadAsset<GameObject>(assetBundleName);
                GameObject model = Instantiate(prefab);//将模型实例化到场景中
                model.transform.parent = gameObject.transform;
                model.transform.localPosition = new Vector3(0, 0, 2);
                model.transform.localRotation = Quaternion.identity;
                model.transform.localScale = Vector3.one;
                // A server rotation of exactly zero leaves the identity rotation set above.
                if (resourcesRotation!=Vector3.zero)
                {
                    model.transform.localEulerAngles = resourcesRotation;
                }
                // The model is handed to the tracker only after the frame ends, once it has been
                // instantiated and placed.
                yield return new WaitForEndOfFrame();

                PlatformUtils.ModelName = string.Empty;
                BrileVel.Configuration.Current.TrackerObject=model;
                // Unload(false) releases the bundle but keeps the instantiated model and its
                // loaded assets alive.
                bundle.Unload(false);
            }
        }
    }
    /// <summary>
    /// 异步资源加载进度条
    /// </summary>
    /// <param name="param"></param>
    void AssetBundleProgressBar(object param)
    {
        if (downLoad != null)
        {
            // LoadProgress copies the downloader's progress each frame for other code to read.
            LoadProgress = downLoad.progress;
            if (downLoad.isDone)
            {
                DYQDebug.Log("下载完成后如果在卡上就加载");
                // Removing the update first ensures the loading coroutine starts only once per
                // download.
                Timers.inst.Remove(AssetBundleProgressBar);
               
                StartCoroutine(GetModelBundle(getPath + assetBundleName));
                var followCamera = GameObject.Find("3D").GetComponent<FollowCameraController>();
                followCamera.isOffTarget = false;
                PlatformUtils.ModelName = string.Empty;
            }
        }
    }
    IEnumerator LoadUIPackage()
    {
        string path = Application.streamingAssetsPath.Replace("\\", "/") + "/BL_1_DongFangWeiNaSi.i3d";
        if (Application.platform != RuntimePlatform.Android)
            path = "file:///" + path;
        var uwr = UnityWebRequestAssetBundle.GetAssetBundle(path);
        yield return uwr.SendWebRequest();
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.LogError(uwr.error);
        }
        else if (uwr.isDone)
        {
            AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(uwr);
            var prefab = bundle.LoadAsset<GameObject>("BL_1_DongFangWeiNaSi");
            GameObject model = Instantiate(prefab);
            model.transform.parent = gameObject.transform;
            model.transform.localPosition = new Vector3(0, 0, 2);
            model.transform.localEulerAngles = Vector3.zero;
            model.transform.localScale = Vector3.one;
        }
    }
}
