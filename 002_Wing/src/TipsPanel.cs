/*
 * A modal pop-up that grows from a tenth of its size when shown and shrinks back when hidden. Its
 * confirm button only sets PlatformUtils.IsTipsPanel and leaves the window open, while the close
 * button hides it.
 */
using FairyGUI;
using UnityEngine;

public class TipsPanel : Window
{
    public TipsPanel()
    {
    }

    protected override void OnInit()
    {
        contentPane = UIPackage.CreateObject("Panel_MyPage", "TipsPanel").asCom;
        Center();
        modal = true;

        contentPane.GetChild("yesButton").onClick.Add(()=>{
            PlatformUtils.IsTipsPanel = true;
        });

        contentPane.GetChild("closeButton").onClick.Add(()=>{
            Hide();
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
