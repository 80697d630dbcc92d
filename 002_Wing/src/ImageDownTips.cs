/*
 * Shows a non-modal tip window from the Panel_ListAtlasDetails package and sends page begin and
 * end events named ProviderPanel while it is visible.
 */
using FairyGUI;
using UnityEngine;


/// <summary>
/// 获取资源需联网提示
/// </summary>
public class ImageDownTips : Window
{
    public ImageDownTips()
    {

    }
    protected override void OnInit()
    {
        this.contentPane = UIPackage.CreateObject("Panel_ListAtlasDetails", "ImageDownTips").asCom;
        this.Center();
        modal = false;
    }
    protected override void OnShown()
    {
        PlatformUtils.TDAA_PAGE_TrackPageBegin("ProviderPanel");
    }
    protected override void OnHide()
    {
        base.OnHide();
        PlatformUtils.TDAA_PAGE_TrackPageEnd("ProviderPanel");
    }

    protected override void DoShowAnimation()
    {
        this.SetScale(0.1f, 0.1f);
        this.SetPivot(0.5f, 0.5f);
        // OnShown, and with it the page-begin event, runs only after the 0.3 s grow tween
        // completes.
        this.TweenScale(new Vector2(1, 1), 0.3f).OnComplete(this.OnShown);
    }
    protected override void DoHideAnimation()
    {
        this.TweenScale(new Vector2(0.1f, 0.1f), 0.3f).OnComplete(this.HideImmediately);
    }

}
