/*
 * Shows a modal FairyGUI window that offers a client update, with the new version and notes read
 * from PlatformUtils. While the window is up, image cloud recognition on the "3D" object is
 * paused. Either button logs an analytics event, resumes recognition and closes the window. Only
 * "ButtonYes" also opens the update URL.
 */
using ImageTracking_CloudRecognition;
using UnityEngine;
using FairyGUI;
/// <summary>
/// 有更新提示
/// </summary>
public class Panel_UpdateTips : Window
{
    public Panel_UpdateTips()
    {
    }
    protected override void OnInit()
    {
        // The component comes from the "Panel_UpdateTips" package, so that package must already be
        // loaded before the first Show.
        contentPane = UIPackage.CreateObject("Panel_UpdateTips", "Tips").asCom;
        Center();
        modal = true;
        contentPane.GetChild("ButtonYes").onClick.Add(() =>
        {
            //确定更新统计事件
            PlatformUtils.TDAA_CUSTOM("更新客户端", "确定");
            GameObject.Find("3D").GetComponent<ImageCloudRecognizerController>().StartAutoResolve();
            Hide();
            // Hide only starts the shrink tween, so the URL opens while the window is still
            // animating out.
            Application.OpenURL(PlatformUtils.IsUpdateUrl);
        });
        contentPane.GetChild("ButtonNo").onClick.Add(() =>
        {
            //取消更新统计事件
            PlatformUtils.TDAA_CUSTOM("更新客户端", "取消");
            GameObject.Find("3D").GetComponent<ImageCloudRecognizerController>().StartAutoResolve();
            Hide();
        });
    }
    protected override void OnShown()
    {
        base.OnShown();
        contentPane.GetChild("Tips").text = "发现新版本"+ PlatformUtils.IsNewVersion;
        contentPane.GetChild("TextTips").text = PlatformUtils.IsUpdateText;
        GameObject.Find("3D").GetComponent<ImageCloudRecognizerController>().StopResolve();

    }
    protected override void DoShowAnimation()
    {
        SetScale(0.1f, 0.1f);
        SetPivot(0.5f, 0.5f);
        // OnShown runs only when this 0.3-second grow finishes, so the texts are filled and
        // recognition is stopped after the animation, not at Show.
        TweenScale(new Vector2(1, 1), 0.3f).OnComplete(OnShown);
    }

    protected override void DoHideAnimation()
    {
        // HideImmediately runs after the shrink, so the window is actually removed once it reaches
        // 0.1 scale.
        TweenScale(new Vector2(0.1f, 0.1f), 0.3f).OnComplete(HideImmediately);
    }
}
