// Stand-in of the native permissions helper: opening the app's settings page is only logged.
using UnityEngine;

public static class PermissionsState
{
    public static void OpenAppSettings()
    {
        Debug.Log("[PermissionsState] OpenAppSettings: the app's settings page opened");
    }
}
