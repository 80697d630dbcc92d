/*
 * A full-screen, non-modal success screen with no buttons or logic of its own, raised above the
 * other windows when it is first built.
 */
using FairyGUI;
using UnityEngine;

public class ProviderSuccessfully : Window
{
    public ProviderSuccessfully()
    {
    }

    protected override void OnInit()
    {
        contentPane = UIPackage.CreateObject("Panel_ProviderSuccessfully", "Main").asCom;
        contentPane.MakeFullScreen();

        Center();
        modal = false;

        BringToFront();
    }

    protected override void OnShown()
    {
        base.OnShown();
    }
}
