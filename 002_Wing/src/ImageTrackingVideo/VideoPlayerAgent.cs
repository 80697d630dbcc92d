/*
 * The video on a card's video prefab. VideoInPath names the downloaded file under
 * persistentDataPath/AssetBundle/. The video plays while its image target is tracked and the file
 * is there, and Configuration.Current.VideoPlayerAgentFound stays true while it plays. There is no
 * decoder here: playing is the player's state only.
 */
using System.IO;
using BrileVel;
using UnityEngine;

namespace ImageTrackingVideo
{
    public class VideoPlayerAgent : MonoBehaviour
    {
        public string VideoInPath;

        private bool playing;

        private void Update()
        {
            bool play = IsTargetTracked() && !string.IsNullOrEmpty(VideoInPath)
                && File.Exists(PlatformUtils.GetPath("AssetBundle/") + VideoInPath);
            if (play != playing)
            {
                DYQDebug.Log((play ? "播放视频：" : "停止视频：") + VideoInPath);
                Stop();
                playing = play;
            }
            if (playing)
            {
                Configuration.Current.VideoPlayerAgentFound = true;
            }
        }

        private bool IsTargetTracked()
        {
            GameObject target = Configuration.Current.TrackerObjectTarget;
            if (target == null || Configuration.Current.TrackerType != Configuration.TargetTrackerType.AtTarget)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t == target.transform)
                {
                    return true;
                }
            }
            return false;
        }

        private void Stop()
        {
            if (playing)
            {
                playing = false;
                Configuration.Current.VideoPlayerAgentFound = false;
            }
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}
