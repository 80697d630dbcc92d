/*
 * Shows a consent prompt that grows from a tenth of its size around its centre over 0.3 seconds
 * and shrinks back the same way before hiding. Each button logs the user's choice to analytics,
 * and confirming switches to the login panel.
 */
using Potato.Ar.Api.Sdk.Models;
using UnityEngine;
using FairyGUI;

public class LoginTips : BasePanel
{

    public LoginTips(string packageName, UIPanelType uiPanelType, UIManager uiManager) : base(packageName, uiPanelType, uiManager)
    {

    }
    protected override void OnInitPanel()
    {
        contentPane.GetChild("ButtonYes").onClick.Add(delegate ()
        {
            PlatformUtils.TDAA_CUSTOM("进入登录页面_", "确定");
            ToOtherPanel(UIPanelType.LoginPanel);
        });
        contentPane.GetChild("ButtonClose").onClick.Add(delegate ()
        {
            PlatformUtils.TDAA_CUSTOM("进入登录页面_", "取消");
            Hide();
        });
    }
    protected override void DoShowAnimation()
    {
        SetScale(0.1f, 0.1f);
        SetPivot(0.5f, 0.5f);
        // OnShown runs only after the grow tween completes.
        TweenScale(new Vector2(1, 1), 0.3f)
            .OnComplete(OnShown);
    }
    protected override void DoHideAnimation()
    {
        TweenScale(new Vector2(0.1f, 0.1f), 0.3f)
            .OnComplete(HideImmediately);
    }
}
