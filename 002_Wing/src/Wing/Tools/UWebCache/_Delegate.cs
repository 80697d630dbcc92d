using UnityEngine;
using UnityEngine.Networking;

namespace Wing.Tools.UWebCache
{
    /// <summary>
    /// 请求转换数据的委托
    /// </summary>
    public delegate object RequestDataConvertHandler(UnityWebRequest webRequest);

    /// <summary>
    /// 请求结果的委托
    /// </summary>
    public delegate void RequestEventHandler(Request request, bool success, long code, string error);

    /// <summary>
    /// 请求进度更新的委托
    /// </summary>
    public delegate void RequestProgressEventHandler(Request request, float progress);

    /// <summary>
    /// 请求Texture的委托
    /// </summary>
    public delegate void RequestThumbnailEventHandler(Request request, Texture2D texture);
}
