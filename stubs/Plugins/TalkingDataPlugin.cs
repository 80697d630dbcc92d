// Stand-in of the TalkingData analytics plug-in: each call writes one log line instead of reporting to the service.
using UnityEngine;

public static class TalkingDataPlugin
{
    public static void SessionStarted(string appId, string channelId) { Log("SessionStarted " + appId + "/" + channelId); }
    public static void SessionStoped() { Log("SessionStoped"); }
    public static void BackgroundSessionEnabled() { Log("BackgroundSessionEnabled"); }
    public static void SetExceptionReportEnabled(bool enabled) { Log("SetExceptionReportEnabled " + enabled); }
    public static void TrackPageBegin(string pageName) { Log("TrackPageBegin " + pageName); }
    public static void TrackPageEnd(string pageName) { Log("TrackPageEnd " + pageName); }
    public static void TrackEventWithLabel(string eventId, string eventLabel) { Log("TrackEventWithLabel " + eventId + "/" + eventLabel); }

    private static void Log(string line) { Debug.Log("[TalkingData] " + line); }
}
