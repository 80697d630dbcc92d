/*
 * The app's switchable log: messages reach the Unity console only while EnableLog is on (the app
 * turns it off at start; a long press on the settings button turns it back on).
 */
using UnityEngine;

public static class DYQDebug
{
    public static bool EnableLog = true;

    public static void Log(object message)
    {
        if (EnableLog)
        {
            Debug.Log(message);
        }
    }

    public static void LogError(object message)
    {
        if (EnableLog)
        {
            Debug.LogError(message);
        }
    }
}
