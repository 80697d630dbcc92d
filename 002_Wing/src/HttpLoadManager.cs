/*
 * Callers get a loaded texture as a FairyGUI NTexture on success, or an error message string on
 * failure.
 */
using UnityEngine;
using UnityEngine.Networking;
using FairyGUI;

public delegate void LoadCompleteCallbackHttp(NTexture texture);
public delegate void LoadErrorCallbackHttp(string error);

/// <summary>
/// Members are numbered from zero in declaration order, so reordering them changes any stored
/// integer values.
/// </summary>
public enum UIPanelType
{
    LoginPanel,
    ScanitPanel,
    ScanitPanelLoading,
    MyPagePanel,
    ListAtlasPanel,
    ListAtlasDetailsPanel,
    ListAtlasMyPanel,
    ScreenShotImgPanel,
    DownloadingPanel,
    ScanitImagePanel,
    ShowModelPanel,
    LoginTips,
    ProviderPanel
}
