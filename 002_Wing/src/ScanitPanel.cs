/*
 * Drives the AR scanning screen. Button handlers wired once in OnInitPanel toggle the torch,
 * switch cameras, change panels, control the tracked model's rotation, narration audio and
 * animations, and fetch an intro text from the AR API. While the panel is visible, OnUpdate and
 * several Timers callbacks poll shared state in Configuration.Current and PlatformUtils each
 * frame, refresh trackerObjectManager from the current tracked object and switch the PopUpBack
 * controller. OnShown registers the per-frame pollers and OnHide removes them, so they only run
 * while the panel is shown. ScreenShotImgGloader captures the rendered screen into the screenshot
 * panel's image and saves it to the gallery.
 */
using easyar;
using FairyGUI;
using ImageTracking_CloudRecognition;
using Potato.Ar.Api.Sdk.Models;
using Potato.Ar.Api.Sdk.Models.Enums;
using System;
using System.Collections;
using System.Collections.Generic;
using BrileVel;
using BrileVel.Service;
using UnityEngine;
using System.Threading.Tasks;

public class ScanitPanel : BasePanel
{
    /// <summary>
    /// Switches the bottom pop-up between the Default, PopUp and TakeBack pages; it is set both
    /// from button clicks and from OnUpdate.
    /// </summary>
    private Controller ctrPopUpBack;
    /// <summary>
    /// The help controller moves through the Default, HelpButton and HelpModel pages.
    /// </summary>
    private Controller ctrHelp;
    private GImage scanItTipsFlashOff, scanItTipsFlashOn;
    private GButton btnFlash;
    //text detail
    private GGroup groupTextDetail;
    private GList textDetailList;

    private GTextField textName;
    /// <summary>
    /// Holds the intro text from the last search result; RenderListItemTextDetail reads it when the
    /// list renders its single item.
    /// </summary>
    private string textDetail;
    private GButton buttonAnim;

    /// <summary>
    /// Refreshed every frame in OnUpdate from the current tracked object; the rotation and audio
    /// handlers use this cached reference, so they see whatever OnUpdate last found.
    /// </summary>
    private TrackerObjectManager trackerObjectManager;

    /// <summary>
    /// Starts true; both flash handlers toggle it and pass its inverse to the torch, so true means
    /// the torch is off.
    /// </summary>
    private bool flashON = true;
    private readonly DeviceModelSystem GetPlatform = PlatformUtils.DeviceSystem;

    public ScanitPanel(string packageName, UIPanelType uiPanelType, UIManager uiManager) : base(packageName, uiPanelType, uiManager)
    {
    }

