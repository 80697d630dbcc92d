/*
 * Static helpers and shared state for the viewer. They map the runtime platform to an asset folder
 * name, join file names onto the persistent data path, sum and delete cache folders, pass
 * analytics calls to TalkingDataPlugin, check reachability, detect iPads from the device model,
 * and convert text and times. The public static fields hold download details and panel flags that
 * any script can read or set at any time. They therefore act as global state, and no call order is
 * required.
 */
using System;
using System.IO;

using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using Potato.Ar.Api.Sdk.Models.Enums;

/*
 * 属性说明
 * PlatformUtils.ModelName         模型名称
 * PlatformUtils.IsTipsPanel       正在展示提示信息率属性
 * PlatformUtils.ModelInfo         模型描述
 * PlatformUtils.ModelUrl          模型下载地址
 * PlatformUtils.Downloading       正在下载模型属性
 * PlatformUtils.IsShowModelPanel  正在展示模型列表属性
 * PlatformUtils.IsTipsMyPagePanel 正在展示我的模型提示面板属性
 * PlatformUtils.ModelTipsName     模型提示名称
 * PlatformUtils.IsLogin           处于登陆状态属性
 */
//平台方法（用于存储静态方法、、、以及静态属性）
public static class PlatformUtils
{
    //TMC资源目录名称
    public const string TMCAssetDirname = "A-AndroidPackage";
    //mode模型后缀
    public const string ModelSuffix = ".a3d";

    //模型面板显示属性
    public static bool IsShowModelPanel = false;
    // 登陆属性值
    public static bool IsLogin = false; //是否为已经登陆状态，用于导师登陆是否需要动状态

    //判断是部署到Android上还是IOS上 
    public static string GetPlatformPath(RuntimePlatform platform)
    {
        // Windows editor and player fall through to the Android case, so desktop runs use Android
        // assets. For example, WindowsEditor returns "Android" and OSXEditor returns "iOS".
        switch(platform)
        {
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.Android:return "Android";
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.IPhonePlayer:return "iOS";
        }
        // Any other platform, such as WebGL, gets an empty string.
        return "";
    }

    // The system sent with image searches: iOS where the assets are iOS's, else Android.
    public static readonly DeviceModelSystem DeviceSystem = GetPlatformPath(Application.platform) == "iOS" ? DeviceModelSystem.IOS : DeviceModelSystem.ANDROID;



    #region 下载模型
    //模型下载状态
    public static bool Downloading = false; //模型下载属性
    /// <summary>
    /// These download details start as empty strings, so reading them before a download is chosen
    /// gives empty text, not null.
    /// </summary>
    public static string ModelName = string.Empty; //模型标题
    public static string ModelTipsName = string.Empty; //模型提示标题
    public static string ModelInfo = string.Empty; //模型描述
    public static string ModelUrl = string.Empty; //模型下载地址

    #endregion


    //拼接的本地文件路径
    public static string GetPath(string fileName)
    {
        //rumtime内置的一个平台应用程序数据路径   http://docs.unity3d.com/ScriptReference/Application-persistentDataPath.html
        return Application.persistentDataPath + "/" + fileName;
    }

    //计算文件大小（缓存大小计算）
    public static float GetDirectoryLength(string path) //path路径
    {
        // A missing folder counts as size 0 instead of throwing.
        if (!Directory.Exists(path))  //判断文件夹是否存在
        {
            return 0;
        }
        float length = 0;
        //创建一个文件夹的句柄（引用），借此去做一些操作
        DirectoryInfo info = new DirectoryInfo(path);
        // Only files directly in this folder are summed, and files inside subfolders are not
        // counted. For example, two files of 1024 and 2048 bytes give 3072.
        foreach (FileInfo subFile in info.GetFiles()) //累加每个文件的长度
        {
            length += subFile.Length;
        }

        return length;
    }

    #region 删除文件方面
    //删除文件夹
    public static bool DeletDirectory(string path)
    {
        // Returns false only when the folder does not exist. Errors during deletion come back as
        // exceptions instead.
        if (!Directory.Exists(path))
        {
            return false;
        }
        //删除相关目录的操作
        DirectoryInfo info = new DirectoryInfo(path);
        // Clears the read-only bit on the folder itself before the recursive delete. Attributes of
        // the files inside are left as they are.
        info.Attributes = info.Attributes & ~FileAttributes.ReadOnly;
        info.Delete(true);

        return true;
    }
    #endregion


