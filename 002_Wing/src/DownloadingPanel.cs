/*
 * Shows a spinning indicator while PlatformUtils.Downloading is true, polling that flag on a
 * FairyGUI timer and hiding itself once it clears; IconManagerHttp.Run sets and clears the flag.
 */
using UnityEngine;
using FairyGUI;

public class DownloadingPanel : BasePanel
{
    private Transition rotate;

    public DownloadingPanel(string packageName, UIPanelType uiPanelType, UIManager uiManager)
        : base(packageName, uiPanelType, uiManager)
    {
    }

    protected override void OnInitPanel()
    {
    }
    protected override void OnShown()
    {
        PlatformUtils.TDAA_PAGE_TrackPageBegin("打开下载资源页面");
        rotate = this.contentPane.GetTransition("Rotate");
        rotate.Play();

        // A repeat count of 0 keeps the poll running until ProgressBar or OnHide removes it.
        Timers.inst.Add(0.001f, 0, ProgressBar);

    }
    protected override void OnHide()
    {
        base.OnHide();
        PlatformUtils.TDAA_PAGE_TrackPageEnd("关闭下载资源页面");
        Timers.inst.Remove(ProgressBar);
    }
    #region 进度条
    private void ProgressBar(object param)
    {
        if (!PlatformUtils.Downloading)
        {
            Timers.inst.Remove(ProgressBar);
            rotate.Stop();
            Hide();
        }
    }
    #endregion
}