    protected override void OnInitPanel()
    {
        ctrPopUpBack = contentPane.GetController("PopUpBack");
        ctrHelp = contentPane.GetController("Help");
        // The pop-up starts collapsed until a tracked model appears.
        ctrPopUpBack.SetSelectedPage("Default");

        scanItTipsFlashOff = contentPane.GetChild("ScanItTipsFlashOff").asImage;
        scanItTipsFlashOn = contentPane.GetChild("ScanItTipsFlashOn").asImage;

        btnFlash = contentPane.GetChild("BtnFlash").asButton;

        groupTextDetail = contentPane.GetChild("GroupTextDetail").asGroup;
        textDetailList = contentPane.GetChild("ListTextDetail").asList;
        textName = contentPane.GetChild("DetailName").asTextField;

        buttonAnim = contentPane.GetChild("ButtonAnim").asButton;

        //闪光灯
        contentPane.GetChild("ButtonFlashTips").onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("扫描_闪光灯", "手电");

            // Example: the first click turns flashON from true to false, so
            // setFlashTorchMode(true) lights the torch and the FlashOn tip image becomes visible.
            flashON = !flashON;

            if (flashON)
            {
                ArService.CameraDevice().Device.setFlashTorchMode(!flashON);
                this.scanItTipsFlashOff.visible = flashON;
                this.scanItTipsFlashOn.visible = !flashON;
            }
            else
            {
                ArService.CameraDevice().Device.setFlashTorchMode(!flashON);
                this.scanItTipsFlashOff.visible = flashON;
                this.scanItTipsFlashOn.visible = !flashON;
            }
        });
        //闪光灯
        btnFlash.onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("扫描_闪光灯", "手电");

            // Shares flashON with the tips handler above, so a click on either button flips the
            // same torch state.
            flashON = !flashON;

            if (flashON)
            {
                ArService.CameraDevice().Device.setFlashTorchMode(!flashON);
                btnFlash.icon = "ui://Panel_ScanitPage/FlashOn"; //闪关灯图片
            }
            else
            {
                ArService.CameraDevice().Device.setFlashTorchMode(!flashON);
                btnFlash.icon = "ui://Panel_ScanitPage/FlashOff";        //闪关灯图片
            }
        });
        //合影
        contentPane.GetChild("BtnTakePicture").onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("扫描_合影", "拍照");
            // The screenshot panel is shown first so that its image and back button can be looked
            // up in UIPanelDict and handed to the capture coroutine, which fills them at the end
            // of the frame.
            ToOtherPanel(UIPanelType.ScreenShotImgPanel);

            BasePanel screenShotImgPanel = uiManager.UIPanelDict[UIPanelType.ScreenShotImgPanel];
            GImage screenShotImgTexture = screenShotImgPanel.contentPane.GetChild("ScreenShotImgTexture").asImage;
            GButton ButtonBack = screenShotImgPanel.contentPane.GetChild("ButtonBack").asButton;

            GameObject.Find("Stage Camera").GetComponent<ScreenShotImgGloader>()
                      .StartScreenShot(screenShotImgTexture, ButtonBack);


            // Cloud recognition is paused while the photo is shown; ScreenShotImgPanel's back
            // button restarts it with StartAutoResolve(1).
            GameObject.Find("3D").GetComponent<ImageCloudRecognizerController>().StopResolve();
        });
        //扫物分类
        contentPane.GetChild("ButtonCatalogue").onClick.Add(() =>
        {
            // The camera is disabled and any spawned model is destroyed before leaving, so nothing
            // stays rendered behind the catalogue panel.
            ArService.CameraDevice().enabled = false;
            if (Configuration.Current.TrackerObject != null)
            {
                DestroyModelPrefabs();
            }

            ToOtherPanel(UIPanelType.ListAtlasPanel);
            uiManager.UIPanelDict[UIPanelType.ListAtlasPanel].contentPane.GetChild("ListAnimation").visible = true;
        });
        //关闭按钮图片
        contentPane.GetChild("ButtonScanIt").onClick.Add(() =>
        {
            if (Configuration.Current.TrackerObject == null)
            {
                ctrPopUpBack.SetSelectedPage("Default");
            }
        });
        //我的AR
        contentPane.GetChild("ButtonMy").onClick.Add(() =>
        {
            ArService.CameraDevice().enabled = false;

            if (Configuration.Current.TrackerObject != null)
            {
                DestroyModelPrefabs();
            }

            ToOtherPanel(UIPanelType.MyPagePanel);
            uiManager.UIPanelDict[UIPanelType.MyPagePanel].contentPane.GetChild("GroupMyPage").visible = true;
        });
        //PopUp按钮
        contentPane.GetChild("ButtonPopUp").onClick.Add(() =>
        {
            // Flips the take-back flag that OnUpdate checks; while it is true, OnUpdate stops
            // forcing the PopUp page, so the user's collapse sticks.
            Configuration.Current.videoPlayerTakeBack = !Configuration.Current.videoPlayerTakeBack ? true : false;
            // From Default or PopUp this goes to TakeBack, and from TakeBack it goes back to
            // PopUp.
            ctrPopUpBack.selectedPage = ctrPopUpBack.selectedPage == "TakeBack" ? "PopUp" : "TakeBack";
        });
        //帮助按钮
        contentPane.GetChild("ButtonHelp").onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("扫描_帮助", "帮助");
            contentPane.GetChild("BtnPopUp").visible = false;
            // BtnPopUp stays hidden while help is open and is shown again only when help is fully
            // closed.
            ctrHelp.SetSelectedPage("HelpButton");
        });
        //关闭帮助按钮
        contentPane.GetChild("ButtonCloseHelp").onClick.Add(() =>
        {
            // Help closes in two steps: the first press from HelpButton moves on to HelpModel, and
            // the second closes help.
            if (ctrHelp.selectedPage == "HelpModel")
            {
                ctrHelp.SetSelectedPage("Default");
                contentPane.GetChild("BtnPopUp").visible = true;
            }
            else
            {
                ctrHelp.SetSelectedPage("HelpModel");
            }

        });
        //翻转相机按钮
        contentPane.GetChild("ButtonFrontCamera").onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("扫描_翻转相机", "翻转摄像");
            // There is nothing to flip if the camera component or its device is missing.
            if (!ArService.CameraDevice() || ArService.CameraDevice().Device == null)
            {
                return;
            }
            // With no cameras reported, the device is closed instead of cycled, which also avoids
            // a modulo by zero below.
            if (CameraDevice.cameraCount() == 0)
            {
                ArService.CameraDevice().Close();
                return;
            }
            int deviceIndex = ArService.CameraDevice().Device.index();
            // Cycles through the cameras by index: with two cameras, index 1 becomes (1 + 1) % 2 =
            // 0. The new index only takes effect when the device is reopened, hence the
            // DeviceIndex open method followed by Close and Open.
            deviceIndex = (deviceIndex + 1) % CameraDevice.cameraCount();
            ArService.CameraDevice().CameraOpenMethod = VideoCameraDevice.CameraDeviceOpenMethod.DeviceIndex;
            ArService.CameraDevice().CameraIndex = deviceIndex;
            ArService.CameraDevice().Close();
            ArService.CameraDevice().Open();
        });
        //重置按钮
        contentPane.GetChild("ButtonRemake").onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("扫描_重置", "重置");
            // After the model is destroyed, ControllerModelManager is polled again, so the pop-up
            // reopens once a new object is tracked.
            if (Configuration.Current.TrackerObject != null)
            {
                DestroyModelPrefabs();
                ctrPopUpBack.SetSelectedPage("Default");
                Timers.inst.AddUpdate(ControllerModelManager);
            }
        });
        //介绍按钮
        contentPane.GetChild("ButtonDetails").onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("扫描_介绍", "介绍");
            // The search is looked up by the tracked object's name. ContinueWith runs on the
            // captured synchronization context, and the one-shot timer then applies the UI changes
            // on a FairyGUI timer tick. On failure, the inner exception message is logged and the
            // detail group stays hidden.
            ArApiProvider.Instance.Ar.ImageSearchAsync(Configuration.Current.TrackerObject.name, GetPlatform, false).ContinueWith(x =>
            {
                Timers.inst.Add(0.001f, 1, param =>
                {
                    if (x.Exception == null)
                    {
                        textName.text = x.Result.name;
                        textDetail = x.Result.intro;
                        // Setting numItems after assigning the renderer makes the list render its
                        // single item with textDetail.
                        textDetailList.itemRenderer = RenderListItemTextDetail;
                        textDetailList.numItems = 1;
                    }
                    else
                    {
                        DYQDebug.Log(x.Exception.InnerException.Message);
                        return;
                    }
                    groupTextDetail.visible = true;
                });
            }, TaskScheduler.FromCurrentSynchronizationContext());
        });
        contentPane.GetChild("ButtonHideTextDetail").onClick.Add(() =>
        {
            groupTextDetail.visible = false;
        });
        //相册按钮
        contentPane.GetChild("ButtonPhotoAlbum").onClick.Add(() =>
        {
            if (Configuration.Current.TrackerObject != null)
            {
                DestroyModelPrefabs();
            }

            ToOtherPanel(UIPanelType.ListAtlasMyPanel);
            BasePanel listAtlasMyPanel = uiManager.UIPanelDict[UIPanelType.ListAtlasMyPanel];
            GList listAtlas = listAtlasMyPanel.contentPane.GetChild("ListAtlas").asList;
            GList listAtlasFullScreen = listAtlasMyPanel.contentPane.GetChild("ListAtlasFullScreen").asList;

            // The chained assignment sizes both the thumbnail list and the full-screen list to the
            // gallery's photo count.
            listAtlas.numItems = listAtlasFullScreen.numItems = GalleryUtils.PhotoCount();
        });
        //自动旋转
        contentPane.GetChild("ButtonAutoRotation").onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("扫描_自动旋转", "自动旋转");
            // Rotation only applies when a model is tracked and the ResourceCateImage flag is off.
            if (Configuration.Current.TrackerObject != null && !Configuration.Current.ResourceCateImage)
            {
                // When turning auto-rotate on, AtTarget keeps only the yaw so the model spins
                // level, and OffTarget restores the stored Rotation_x/y/z. When turning it off,
                // the stored rotation is restored.
                if (!trackerObjectManager.AutoRotate)
                {
                    if (Configuration.Current.TrackerType == Configuration.TargetTrackerType.AtTarget)
                    {
                        trackerObjectManager.gameObject.transform.localEulerAngles = new Vector3(0, trackerObjectManager.gameObject.transform.localEulerAngles.y, 0);
                    }
                    else if (Configuration.Current.TrackerType == Configuration.TargetTrackerType.OffTarget)
                    {
                        trackerObjectManager.gameObject.transform.localEulerAngles = new Vector3(trackerObjectManager.Rotation_x, trackerObjectManager.Rotation_y, trackerObjectManager.Rotation_z);
                    }
                }
                else
                {
                    trackerObjectManager.gameObject.transform.localEulerAngles = new Vector3(trackerObjectManager.Rotation_x, trackerObjectManager.Rotation_y, trackerObjectManager.Rotation_z);
                }
                // Toggled after the transform reset so that the branch above sees the previous
                // state.
                trackerObjectManager.AutoRotate = !trackerObjectManager.AutoRotate;
            }
        });
        //暂停播放讲解音频
        contentPane.GetChild("ButtonAudiosPause").onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("扫描_讲解音频", "讲解音频关");
            if (Configuration.Current.TrackerObject != null)
            {
                // The play/pause swap here is immediate; OnUpdate also sets the two buttons each
                // frame from whether either voice source is playing.
                trackerObjectManager.VoicePause();
                contentPane.GetChild("ButtonAudiosPlay").visible = true;
                contentPane.GetChild("ButtonAudiosPause").visible = false;
            }
        });
        contentPane.GetChild("ButtonAudiosPlay").onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("扫描_讲解音频", "讲解音频开");
            if (Configuration.Current.TrackerObject != null)
            {
                trackerObjectManager.VoicePlay();
                contentPane.GetChild("ButtonAudiosPlay").visible = false;
                contentPane.GetChild("ButtonAudiosPause").visible = true;
            }
        });
        //语言音频
        contentPane.GetChild("ButtonAudioEn").onClick.Add(() =>
        {
            // Ignored when nothing is tracked or the tracker type is Nothing.
            if ((Configuration.Current.TrackerType == Configuration.TargetTrackerType.Nothing) || Configuration.Current.TrackerObject == null)
            {
                return;
            }
            PlatformUtils.TDAA_CUSTOM("VR_讲解音频", "中文");

            AudioSource sourceEN = Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().goModelVoiceSourceEN;
            AudioSource sourceCN = Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().goModelVoiceSourceCN;

            // The En button is visible while English plays (see ShowAudioCnEn), so pressing it
            // switches to Chinese: stop EN, play CN, store cn and swap which button is visible. If
            // EN is not playing, nothing changes.
            if (sourceEN != null && sourceEN.isPlaying)
            {
                sourceEN.Stop();
                sourceCN.Play();
                Configuration.Current.Language = "cn";

                contentPane.GetChild("ButtonAudioCn").visible = true;
                contentPane.GetChild("ButtonAudioEn").visible = false;
            }
        });

        contentPane.GetChild("ButtonAudioCn").onClick.Add(() =>
        {
            if ((Configuration.Current.TrackerType == Configuration.TargetTrackerType.Nothing) || Configuration.Current.TrackerObject == null)
            {
                return;
            }
            PlatformUtils.TDAA_CUSTOM("VR_讲解音频", "英文");

            AudioSource sourceCN = Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().goModelVoiceSourceCN;
            AudioSource sourceEN = Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().goModelVoiceSourceEN;

            // Mirrors the En handler: if Chinese is playing, playback switches to English and en
            // is stored.
            if (sourceCN != null && sourceCN.isPlaying)
            {
                sourceCN.Stop();
                sourceEN.Play();
                Configuration.Current.Language = "en";

                contentPane.GetChild("ButtonAudioCn").visible = false;
                contentPane.GetChild("ButtonAudioEn").visible = true;
            }
        });
        //物体动作
        buttonAnim.onClick.Add(() =>
        {
            if (Configuration.Current.TrackerObject.GetComponent<PlayAnimationController>() != null)
            {
                PlayAnimationController playAnimationController = Configuration.Current.TrackerObject.GetComponent<PlayAnimationController>();
                // The pre-increment stores the next motion index in curMotion and passes that new
                // value to Effect; for example, curMotion 2 plays motion 3.
                playAnimationController.Effect(++playAnimationController.curMotion);
            }
            // Both components may be present, and each is triggered independently.
            if (Configuration.Current.TrackerObject.GetComponent<SpecialEffectsPlay>() != null)
            {
                Configuration.Current.TrackerObject.GetComponent<SpecialEffectsPlay>().Effect();
            }
        });
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        //未登录跳往登录界面
        if (PlatformUtils.IsProviderList)
        {
            // The callback clears the flag and removes itself, so it runs once per raising of the
            // flag, on the next timer tick.
            Timers.inst.Add(0.001f, 0, IsProviderList);
        }
        //查看大图缩放手势控制
        if (PlatformUtils.IsInfoScanitImagePanel == true)
        {
            // Registered every frame while the flag is set; the callback removes itself and clears
            // the flag on its first run.
            Timers.inst.AddUpdate(IsInfoScanitImagePanel);
        }

        if (Configuration.Current.TrackerObject != null)
        {
            // Cached here for the click handlers, and refreshed only while a tracked object
            // exists.
            trackerObjectManager = Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>();
            //判断物体是否翻转
            if (trackerObjectManager.UpDownRotate)
            {
                contentPane.GetChild("ButtonAutoRotation").icon = "ui://Panel_ScanitPage/FreeRotation";
            }
            // Checked after UpDownRotate, so when both are set the Rotation icon wins.
            if (trackerObjectManager.AutoRotate)
            {
                contentPane.GetChild("ButtonAutoRotation").icon = "ui://Panel_ScanitPage/Rotation";
            }

            if (trackerObjectManager.goModelVoiceSourceCN.isPlaying || trackerObjectManager.goModelVoiceSourceEN.isPlaying)
            {
                contentPane.GetChild("ButtonAudiosPlay").visible = false;
                contentPane.GetChild("ButtonAudiosPause").visible = true;
            }
            else
            {
                contentPane.GetChild("ButtonAudiosPlay").visible = true;
                contentPane.GetChild("ButtonAudiosPause").visible = false;
            }

            // In closed mode, the pop-up follows whether the agent card is seen
            // (VideoPlayerAgentFound): Default when it is not, and PopUp when it is unless the
            // user took the pop-up back. In open mode, any tracked object opens PopUp unless it
            // was taken back.
            if (!Configuration.Current.OpenOffCardMode)                        //非开放模式 只能输入透明卡片
            {
                if (!Configuration.Current.VideoPlayerAgentFound)              //没有透明卡片时
                {
                    ctrPopUpBack.SetSelectedPage("Default");
                }
                else if (Configuration.Current.videoPlayerTakeBack == false)
                {
                    ctrPopUpBack.SetSelectedPage("PopUp");                     //有透明卡片时
                }
            }
            else                                                               //开放模式 可以输入所有卡片
            {
                //如果出现物体
                if (Configuration.Current.TrackerObject != null)
                {
                    if (Configuration.Current.videoPlayerTakeBack == false)
                    {
                        ctrPopUpBack.SetSelectedPage("PopUp");                     //有透明卡片时
                    }
                }
            }
        }

        // && binds tighter than ||, so this reads as (object and PlayAnimationController) or
        // (object and SpecialEffectsPlay); the anim button shows only when the tracked object has
        // one of them.
        if (Configuration.Current.TrackerObject != null && Configuration.Current.TrackerObject.GetComponent<PlayAnimationController>() != null ||
            Configuration.Current.TrackerObject != null && Configuration.Current.TrackerObject.GetComponent<SpecialEffectsPlay>() != null)
        {
            buttonAnim.visible = true;
        }
        else
        {
            buttonAnim.visible = false;
        }
    }

    private void IsInfoScanitImagePanel(object param)
    {
        // Removing itself first turns the per-frame registration in OnUpdate into a single run
        // once the flag is cleared.
        Timers.inst.Remove(IsInfoScanitImagePanel);
        ArService.CameraDevice().enabled = false;
        PlatformUtils.IsInfoScanitImagePanel = false;
        ToOtherPanel(UIPanelType.ScanitImagePanel);
    }
    private void IsProviderList(object param)
    {
        Timers.inst.Remove(IsProviderList);
        PlatformUtils.IsProviderList = false;
        // Logged-in users go to the atlas panel with the provider group and animation list
        // visible, after the model name and any spawned model are cleared; other users get the
        // login tips panel.
        if (ArService.IsLogin())
        {
            PlatformUtils.ModelName = string.Empty;
            if (Configuration.Current.TrackerObject != null)
            {
                DestroyModelPrefabs();
                // TrackerObjectTarget is cleared so that pollers such as InfoLoadingPanel stop
                // seeing the old target.
                Configuration.Current.TrackerObjectTarget = null;
            }
            ToOtherPanel(UIPanelType.ListAtlasPanel);
            GObject Galle = uiManager.UIPanelDict[UIPanelType.ListAtlasPanel].contentPane.GetChild("ListAnimation");
            GObject Provider = uiManager.UIPanelDict[UIPanelType.ListAtlasPanel].contentPane.GetChild("GroupProvider");
            // Chained assignment: Galle.visible and PlatformUtils.IsProviderPanel become true,
            // then Provider.visible takes that same true.
            Provider.visible = PlatformUtils.IsProviderPanel = Galle.visible = true;
        }
        else
        {
            ToDownLoading(UIPanelType.LoginTips);
        }
    }
    protected override void OnShown()
    {
        base.OnShown();
        // Re-enables the camera that the navigation handlers disable before leaving this panel.
        ArService.CameraDevice().enabled = true;

        PlatformUtils.TDAA_PAGE_TrackPageBegin("AR扫描");

        // Polls each frame until the target reports that it needs the loading panel.
        Timers.inst.AddUpdate(InfoLoadingPanel);

        // With no tracked object, cloud recognition is restarted and the pop-up is collapsed; a
        // model that is still tracked keeps its state.
        if (Configuration.Current.TrackerObject == null) //截图后回到的页面 || OnResume
        {
            GameObject.Find("3D").GetComponent<ImageCloudRecognizerController>().StartAutoResolve(1);
            ctrPopUpBack.SetSelectedPage("Default");
        }

        // These pollers only run while the panel is shown; OnHide removes them.
        Timers.inst.AddUpdate(ControllerModelManager);
        Timers.inst.AddUpdate(ShowAudioCnEn);
    }

    protected override void OnHide()
    {
        base.OnHide();
        PlatformUtils.TDAA_PAGE_TrackPageEnd("AR扫描");
        Timers.inst.Remove(InfoLoadingPanel);
        Timers.inst.Remove(ControllerModelManager);
        Timers.inst.Remove(ShowAudioCnEn);
        // Both language buttons are hidden on leaving; ShowAudioCnEn shows the right one again
        // once it runs.
        contentPane.GetChild("ButtonAudioCn").visible = contentPane.GetChild("ButtonAudioEn").visible = false;
    }

    private void ShowAudioCnEn(object param)
    {
        if (Configuration.Current.TrackerObject != null)
        {
            // With an English clip, the visible button follows the stored language and which
            // source is actually playing; if neither matches, visibility is left as it is.
            if (trackerObjectManager != null && trackerObjectManager.goModelVoiceSourceEN.clip != null)
            {
                if (Configuration.Current.Language == "cn" && trackerObjectManager.goModelVoiceSourceCN.isPlaying)
                {
                    DYQDebug.Log("正在播放中文音频");
                    contentPane.GetChild("ButtonAudioCn").visible = true;
                    contentPane.GetChild("ButtonAudioEn").visible = false;

                }
                else if (Configuration.Current.Language == "en" && trackerObjectManager.goModelVoiceSourceEN.isPlaying)
                {
                    DYQDebug.Log("正在播放英文音频");
                    contentPane.GetChild("ButtonAudioCn").visible = false;
                    contentPane.GetChild("ButtonAudioEn").visible = true;
                }
            }
            else if (trackerObjectManager != null && trackerObjectManager.goModelVoiceSourceEN.clip == null)
            {
                // No English clip means Chinese only, so the language is forced to cn and both
                // buttons are hidden.
                Configuration.Current.Language = "cn";

                contentPane.GetChild("ButtonAudioCn").visible = false;
                contentPane.GetChild("ButtonAudioEn").visible = false;
            }
        }
    }

    void RenderListItemTextDetail(int index, GObject obj)
    {
        GButton item = (GButton)obj;
        item.title = textDetail;
        // The item grows to the text field's height so that long intros are not clipped; it never
        // shrinks below its own height.
        float height = item.GetChild("title").height;
        if (obj.height < height)
        {
            obj.height = height;
        }
    }

    private void InfoLoadingPanel(object param)
    {
        // Requires the target to carry InstantiateModelPrefab; once its isInfoLoadingPanel flag is
        // set, polling stops and the loading panel is shown.
        if (Configuration.Current.TrackerObjectTarget != null && Configuration.Current.TrackerObjectTarget.GetComponent<InstantiateModelPrefab>().isInfoLoadingPanel)
        {
            Timers.inst.Remove(InfoLoadingPanel);
            ToOtherPanel(UIPanelType.ScanitPanelLoading);
        }
    }

    private void ControllerModelManager(object model)
    {
        // Runs every frame until a model is tracked, then opens the pop-up once and unregisters.
        if (Configuration.Current.TrackerObject != null)
        {
            Timers.inst.Remove(ControllerModelManager);
            ctrPopUpBack.SetSelectedPage("PopUp");
        }
    }

    private void DestroyModelPrefabs()
    {
        // Precondition: TrackerObjectTarget is set. Each active DestroyModelPrefab under it
        // (GetComponentsInChildren skips inactive ones by default) destroys its object, and then
        // the model name is cleared.
        DestroyModelPrefab[] destroyModelPrefabs = Configuration.Current.TrackerObjectTarget.GetComponentsInChildren<DestroyModelPrefab>();
        foreach (var destroyModelPrefab in destroyModelPrefabs)
        {
            destroyModelPrefab.DestroyGameObject();
        }
        PlatformUtils.ModelName = string.Empty;
    }
}


