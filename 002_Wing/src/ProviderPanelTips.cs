/*
 * A modal pop-up asking whether to go on to activation, using the same zoom-in and zoom-out tweens
 * as the other pop-ups. Closing clears PlatformUtils.ModelName and reports a cancel through
 * TDAA_CUSTOM. Continuing hides the pop-up, reports the continue event, clears ModelName and sets
 * IsProviderList.
 */
using FairyGUI;
using UnityEngine;

public class ProviderPanelTips : Window
{
    public ProviderPanelTips()
    {
    }

    protected override void OnInit()
    {
        contentPane = UIPackage.CreateObject("Panel_ProviderTips", "Main").asCom;
        Center();
        modal = true;

        contentPane.GetChild("ButtonCloseProvider").onClick.Add(()=>{
            PlatformUtils.ModelName = string.Empty;
            PlatformUtils.TDAA_CUSTOM("扫描_弹出激活","取消");
            Hide();
        });

        contentPane.GetChild("ButtonYes").onClick.Add(()=>{
            Hide();
            PlatformUtils.TDAA_CUSTOM("扫描_弹出激活","继续");
            // Both branches set the same flags; the AR camera device is also turned off only when
            // ArService reports a login.
            if (ArService.IsLogin()){
                ArService.CameraDevice().enabled = false;
                PlatformUtils.IsProviderList = true;
                PlatformUtils.ModelName = string.Empty;
            }else{
                PlatformUtils.IsProviderList = true;
                PlatformUtils.ModelName = string.Empty;
            }
        });

    }

    protected override void DoShowAnimation()
    {
        SetScale(0.1f, 0.1f);
        SetPivot(0.5f, 0.5f);
        TweenScale(new Vector2(1, 1), 0.3f).OnComplete(OnShown);
    }

    protected override void DoHideAnimation()
    {
        TweenScale(new Vector2(0.1f, 0.1f), 0.3f).OnComplete(HideImmediately);
    }
}