    #region 接口

    #region 内测打点接口

    //自定义事件打点
    public static void TDAA_CUSTOM(string eventId, string eventLabel)
    {
        // Forwards the id and label unchanged to TalkingDataPlugin.
        TalkingDataPlugin.TrackEventWithLabel(eventId, eventLabel);
    }

    //页面打点
    public static void TDAA_PAGE_TrackPageBegin(string trackPageBegin)
    {
        TalkingDataPlugin.TrackPageBegin(trackPageBegin);
    }
    public static void TDAA_PAGE_TrackPageEnd(string trackPageEnd)
    {
        TalkingDataPlugin.TrackPageEnd(trackPageEnd);
    }


    #endregion

    #region 网络状态

    //返回bool值：网络是否连通（模型由此而来判断有网络或没有网络）
    public static bool GetNetworkState()
    {
        // Any reachability other than NotReachable counts as online, including carrier data. It
        // does not check that a server answers.
        return Application.internetReachability != NetworkReachability.NotReachable;  //用于判断网络信号是否可达（是否联网）
    }
    #endregion

    #region 判断设备（ipad）

    //调用系统API ：移动设备型号字符串，判断是什么型号设备
    //返回bool值：是否为ipad
    public static bool IsPad()
    {
        // The model is lowercased and trimmed, then only its first three letters decide. "iPad8,1"
        // becomes "ipad8,1" and returns true, "iPhone12,1" returns false, and every other model
        // returns false.
        string model = SystemInfo.deviceModel.ToLower().Trim();
        if (model.Substring(0, 3) == "iph")
        {
            return false;
        }
        if (model.Substring(0, 3) == "ipa")
        {
            return true;
        }
        return false;
    }
    
    #region 属性方法

    //将"/n"替换为换行符并转为大写
    public static string RemoveSpecialCharacter(string text)
    {
        // Matches the two literal characters slash and n, not an escape sequence. For example,
        // "ab/ncd" becomes "AB", a real line break, then "CD".
        return Regex.Replace(text, "/n", "\n").ToUpper();
    }

    //时间转换为时间戳（秒）
    public static long DateTimeToLong(DateTime time)
    {
        // The epoch is built with an unspecified kind and converted to local time, so subtracting
        // it from a local time gives Unix seconds. A time one minute past that local epoch yields
        // 60, and the cast drops fractional seconds.
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        return (long)(time - startTime).TotalSeconds;
    }








    #region "资源提示属性和方法"
    //是否显示最提示界面
    public static readonly string Thumb = "!thumb"; //缩略图
    public static readonly string ThumbW = "!w800";
    public static readonly string ThumbWYE = "!w512";
    public static readonly string ThumbEWL = "!w256";
    /// <summary>
    /// These flags start false, and nothing in this class resets them, so whatever sets one must
    /// clear it.
    /// </summary>
    public static bool IsTipsPanel = false; //正在展示提示
    public static bool IsTipsMyPagePanel = false; //我的相机提示面板
    #endregion

    #region "物业提供者接口属性和方法"

    //>>>>>>>>>>>>20180615edit_物业提供者接口属性和方法>>>>>>>
    public static bool IsProviderList = false; //提供者列表
    public static bool IsProviderPanel = false; //提供者面板
    public static bool IsProviderSuccess = false; //提供者提交请求
    public static bool IsOnLoadFail = false;  //提交请求显示最后一个页码

    //<<<<<<<<<<<<20180615edit_物业提供者接口属性和方法<<<<<<<

    #endregion

    #region "异步对应AR次数,判断提示取消"
    public static string IsGetAsyncNum = string.Empty;
    public static string IsARCardNum = string.Empty;
    public static bool IsInfoScanitImagePanel = false;
    #endregion

    #region "版本更新属性"
    public static string IsUpdateUrl = string.Empty;
    public static string IsUpdateText = string.Empty;
    public static string IsNewVersion = string.Empty;
    #endregion

    #region "记录加载修配图次数属性"
    public static string IsArImageNum = string.Empty;
    #endregion

    #region "VR全景图"
    public static string VRBackground = string.Empty;
    #endregion

    #region "热点图标反传属性" //20181010修改
    public static string IsAtlasImage = string.Empty;
    public static string IsAtlasImageName = string.Empty;
    #endregion

    #endregion
    #endregion
    #endregion

}