/// <summary>
/// Lives on the Stage Camera object; the scan panel finds it by name to run the capture coroutine.
/// </summary>
public class ScreenShotImgGloader : MonoBehaviour
{
    public void StartScreenShot(GImage gImage, GButton gButton)  //初始化
    {
        StartCoroutine(CaptureScreenshot(gImage, gButton));
    }

    IEnumerator CaptureScreenshot(GImage gImage, GButton gButton)   //截图
    {
        // ReadPixels must run after all cameras and the UI have rendered, or it would read an
        // incomplete frame.
        yield return new WaitForEndOfFrame();     //等所有摄像机和gui被渲染完

        Rect regionToReadFrom = new Rect(0, 0, Screen.width, Screen.height);
        // Full-screen RGB24 texture without mipmaps; for example, a 1080x1920 screen yields a
        // 1080x1920 texture.
        Texture2D shotImg = new Texture2D((int)regionToReadFrom.width, (int)regionToReadFrom.height, TextureFormat.RGB24, false);
        shotImg.ReadPixels(new Rect(0, 0, (int)regionToReadFrom.width, (int)regionToReadFrom.height), 0, 0, false);
        // Apply uploads the read pixels so that the texture can be displayed.
        shotImg.Apply();

        gImage.texture = new NTexture(shotImg);
        gImage.visible = gButton.visible = true;
        // Saving runs as its own coroutine after the preview is shown; ScreenShotImgPanel listens
        // to ScreenshotManager.ImageFinishedSaving for the result.
        StartCoroutine(ScreenshotManager.SaveTexture(shotImg, "MagicCard", "MagicCard", true));
    }

    /// <summary>
    /// Saves an existing texture under the given image and album names, using the same save call as
    /// the capture.
    /// </summary>
    public void ImageDownTip(Texture2D shotImg, String imageName, string albumName)  //合影下载保存 下一个panel
    {
        StartCoroutine(ScreenshotManager.SaveTexture(shotImg, imageName, albumName, true));
    }
}
