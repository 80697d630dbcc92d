/*
 * Shows the photo captured from the scan panel and reports whether saving it to the album worked.
 * OnShown subscribes ImageSaved to ScreenshotManager.ImageFinishedSaving, records the tracked
 * target's name and starts a per-frame poll; OnHide undoes both. Leaving by the back button, or
 * because a different target becomes tracked, returns to ScanitPanel and hides the image and back
 * button so that the next capture starts hidden.
 */
using FairyGUI;
using ImageTracking_CloudRecognition;
using System.Collections.Generic;
using BrileVel;
using BrileVel.Service;
using UnityEngine;

public class ScreenShotImgPanel : BasePanel
{
    private string trackerObjectName;

    public ScreenShotImgPanel(string packageName, UIPanelType uiPanelType, UIManager uiManager) : base(packageName, uiPanelType, uiManager)
    {
    }

    protected override void OnInitPanel()
    {

        contentPane.GetChild("ButtonBack").onClick.Add(() =>
        {
            ToOtherPanel(UIPanelType.ScanitPanel);
            GImage screenShotImgTexture = contentPane.GetChild("ScreenShotImgTexture").asImage;
            GButton buttonBack = contentPane.GetChild("ButtonBack").asButton;

            screenShotImgTexture.visible = buttonBack.visible = false;

            // Restarts the cloud recognition that the scan panel stopped before capturing.
            GameObject.Find("3D").GetComponent<ImageCloudRecognizerController>().StartAutoResolve(1);
        });

        contentPane.GetChild("ButtonPhtotTips").onClick.Add(() =>
        {
            PermissionsState.OpenAppSettings();
        });

        // Runs once at init to apply whatever save status is already recorded.
        ImageSaved();
    }

    protected override void OnShown()
    {
        base.OnShown();
        PlatformUtils.TDAA_PAGE_TrackPageBegin("已拍照");

        ScreenshotManager.ImageFinishedSaving += ImageSaved;

        contentPane.GetChild("ButtonPhtotTips").visible = false;

        // Precondition: a target exists; InfoScanitPanel compares against its name each frame.
        trackerObjectName = Configuration.Current.TrackerObjectTarget.name;

        Timers.inst.AddUpdate(InfoScanitPanel);
    }

    protected override void OnHide()
    {
        base.OnHide();
        PlatformUtils.TDAA_PAGE_TrackPageEnd("已关拍照");
        Timers.inst.Remove(InfoScanitPanel);
        contentPane.GetChild("ButtonPhtotTips").visible = false;

        ScreenshotManager.ImageFinishedSaving -= ImageSaved;
    }

    private void ImageSaved()
    {
        // The save status is a message string kept on the IOSScreenBrightnes component of the 3D
        // object; only the two exact messages below change the UI.
        string ImgState = GameObject.Find("3D").GetComponent<IOSScreenBrightnes>().imageCallbackMsg;

        if (ImgState == "图片保存到相册失败!")
        {
            contentPane.GetChild("ButtonPhtotTips").visible = true;
        }

        if (ImgState == "图片保存到相册成功!")
        {
            contentPane.GetChild("ButtonPhtotTips").visible = false;
            //保存相册提示信息
            contentPane.GetChild("PhtotTips").visible = true;
            // The success tip hides itself after 2 seconds through a one-shot timer.
            Timers.inst.Add(2, 1, one =>
            {
                contentPane.GetChild("PhtotTips").visible = false;
            });
        }
    }
    private void InfoScanitPanel(object param)
    {
        // A different target name means recognition found something new, so the panel returns to
        // scanning and stops polling.
        if (Configuration.Current.TrackerObjectTarget != null && Configuration.Current.TrackerObjectTarget.name != trackerObjectName)
        {
            Timers.inst.Remove(InfoScanitPanel);
            ToOtherPanel(UIPanelType.ScanitPanel);
            GImage screenShotImgTexture = contentPane.GetChild("ScreenShotImgTexture").asImage;
            GButton buttonBack = contentPane.GetChild("ButtonBack").asButton;
            screenShotImgTexture.visible = buttonBack.visible = false;
        }
    }
}
