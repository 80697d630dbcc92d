/*
 * A full-screen, non-modal notice that zooms in when shown and then removes itself for good.
 * Either its button or a one-shot three-second timer, started once the show tween finishes, calls
 * Dispose rather than Hide, so the window is not reused.
 */
using FairyGUI;
using UnityEngine;

public class NoNetworkPanel : Window
{
    public NoNetworkPanel()
    {
    }

    protected override void OnInit()
    {
        contentPane = UIPackage.CreateObject("Panel_NoNetwork", "NoNetwork").asCom;
        contentPane.MakeFullScreen();

        Center();
        modal = false;

        contentPane.GetChild("ButtonNoNetwork").onClick.Add(() => {
            Dispose();
        });
    }

    protected override void OnShown()
    {
        base.OnShown();
        Timers.inst.Add(3f,1, (param)=> {
            Dispose();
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
