/*
 * Shows a modal window built from the DeletTipsPanel component of the Panel_ListAtlasMy package;
 * its yes button only sets PlatformUtils.IsTipsPanel to true, and its close button hides the
 * window.
 */
using FairyGUI;
using UnityEngine;


public class DeletTipsPanel : Window
{
    public DeletTipsPanel()
    {

    }
    protected override void OnInit()
    {
        //加载UI库中为DeletTipsPanel的UI。
        this.contentPane = UIPackage.CreateObject("Panel_ListAtlasMy", "DeletTipsPanel").asCom;
        //使该窗口居中。
        this.Center();
        //设置为模态窗口，点击窗口以外的区域无反应。
        modal = true;

        this.contentPane.GetChild("yesButton").onClick.Add(() =>
        {
            PlatformUtils.IsTipsPanel = true;
        });
        this.contentPane.GetChild("closeButton").onClick.Add(() =>
        {
            Hide();

        });
    }

    //窗口显示时的动画，这里是让窗口从小变大。
    protected override void DoShowAnimation()
    {
        // The pivot is moved to the centre so the 0.1 to 1 scale tween grows from the middle; the
        // tween's completion is what runs OnShown.
        this.SetScale(0.1f, 0.1f);
        this.SetPivot(0.5f, 0.5f);
        this.TweenScale(new Vector2(1, 1), 0.3f).OnComplete(this.OnShown);
    }

    //窗口关闭时的动画，让窗口从大变小，最后关闭掉
    protected override void DoHideAnimation()
    {
        this.TweenScale(new Vector2(0.1f, 0.1f), 0.3f).OnComplete(this.HideImmediately);
    }
}
