/*
 * Resolves what an AR tracking target named after this GameObject should show, and places it under
 * this transform. SetAsyncAssets asks the AR API about the name and records purchase and off-card
 * state. By resource category it then either loads a cached file from the AssetBundle directory,
 * or deletes a stale copy and starts an HttpDownLoad. A per-frame FairyGUI update callback copies
 * download progress into LoadProgress; once the download reports done, it removes itself and
 * starts the matching coroutine. Those coroutines instantiate a bundle model or a Resources
 * prefab, apply the arConfig transform held in fields, hand the object to
 * AppConfig.Current.TrackerObject and clear PlatformUtils.ModelName.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using FairyGUI;
using ImageTrackingVideo;
using Potato.Ar.Api.Sdk;
using Potato.Ar.Api.Sdk.Models;
using Potato.Ar.Api.Sdk.Models.Enums;
using UnityEngine;
using UnityEngine.Networking;
using System.Threading.Tasks;
using AppConfig = BrileVel.Configuration;
using DeviceModelSystem = Potato.Ar.Api.Sdk.Models.Enums.DeviceModelSystem;
using ResourceCate = Potato.Ar.Api.Sdk.Models.Enums.ResourceCate;
using ThreadPriority = System.Threading.ThreadPriority;
using Timers = FairyGUI.Timers;

/// <summary>
/// All per-search and per-download state lives in instance fields, so a second SetAsyncAssets call
/// while one is pending overwrites downLoad, imageAudio, assetBundleName and the arConfig vectors
/// used by the first.
/// </summary>
public class InstantiateModelPrefab : MonoBehaviour
{
    public UnityWebRequest webRequest;

    /// <summary>
    /// Mirrors downLoad.progress and is refreshed on each update pass by whichever progress
    /// callback is registered; it is not reset when a resource comes from the local cache.
    /// </summary>
    public float LoadProgress;

    /// <summary>
    /// Set to true just before a download starts. Set back to false by GetModel and at the start of
    /// each loader coroutine.
    /// </summary>
    public bool isInfoLoadingPanel;

    public string ClearBufferSize;

    /// <summary>
    /// Cache directory resolved by SetAsyncAssets. Every download target and local load path is
    /// built by concatenating it with a file name, so it must be set before any progress callback
    /// or loader runs.
    /// </summary>
    private string getPath;

    /// <summary>
    /// Resource name from the search result, used both as the cached file name and as the asset
    /// name looked up inside the loaded bundle.
    /// </summary>
    private string assetBundleName;

    /// <summary>
    /// Current downloader; a new instance replaces it on every download, and the progress callbacks
    /// poll whichever instance it holds at that moment.
    /// </summary>
    [HideInInspector]public HttpDownLoad downLoad;

    ReloadPanel reloadPanel;

    ProviderPanelTips providerPanel;

    /// <summary>
    /// arConfig position, rotation (Euler degrees) and scale from the last search result, applied
    /// to the first child of the instantiated prefab by the loader coroutines.
    /// </summary>
    private Vector3 resourcesLoPosition;
    private Vector3 resourcesScale;
    private Vector3 resourcesRotation;
    /// <summary>
    /// Key of a download that runs after another step. It holds the audio URL for image targets, or
    /// the video resource key for transparency videos, and is read later by GetTVideoAudio and
    /// GetDownFinishImage.
    /// </summary>
    private string imageAudio;
    /// <summary>
    /// Platform value read once when the component is constructed and sent with every image search.
    /// </summary>
    private readonly DeviceModelSystem GetPlatform = PlatformUtils.DeviceSystem;

    private void Start()
    {
        // Both panels are created here, and the search callback in SetAsyncAssets calls methods on
        // them, so Start has to have run before a search completes.
        reloadPanel = new ReloadPanel();
        providerPanel = new ProviderPanelTips();
    }

    /// <summary>
    /// The API call is asynchronous. Its continuation is bound to the calling synchronization
    /// context and then deferred once more through a one-shot FairyGUI timer, so the body below
    /// runs from the timer loop rather than directly inside the task.
    /// </summary>
    public void SetAsyncAssets()
    {
        // Creates the cache directory up front so that HttpDownLoad and the FileInfo checks below
        // have a directory to work in.
        getPath = PlatformUtils.GetPath("AssetBundle/");

        if (!Directory.Exists(getPath))
        {
            Directory.CreateDirectory(getPath);
        }

        // name is the GameObject's name and serves as the search key. The task's Exception is
        // inspected rather than awaited, so a failed search lands in the else branch at the end of
        // the callback.
        ArApiProvider.Instance.Ar.ImageSearchAsync(name, GetPlatform, true).ContinueWith(rlt =>
        {
            // A delay of 0.001 seconds with a repeat count of 1 makes this a single callback on
            // the next timer pass.
            Timers.inst.Add(0.001f, 1, param2 =>
            {
                if (rlt.Exception == null)
                {
                    //设置一个是否线下的状态
                    PlatformUtils.IsARCardNum = string.Empty;
                    AppConfig.Current.OpenOffCardMode = rlt.Result.outOfCard;
                    
                    // Unpaid cards stop here. IsARCardNum, cleared just above on every successful
                    // search, is refilled with the scanned name; the activation panel opens, an
                    // analytics event is sent, and nothing is loaded.
                    if (!rlt.Result.purchased)
                    {
                        PlatformUtils.IsARCardNum = name;
                        providerPanel.Show();
                        PlatformUtils.TDAA_CUSTOM("扫描_弹出激活", "扫描未付费卡片弹出激活框");
                        return;
                    }

                    // If the reload panel is already visible the result is dropped; otherwise it
                    // is hidden before loading continues.
                    if ((reloadPanel !=null)&& (reloadPanel.isShowing))
                    {
                        return;
                    }
                    else
                    {
                        reloadPanel.Hide();
                    }

                    DYQDebug.Log("当前识别图的资源类型："+rlt.Result.resource.cate);
                    
                    // ResourceCate (3D)
                    if (rlt.Result.resource.cate == ResourceCate.AR_MODEL.ToString())
                    {
                        // ResourceCateImage false marks a 3D model result; the image, transparency
                        // video and video categories all set it to true.
                        AppConfig.Current.ResourceCateImage = false;
                        PlatformUtils.ModelName = rlt.Result.name;
                        assetBundleName = rlt.Result.resource.name;
                        resourcesLoPosition = new Vector3(rlt.Result.arConfig.arPosX,rlt.Result.arConfig.arPosY,rlt.Result.arConfig.arPosZ);
                        resourcesRotation = new Vector3(rlt.Result.arConfig.arRotateX,rlt.Result.arConfig.arRotateY,rlt.Result.arConfig.arRotateZ);
                        resourcesScale = new Vector3(rlt.Result.arConfig.arScaleX,rlt.Result.arConfig.arScaleY,rlt.Result.arConfig.arScaleZ);
                        PlatformUtils.TDAA_CUSTOM("扫描_成功",rlt.Result.name);
                        // The bundle is cached under its resource name, and one of three outcomes
                        // follows. It is reused when the size matches and the server addTime is
                        // not newer than the file's creation time (both in Unix seconds). It is
                        // re-downloaded when the file is missing or the size differs, and also
                        // when only the time is newer.
                        var file = new FileInfo(getPath+assetBundleName);
                        // Example: size 2048 on both sides with addTime 1000 and local creation at
                        // 1200 gives a local load; addTime 1300 fails this test and falls through
                        // to the later branches.
                        if (file.Exists && rlt.Result.resource.size == file.Length && rlt.Result.resource.addTime <= DateTimeToLong(file.CreationTime))
                        {
                            DYQDebug.Log("本地加载 服务器上传时间："+rlt.Result.resource.addTime+"本地新建时间："+DateTimeToLong(file.CreationTime));
                            StartCoroutine(GetModelBundle(getPath + assetBundleName));
                        }
                        else if (!file.Exists || (file.Exists && rlt.Result.resource.size != file.Length))
                        {
                            DYQDebug.Log("网络下载");
                            if (file.Exists)
                            {
                                DYQDebug.Log("服务器文件大小："+rlt.Result.resource.size);
                                DYQDebug.Log("本地文件大小"+file.Length);
                                File.Delete(getPath+assetBundleName);
                            }
                            isInfoLoadingPanel = true;
                            downLoad = new HttpDownLoad();
                            downLoad.DownLoad(rlt.Result.resource.key,getPath, assetBundleName, GetModel, ThreadPriority.Normal);
                            FairyGUI.Timers.inst.AddUpdate(AssetBundleProgressBar);
                        }
                        else if (!file.Exists || (file.Exists && rlt.Result.resource.addTime > DateTimeToLong(file.CreationTime)))
                        {
                            DYQDebug.Log("网络下载");
                            if (file.Exists)
                            {
                                DYQDebug.Log("服务器文件创建时间："+rlt.Result.resource.addTime);
                                DYQDebug.Log("本地文件创建时间："+DateTimeToLong(file.CreationTime));
                                File.Delete(getPath+assetBundleName);
                            }
                            isInfoLoadingPanel = true;
                            downLoad = new HttpDownLoad();
                            downLoad.DownLoad(rlt.Result.resource.key,getPath, assetBundleName, GetModel, ThreadPriority.Normal);
                            FairyGUI.Timers.inst.AddUpdate(AssetBundleProgressBar);
                        }
                    }

                    //ResourceCate_Image(0)
                    else if (rlt.Result.resource.cate == ResourceCate.IMAGE.ToString()) 
                    {
                        // Image targets publish their name and intro through PlatformUtils, and
                        // the resource key goes to ModelUrl. Only the companion audio is
                        // downloaded and cached here, as <name>.mp3.
                        AppConfig.Current.ResourceCateImage = true;
                        PlatformUtils.ModelName = rlt.Result.name;
                        PlatformUtils.ModelTipsName = rlt.Result.name;
                        PlatformUtils.ModelInfo = rlt.Result.intro;
                        
                        PlatformUtils.ModelUrl = rlt.Result.resource.key;
                        resourcesLoPosition = new Vector3(rlt.Result.arConfig.arPosX, rlt.Result.arConfig.arPosY,
                            rlt.Result.arConfig.arPosZ);
                        resourcesRotation = new Vector3(rlt.Result.arConfig.arRotateX, rlt.Result.arConfig.arRotateY,
                            rlt.Result.arConfig.arRotateZ);
                        resourcesScale = new Vector3(rlt.Result.arConfig.arScaleX, rlt.Result.arConfig.arScaleY,
                            rlt.Result.arConfig.arScaleZ);
                        PlatformUtils.TDAA_CUSTOM("扫描_成功",rlt.Result.name);
                        // The cache test compares the resource's size and addTime against the .mp3
                        // file. GetAudio is given the path without an extension and appends .mp3
                        // itself.
                        var file = new FileInfo(getPath+gameObject.name+".mp3");
                        if (file.Exists && rlt.Result.resource.size == file.Length && rlt.Result.resource.addTime <= DateTimeToLong(file.CreationTime))
                        {
                            DYQDebug.Log("本地加载");
                            StartCoroutine(GetAudio(getPath+name));
                        }
                        else if (!file.Exists || (file.Exists && rlt.Result.resource.size != file.Length))
                        {
                            DYQDebug.Log("网络下载");
                            if (file.Exists)
                            {
                                DYQDebug.Log("服务器文件大小："+rlt.Result.resource.size);
                                DYQDebug.Log("本地文件大小"+file.Length);
                                File.Delete(getPath+gameObject.name+".mp3");
                            }

                            // With no audio URL the image panel flag is raised, and the method
                            // returns with no download started and nothing instantiated.
                            if (rlt.Result.audio == null || rlt.Result.audio == string.Empty || rlt.Result.audio == "")
                            {
                                PlatformUtils.IsInfoScanitImagePanel = true;
                                return;
                            }
                            
                            // The audio URL is kept in imageAudio and downloaded under the
                            // GameObject's name; AssetImageAudioProgressBar starts GetAudio when
                            // it finishes.
                            imageAudio = rlt.Result.audio;
                            isInfoLoadingPanel = true;
                            downLoad = new HttpDownLoad();
                            downLoad.DownLoad(rlt.Result.audio,getPath, gameObject.name+".mp3", GetModel, ThreadPriority.Normal);
                            FairyGUI.Timers.inst.AddUpdate(AssetImageAudioProgressBar);
                        }
                        else if (!file.Exists || (file.Exists && rlt.Result.resource.addTime > DateTimeToLong(file.CreationTime)))
                        {
                            DYQDebug.Log("网络下载");
                            if (file.Exists)
                            {
                                DYQDebug.Log("服务器文件大小："+rlt.Result.resource.size);
                                DYQDebug.Log("本地文件大小"+file.Length);
                                File.Delete(getPath+gameObject.name + ".mp3");
                            }

                            if (rlt.Result.audio == null || rlt.Result.audio == string.Empty || rlt.Result.audio == "")
                            {
                                PlatformUtils.IsInfoScanitImagePanel = true;
                                return;
                            }
                            
                            imageAudio = rlt.Result.audio;
                            isInfoLoadingPanel = true;
                            downLoad = new HttpDownLoad();
                            downLoad.DownLoad(rlt.Result.audio,getPath, gameObject.name+".mp3", GetModel, ThreadPriority.Normal);
                            FairyGUI.Timers.inst.AddUpdate(AssetImageAudioProgressBar);
                        }
                    }
                    
                    //ResourceCate_TransparencyVideo(2)
                    else if (rlt.Result.resource.cate == ResourceCate.TRANSPARENCY_VIDEO.ToString())
                    {
                        // Transparency video uses <name>.mp4 for the cache test. A companion .mp3,
                        // if present on disk, is played by GetTransparencyVideo.
                        AppConfig.Current.ResourceCateImage = true;
                        PlatformUtils.ModelName = rlt.Result.name;
                        resourcesLoPosition = new Vector3(rlt.Result.arConfig.arPosX, rlt.Result.arConfig.arPosY,
                            rlt.Result.arConfig.arPosZ);
                        resourcesRotation = new Vector3(rlt.Result.arConfig.arRotateX, rlt.Result.arConfig.arRotateY,
                            rlt.Result.arConfig.arRotateZ);
                        resourcesScale = new Vector3(rlt.Result.arConfig.arScaleX, rlt.Result.arConfig.arScaleY,
                            rlt.Result.arConfig.arScaleZ);
                        PlatformUtils.TDAA_CUSTOM("扫描_成功",rlt.Result.name);
                        var file = new FileInfo(getPath+gameObject.name+".mp4");
                        if (file.Exists && rlt.Result.resource.size == file.Length && rlt.Result.resource.addTime <= DateTimeToLong(file.CreationTime))
                        {
                            DYQDebug.Log("本地加载");
                            StartCoroutine(GetTransparencyVideo(getPath+name));   
                        }
                        else if (!file.Exists || (file.Exists && rlt.Result.resource.size != file.Length))
                        {
                            DYQDebug.Log("网络下载");
                            if (file.Exists)
                            {
                                DYQDebug.Log("服务器文件大小："+rlt.Result.resource.size);
                                DYQDebug.Log("本地文件大小"+file.Length);
                                File.Delete(getPath+gameObject.name+".mp4");
                            }
                            
                            // imageAudio holds the video key here, so GetTVideoAudio can fetch the
                            // video after the audio stage.
                            imageAudio = rlt.Result.resource.key;
                            isInfoLoadingPanel = true;
                            downLoad = new HttpDownLoad();
                            // Without audio, the .mp4 download starts at once with its progress
                            // callback. With audio, the .mp3 goes first with GetTVideoAudio as its
                            // completion callback, and that callback then starts the .mp4
                            // download. No progress callback runs during the audio stage, so
                            // LoadProgress is not updated for it.
                            if ( rlt.Result.audio == string.Empty || rlt.Result.audio == null || rlt.Result.audio == "")
                            {
                                downLoad.DownLoad(imageAudio,getPath, gameObject.name+".mp4", GetModel,ThreadPriority.Normal);
                                FairyGUI.Timers.inst.AddUpdate(AssetTransparencyVideoProgressBar);
                                return;
                            }
                            downLoad.DownLoad(rlt.Result.audio,getPath, gameObject.name+".mp3", GetTVideoAudio, ThreadPriority.Normal);
                        }
                        else if (!file.Exists || (file.Exists && rlt.Result.resource.addTime > DateTimeToLong(file.CreationTime)))
                        {
                            DYQDebug.Log("网络下载");
                            if (file.Exists)
                            {
                                DYQDebug.Log("服务器文件创建时间："+rlt.Result.resource.addTime);
                                DYQDebug.Log("本地文件创建时间："+DateTimeToLong(file.CreationTime));
                                File.Delete(getPath+gameObject.name+".mp4");
                            }
                            
                            imageAudio = rlt.Result.resource.key;
                            isInfoLoadingPanel = true;
                            downLoad = new HttpDownLoad();
                            if ( rlt.Result.audio == string.Empty || rlt.Result.audio == null || rlt.Result.audio == "")
                            {
                                downLoad.DownLoad(imageAudio,getPath, gameObject.name+".mp4", GetModel,ThreadPriority.Normal);
                                FairyGUI.Timers.inst.AddUpdate(AssetTransparencyVideoProgressBar);
                                return;
                            }
                            downLoad.DownLoad(rlt.Result.audio,getPath, gameObject.name+".mp3", GetTVideoAudio,ThreadPriority.Normal);
                        }
                    }
                    
                    // ResourceCate_Video(1)
                    else if (rlt.Result.resource.cate == ResourceCate.VIDEO.ToString())
                    {
                        // A plain video is cached as <name>.mp4 and handed to GetVideo, which only
                        // sets the player's path; no audio is fetched for this category.
                        AppConfig.Current.ResourceCateImage = true;
                        PlatformUtils.ModelName = rlt.Result.name;
                    
                        resourcesLoPosition = new Vector3(rlt.Result.arConfig.arPosX, rlt.Result.arConfig.arPosY,
                            rlt.Result.arConfig.arPosZ);
                        resourcesRotation = new Vector3(rlt.Result.arConfig.arRotateX, rlt.Result.arConfig.arRotateY,
                            rlt.Result.arConfig.arRotateZ);
                        resourcesScale = new Vector3(rlt.Result.arConfig.arScaleX, rlt.Result.arConfig.arScaleY,
                            rlt.Result.arConfig.arScaleZ);
                        PlatformUtils.TDAA_CUSTOM("扫描_成功", rlt.Result.name);
                        var file = new FileInfo(getPath+gameObject.name+".mp4");
                        if (file.Exists && rlt.Result.resource.size == file.Length && rlt.Result.resource.addTime <= DateTimeToLong(file.CreationTime))
                        {
                            DYQDebug.Log("本地加载");
                            StartCoroutine(GetVideo());
                        }
                        else if (!file.Exists || (file.Exists && rlt.Result.resource.size != file.Length))
                        {
                            DYQDebug.Log("网络下载");
                            if (file.Exists)
                            {
                                DYQDebug.Log("服务器文件大小："+rlt.Result.resource.size);
                                DYQDebug.Log("本地文件大小"+file.Length);
                                File.Delete(getPath+gameObject.name+".mp4");
                            }
                            isInfoLoadingPanel = true;
                            downLoad = new HttpDownLoad();
                            downLoad.DownLoad(rlt.Result.resource.key,getPath, gameObject.name+".mp4", GetModel,ThreadPriority.Normal);
                            FairyGUI.Timers.inst.AddUpdate(AssetVideoProgressBar);
                        }
                        else if (!file.Exists || (file.Exists && rlt.Result.resource.addTime > DateTimeToLong(file.CreationTime)))
                        {
                            DYQDebug.Log("网络下载");
                            if (file.Exists)
                            {
                                DYQDebug.Log("服务器文件创建时间："+rlt.Result.resource.addTime);
                                DYQDebug.Log("本地文件创建时间：" + DateTimeToLong(file.CreationTime));
                                File.Delete(getPath+gameObject.name+".mp4");
                            }
                            isInfoLoadingPanel = true;
                            downLoad = new HttpDownLoad();
                            downLoad.DownLoad(rlt.Result.resource.key,getPath, gameObject.name+".mp4", GetModel,ThreadPriority.Normal);
                            FairyGUI.Timers.inst.AddUpdate(AssetVideoProgressBar);
                        }
                    }
                }
                else
                {
                    // On a failed search, the loading flag and ModelName are reset through
                    // GetModel. Then either the no-network dialog is shown on a further timer
                    // tick, or the reload panel is shown if it is not already up. When the panel
                    // is already up, the return skips the log below.
                    GetModel();
                    if(PlatformUtils.GetNetworkState()==false){
                        Timers.inst.Add(0.001f, 1, param =>
                        {
                            NoNetworkPanel dialog = new NoNetworkPanel();
                            dialog.Show();
                        });
                    }
                    else
                    {
                       if ((reloadPanel != null) && (reloadPanel.isShowing))
                       {
                          return;
                       }
                       else
                       {
                           reloadPanel.Show();
                       }
                    }
                    // Task.Exception is an AggregateException; only the message of its inner
                    // exception is logged.
                    DYQDebug.Log(rlt.Exception.InnerException.Message);
                }
            });
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Completion callback for every download except the audio stage of a transparency video. It
    /// only resets the loading flag and ModelName, and leaves instantiation to the progress
    /// callbacks that poll downLoad.isDone.
    /// </summary>
    void GetModel()
    {
        DYQDebug.Log("资源下载完成");
        isInfoLoadingPanel = false;
        PlatformUtils.ModelName = string.Empty;
    }

    /// <summary>
    /// Completion callback of the .mp3 stage of a transparency video. Through a one-shot timer, it
    /// starts the .mp4 download of imageAudio and registers the progress callback that later starts
    /// GetTransparencyVideo.
    /// </summary>
    void GetTVideoAudio()
    {
        Timers.inst.Add(0.001f, 1, param =>
        {
            downLoad = new HttpDownLoad();
            downLoad.DownLoad(imageAudio,getPath, name + ".mp4", GetModel, ThreadPriority.Normal);
            FairyGUI.Timers.inst.AddUpdate(AssetTransparencyVideoProgressBar);
        });
    }

    /// <summary>
    /// Same shape as GetTVideoAudio for an image target: downloads imageAudio as &lt;name&gt;.mp3
    /// and registers AssetImageAudioProgressBar.
    /// </summary>
    void GetDownFinishImage()
    {
        DYQDebug.Log("图片资源下载完成:" + imageAudio);
        Timers.inst.Add(0.001f, 1, param =>
        {
            downLoad = new HttpDownLoad();
            downLoad.DownLoad(imageAudio,getPath, name + ".mp3", GetModel, ThreadPriority.Normal);
            FairyGUI.Timers.inst.AddUpdate(AssetImageAudioProgressBar);
        });
    }

     IEnumerator GetModelBundle(string url)
    {
        isInfoLoadingPanel = false;
        using (UnityWebRequest webRequest =UnityWebRequestAssetBundle.GetAssetBundle("file:///" + url))
        {
            yield return webRequest.SendWebRequest();
            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                DYQDebug.Log(webRequest.error);
                PlatformUtils.ModelName = string.Empty;
            }
            else if (webRequest.isDone)
            {
                AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(webRequest);
                var instModel = Instantiate(bundle.LoadAsset<GameObject>(assetBundleName));
                instModel.name = name;
                instModel.transform.parent = transform;
                instModel.transform.localPosition = Vector3.zero;
                instModel.transform.localRotation = Quaternion.identity;
                instModel.transform.localScale = Vector3.one;

                // The prefab needs at least one child, because arConfig is applied to that child
                // rather than to the root, which keeps the identity pose.
                var child = instModel.transform.GetChild(0);

                // Zero position, zero rotation and unit scale count as not configured. For
                // example, arScale (1,1,1) keeps the child's own prefab scale, while (2,2,2)
                // replaces it.
                if (resourcesLoPosition != Vector3.zero)
                {
                    child.transform.localPosition = resourcesLoPosition;
                }

                if (resourcesRotation != Vector3.zero)
                {
                    child.transform.localEulerAngles = resourcesRotation;
                }

                if (resourcesScale!=Vector3.one)
                {
                    child.transform.localScale = resourcesScale;
                }
                AppConfig.Current.TrackerObject = instModel;
                
                // ModelName is cleared only after the end of a frame. The bundle is then unloaded
                // with false, which frees the bundle itself but keeps the instantiated model and
                // the assets it loaded.
                yield return new WaitForEndOfFrame();
                PlatformUtils.ModelName = string.Empty;
                bundle.Unload(false);
            }
        }
    }
    
    /// <summary>
    /// Loads an image file as a texture and places the PrefabImage prefab under this transform. The
    /// texture goes on the first child's material along with the arConfig transform, and
    /// &lt;url&gt;.mp3 is played through the second child's AudioSource if that file exists.
    /// </summary>
    IEnumerator GetImage(string url)
    {
        isInfoLoadingPanel = false;
        using (UnityWebRequest webRequest =UnityWebRequestTexture.GetTexture("file:///" + url))
        {
            yield return webRequest.SendWebRequest();
            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                DYQDebug.Log(webRequest.error);
                PlatformUtils.ModelName = string.Empty;
            }
            else if (webRequest.isDone)
            {
                AppConfig.Current.ResourceCateImage = true;//表示识别图资源类型为图片
                var t2d = DownloadHandlerTexture.GetContent(webRequest);
                var instImage = Instantiate(Resources.Load("Prefab/PrefabImage", typeof(GameObject))) as GameObject;
                instImage.name = name;
                instImage.transform.parent = transform;
                instImage.transform.localPosition = Vector3.zero;
                instImage.transform.localRotation = Quaternion.identity;
                // The root gets zero scale, so the prefab and its children render at zero size
                // until that scale changes; the child transforms below are still set.
                instImage.transform.localScale = Vector3.zero;

                instImage.transform.GetChild(0).transform.localPosition = resourcesLoPosition;
                instImage.transform.GetChild(0).transform.localEulerAngles = resourcesRotation;
                instImage.transform.GetChild(0).transform.localScale = resourcesScale;
                instImage.transform.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture = t2d;
                yield return new WaitForEndOfFrame();
                // A missing audio file is not treated as an error; the expected path is only
                // logged.
                if (new FileInfo(url + ".mp3").Exists)
                {
                    var audioSource = instImage.transform.GetChild(1).GetComponent<AudioSource>();
                    UnityWebRequest webRequests =UnityWebRequestMultimedia.GetAudioClip("file:///" + url + ".mp3", AudioType.MPEG);
                    yield return webRequests.SendWebRequest();
                    if (webRequests.isHttpError|| webRequests.isNetworkError)
                    {
                        DYQDebug.Log(webRequests.error);
                    }
                    else
                    {
                        AudioClip clip = DownloadHandlerAudioClip.GetContent(webRequests);
                        audioSource.clip = clip;
                        audioSource.Play();
                    }
                }
                else
                {
                    DYQDebug.Log(url + ".mp3");
                }
                // TrackerObject is set whether or not the audio loaded.
                AppConfig.Current.TrackerObject = instImage;
                
                yield return new WaitForEndOfFrame();
                PlatformUtils.ModelName = string.Empty;
            }
        }
    }

    /// <summary>
    /// Builds the image prefab for image targets that carry audio. The root is parented here at
    /// zero scale, and when &lt;url&gt;.mp3 exists it is loaded and played from the second child.
    /// </summary>
    IEnumerator GetAudio(string url)
    {
        isInfoLoadingPanel = false;
        var instImage = Instantiate(Resources.Load("Prefab/PrefabImage", typeof(GameObject))) as GameObject;
        instImage.name = name;
        instImage.transform.parent = transform;
        instImage.transform.localPosition = Vector3.zero;
        instImage.transform.localRotation = Quaternion.identity;
        instImage.transform.localScale = Vector3.zero;
        if (new FileInfo(url+".mp3").Exists)
        {
            var audioSource = instImage.transform.GetChild(1).GetComponent<AudioSource>();
            using UnityWebRequest webRequests =UnityWebRequestMultimedia.GetAudioClip("file:///"+ url + ".mp3", AudioType.MPEG);
            yield return webRequests.SendWebRequest();
            if (webRequests.isHttpError|| webRequests.isNetworkError)
            {
                DYQDebug.Log(webRequests.error);
            }
            else
            {
                AudioClip clip = DownloadHandlerAudioClip.GetContent(webRequests);
                audioSource.clip = clip;
                audioSource.Play();
                // The image info panel flag is raised only after the clip starts playing, so a
                // failed audio load leaves it unchanged.
                PlatformUtils.IsInfoScanitImagePanel = true;
            }
        }

        // When no .mp3 exists the coroutine never yields, so this runs in the same frame as the
        // call, unlike the other loaders.
        AppConfig.Current.TrackerObject = instImage;
        PlatformUtils.ModelName = string.Empty;
    }

   /// <summary>
   /// Instantiates PrefabTransparencyVideo at unit scale and points the first child's
   /// VideoPlayerAgent at &lt;name&gt;.mp4. arConfig is applied to that child unconditionally, and
   /// a local &lt;url&gt;.mp3 is played through the second child when present.
   /// </summary>
   IEnumerator GetTransparencyVideo(string url)
    {
        isInfoLoadingPanel = false;
        AppConfig.Current.ResourceCateImage = true;
        yield return new WaitForEndOfFrame();
        var instTransparencyVideo = Instantiate(Resources.Load("Prefab/PrefabTransparencyVideo", typeof(GameObject))) as GameObject;
        instTransparencyVideo.name = name;
        instTransparencyVideo.transform.parent = transform;
        instTransparencyVideo.transform.localPosition = Vector3.zero;
        instTransparencyVideo.transform.localRotation = Quaternion.identity;
        instTransparencyVideo.transform.localScale = Vector3.one;

        // VideoInPath receives only the file name, without getPath in front of it.
        instTransparencyVideo.transform.GetChild(0).GetComponent<VideoPlayerAgent>().VideoInPath = name + ".mp4";
        instTransparencyVideo.transform.GetChild(0).transform.localPosition = resourcesLoPosition;
        instTransparencyVideo.transform.GetChild(0).transform.localEulerAngles = resourcesRotation;
        instTransparencyVideo.transform.GetChild(0).transform.localScale = resourcesScale;
        
        yield return new WaitForEndOfFrame();
        if (new FileInfo(url+".mp3").Exists)
        {
            var audioSource = instTransparencyVideo.transform.GetChild(1).GetComponent<AudioSource>();
            using UnityWebRequest webRequests =UnityWebRequestMultimedia.GetAudioClip("file:///"+ url + ".mp3", AudioType.MPEG);
            yield return webRequests.SendWebRequest();
            if (webRequests.isHttpError|| webRequests.isNetworkError)
            {
                DYQDebug.Log(webRequests.error);
            }
            else
            {
                AudioClip clip = DownloadHandlerAudioClip.GetContent(webRequests);
                audioSource.clip = clip;
                audioSource.Play();
            }
        }
        AppConfig.Current.TrackerObject = instTransparencyVideo;
        yield return new WaitForEndOfFrame();
        PlatformUtils.ModelName = string.Empty;
    }

    /// <summary>
    /// Same as GetTransparencyVideo but with PrefabVideo and no audio step; TrackerObject is set
    /// before the final frame wait.
    /// </summary>
    IEnumerator GetVideo()
    {
        isInfoLoadingPanel = false;
        AppConfig.Current.ResourceCateImage = true;
        yield return new WaitForEndOfFrame();
        var instVideo = Instantiate(Resources.Load("Prefab/PrefabVideo", typeof(GameObject))) as GameObject;
        instVideo.name = name;
        instVideo.transform.parent = transform;
        instVideo.transform.localPosition = Vector3.zero;
        instVideo.transform.localRotation = Quaternion.identity;
        instVideo.transform.localScale = Vector3.one;

        instVideo.transform.GetChild(0).GetComponent<VideoPlayerAgent>().VideoInPath = name + ".mp4";
        instVideo.transform.GetChild(0).transform.localPosition = resourcesLoPosition;
        instVideo.transform.GetChild(0).transform.localEulerAngles = resourcesRotation;
        instVideo.transform.GetChild(0).transform.localScale = resourcesScale;
        AppConfig.Current.TrackerObject = instVideo;
        yield return new WaitForEndOfFrame();
        PlatformUtils.ModelName = string.Empty;
    }

    private void FixedUpdate()
    {
    }

    /// <summary>
    /// 将DateTime时间格式转换为Unix时间戳格式
    /// </summary>
    /// <param name="time"> DateTime时间格式</param>
    /// <returns>Unix时间戳格式</returns>
    private long DateTimeToLong(DateTime time)
    {
        // TimeZone.ToLocalTime treats this unspecified-kind epoch as UTC and shifts it to local
        // time, so subtracting it from a local time yields Unix seconds. For example, at UTC+8 the
        // epoch becomes 08:00 local, and a file created at 09:00 local that day gives 3600.
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)); //指定时间的本地时间
        // The cast truncates any fractional second, so a creation time 3600.9 seconds after the
        // epoch compares as 3600.
        return (long)(time - startTime).TotalSeconds;
    }

    /// <summary>
    /// 实例化对象子节点
    /// </summary>
    /// <param name="model"></param>
    private void CreateGameObject(GameObject model)
    {
        // Each child is parented through an object initializer on its transform, then given a zero
        // local position and unit scale.
        GameObject audioGroupCN = new GameObject("CN") //创建GameObject游戏对象
        {
            transform = { parent = model.transform }
        };
        // CN and EN each end up with two AudioSource components because AddComponent runs twice,
        // and the second one is stopped right after creation; Effect gets a single AudioSource.
        audioGroupCN.AddComponent<AudioSource>();
        audioGroupCN.AddComponent<AudioSource>().Stop();
        audioGroupCN.transform.localPosition = Vector3.zero;
        audioGroupCN.transform.localScale = Vector3.one;

        GameObject audioGroupEN = new GameObject("EN") //创建GameObject游戏对象
        {
            transform = { parent = model.transform }
        };
        audioGroupEN.AddComponent<AudioSource>();
        audioGroupEN.AddComponent<AudioSource>().Stop();
        audioGroupEN.transform.localPosition = Vector3.zero;
        audioGroupEN.transform.localScale = Vector3.one;

        GameObject audioGroupEffect = new GameObject("Effect") //创建GameObject游戏对象
        {
            transform = { parent = model.transform }
        };
        audioGroupEffect.AddComponent<AudioSource>();
        audioGroupEffect.transform.localPosition = Vector3.zero;
        audioGroupEffect.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 实例化对象并添加
    /// </summary>
    public void InstantiateGameObject()
    {
        // Starts the coroutine below and returns immediately; TrackerObject is only set once the
        // asynchronous load completes.
        StartCoroutine(LoadFileResourceAsync());
    }

    /// <summary>
    /// 异步加载模型预制体资源
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadFileResourceAsync()
    {
        //创建资源请求
        ResourceRequest request = Resources.LoadAsync<GameObject>("Prefabs/UserModel/" + name);
        // Resumes once the asynchronous Resources load has finished; request.asset is null when
        // nothing exists at Prefabs/UserModel/<name>.
        yield return request;
        var instModel = Instantiate<GameObject>(request.asset as GameObject);
        AppConfig.Current.TrackerObject = instModel;
        // 设置组件为加载进来的游戏物体
        instModel.name = name;
        instModel.transform.parent = transform;
        instModel.transform.localPosition = Vector3.zero;
        instModel.transform.localRotation = Quaternion.identity;
        instModel.transform.localScale = Vector3.one;
        // Unloads assets that are no longer referenced, once the instance exists.
        Resources.UnloadUnusedAssets();
    }
    

    /// <summary>
    /// Registered with Timers.AddUpdate, so it runs on each update pass until it removes itself.
    /// The removal comes before starting the coroutine so that the load starts only once.
    /// </summary>
    void AssetBundleProgressBar(object param)
    {
        if (downLoad != null)
        {
            LoadProgress =  downLoad.progress;
            if (downLoad.isDone)
            {
                DYQDebug.Log("下载完成后如果在卡上就加载");
                Timers.inst.Remove(AssetBundleProgressBar);
                StartCoroutine(GetModelBundle(getPath + assetBundleName));
                // In OffTarget tracking, the FollowCameraController on the GameObject named 3D is
                // switched to off-target mode after the load starts.
                if (AppConfig.Current.TrackerType==AppConfig.TargetTrackerType.OffTarget)
                {
                    GameObject.Find("3D").GetComponent<FollowCameraController>().isOffTarget = true;
                }
            }
        }
    }
    
    /// <summary>
    /// Texture counterpart of AssetBundleProgressBar: when the download finishes it starts
    /// GetImage, then applies the same off-target switch.
    /// </summary>
    void AssetImageProgressBar(object param)
    {
        if (downLoad != null)
        {
            LoadProgress =  downLoad.progress;
            if (downLoad.isDone)
            {
                Timers.inst.Remove(AssetImageProgressBar);
                StartCoroutine(GetImage(getPath+name));
                if (AppConfig.Current.TrackerType==AppConfig.TargetTrackerType.OffTarget)
                {
                    GameObject.Find("3D").GetComponent<FollowCameraController>().isOffTarget = true;
                }
            }
        }
    }

    /// <summary>
    /// Progress callback for image audio. It starts GetAudio and, unlike the model and video
    /// callbacks, does not touch FollowCameraController.
    /// </summary>
    void AssetImageAudioProgressBar(object param)
    {
        if (downLoad != null)
        {
            LoadProgress =  downLoad.progress;
            if (downLoad.isDone)
            {
                Timers.inst.Remove(AssetImageAudioProgressBar);
                StartCoroutine(GetAudio(getPath+name));
            }
        }
    }

    /// <summary>
    /// Progress callback for transparency video, registered only for the .mp4 download and never
    /// during the audio stage.
    /// </summary>
    void AssetTransparencyVideoProgressBar(object param)
    {
        if (downLoad != null)
        {
            LoadProgress =  downLoad.progress;
            if (downLoad.isDone)
            {
                Timers.inst.Remove(AssetTransparencyVideoProgressBar);
                StartCoroutine(GetTransparencyVideo(getPath+name));
            }
        }
    }

    /// <summary>
    /// Progress callback for plain video; it starts GetVideo and applies the off-target switch in
    /// OffTarget tracking.
    /// </summary>
    void AssetVideoProgressBar(object param)
    {
        if (downLoad != null)
        {
            LoadProgress =  downLoad.progress;
            if (downLoad.isDone)
            {
                Timers.inst.Remove(AssetVideoProgressBar);
                StartCoroutine(GetVideo());
                if (AppConfig.Current.TrackerType==AppConfig.TargetTrackerType.OffTarget)
                {
                    GameObject.Find("3D").GetComponent<FollowCameraController>().isOffTarget = true;
                }
            }
        }
    }
}
