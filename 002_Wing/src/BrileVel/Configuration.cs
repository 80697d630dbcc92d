/*
 * The app's shared scan state: the tracked target and its model, how it is tracked, and the
 * narration settings. Current is the one instance every screen reads and writes.
 */
using UnityEngine;

namespace BrileVel
{
    public class Configuration
    {
        public static Configuration Current = new Configuration();

        /// <summary>
        /// Names the recognition state of a tracked image target; Nothing is zero, so it is the default.
        /// </summary>
        public enum TargetTrackerType
        {
            Nothing = 0, //Target object状态 一个都没触发
            AtTarget = 1, //Target object状态 本地触发本次识别的是本版本的图 用这个识别可以优先触发工控机本地的缓存资源（ab）
            OffTarget = 2, //Target object状态 服务器端触发本次识别的是新版本的识别图 只能用服务器端生成的资源包（azg）
        }

        public GameObject TrackerObject;
        public GameObject TrackerObjectTarget;
        public TargetTrackerType TrackerType = TargetTrackerType.Nothing;
        public bool ResourceCateImage;
        public bool OpenOffCardMode;
        public bool VideoPlayerAgentFound;
        public bool videoPlayerTakeBack;
        public string Language = "cn";
        public bool AutoVoice = true;
    }
}
