/*
 * A full-screen, non-modal reload notice that hides itself when its button is pressed or four
 * seconds after it is shown, using the window's default show and hide behaviour.
 */
using FairyGUI;
using UnityEngine;

public class ReloadPanel : Window
{
    public ReloadPanel()
    {
    }

    protected override void OnInit()
    {
        contentPane = UIPackage.CreateObject("Panel_NoNetwork", "Reload").asCom;
        MakeFullScreen();

        Center();
        modal = false;

        contentPane.GetChild("ButtonReload").onClick.Add(() => {
            Hide();
        });
    }

    protected override void OnShown()
    {
        base.OnShown();
        Timers.inst.Add(4f,1, HideLater);
    }

    // One timer under one callback: showing again restarts the four seconds.
    private void HideLater(object param)
    {
        Hide();
    }
}
