/*
 * A full-screen preview that shows a card's model through the camera under "3D/ShowCamera"
 * (VRShowModelBundle) over a chosen background, with controls for help, detail text, rotation,
 * narration and animation. Showing the panel marks the target OffTarget, starts the bundle's asset
 * load and registers three per-frame FairyGUI timers. ProgressBars mirrors the bundle's download.
 * VRBackgrounds sets the background and, through GetTrackerObj, keeps trackerObjectManager and the
 * button states in step with the loaded model, while ShowAudioCnEn settles the language buttons
 * once and then stops. Hiding removes the timers and sets the target type back to Nothing, and the
 * help and detail popups move the model camera's depth between 2 and 0.
 */
using UnityEngine;
using UnityEngine.Networking;
using FairyGUI;
using Potato.Ar.Api.Sdk;
using Potato.Ar.Api.Sdk.Models.Enums;
using System;
using System.Collections.Generic;
using ImageTracking_CloudRecognition;
using BrileVel;
using System.Threading.Tasks;

/// <summary>
/// vr自动控制
/// </summary>
public class ShowModelPanel : BasePanel
{
    /// <summary>
    /// Loader whose url VRBackgrounds sets on every frame while the panel is shown.
    /// </summary>
    GLoader VRBackground;
    GTextField textLoadingName;

    /// <summary>
    /// Looked up again on each OnShown, so every handler here acts on the bundle found by the
    /// latest show.
    /// </summary>
    VRShowModelBundle vRShowModelBundle;
    GGroup groupDownImage, groupTextDetail;

    /// <summary>
    /// PopUpBack switches the control bar between PopUp and TakeBack; Help steps through Default,
    /// HelpButton and HelpModel.
    /// </summary>
    Controller ctrPopUpBack,ctrHelp;
    GButton buttonAnim;

    /// <summary>
    /// Read once from PlatformUtils.DeviceSystem when the panel is built, then passed to the image
    /// search that fills the detail text.
    /// </summary>
    private readonly DeviceModelSystem GetPlatform = PlatformUtils.DeviceSystem;

    GList textDetailList;
    GTextField textName;
    /// <summary>
    /// Intro text from the last successful detail search, which RenderListItemTextDetail reads.
    /// </summary>
    string textDetail;
    public ShowModelPanel(string packageName, UIPanelType uiPanelType, UIManager uiManager) : base(packageName, uiPanelType, uiManager)
    {
    }
    protected override void OnInitPanel()
    {
        VRBackground = (contentPane.GetChild("VRBackground") as GLoader);
        groupDownImage = contentPane.GetChild("GroupDownImage").asGroup;
        textLoadingName = contentPane.GetChild("TextLoadingName").asTextField;
        ctrPopUpBack = contentPane.GetController("PopUpBack");
        ctrPopUpBack.SetSelectedPage("PopUp");
        ctrHelp = contentPane.GetController("Help");
        groupTextDetail = contentPane.GetChild("GroupTextDetail").asGroup;
        textDetailList = contentPane.GetChild("ListTextDetail").asList;
        textName = contentPane.GetChild("DetailName").asTextField;
        buttonAnim = contentPane.GetChild("ButtonAnim").asButton;

        //资源收起
        contentPane.GetChild("closeButton").onClick.Add(() =>
        {
            // Clearing isInfoLoadingPanel keeps ProgressBars from showing the download group
            // again, and the bundle's download is closed.
            groupDownImage.visible = false;
            vRShowModelBundle.isInfoLoadingPanel = false;
            vRShowModelBundle.downLoad.Close();
        });
        //返回上一级
        contentPane.GetChild("ButtonBack").onClick.Add(() =>
        {
            // Destroys every DestroyModelPrefab object under the model camera before leaving, so
            // no model stays behind it.
            DestroyModelPrefab[] destroyModelPrefab=vRShowModelBundle.GetComponentsInChildren<DestroyModelPrefab>();
            foreach (var item in destroyModelPrefab)
            {
                item.DestroyGameObject();
            }
            ctrPopUpBack.SetSelectedPage("PopUp");
            ToOtherPanel(UIPanelType.ListAtlasDetailsPanel);
            DYQDebug.Log("关闭预览界面");
        });
        //按钮收起
        contentPane.GetChild("ButtonPopUp").onClick.Add(() =>
        {
            // TakeBack goes to PopUp, and any other page, PopUp included, goes to TakeBack.
            ctrPopUpBack.selectedPage = ctrPopUpBack.selectedPage == "TakeBack" ? "PopUp" : "TakeBack";
        });

        //帮助点击
        contentPane.GetChild("ButtonHelp").onClick.Add(() =>
        {
            //帮助统计事件
            PlatformUtils.TDAA_CUSTOM("VR_帮助", "帮助");

            // Drops the model camera's depth from 2 to 0 and hides the control group while help
            // shows; ButtonCloseHelp restores both on its second step.
            vRShowModelBundle.gameObject.GetComponent<Camera>().depth = 0;
            contentPane.GetChild("GroupPopUpBack").visible = false;
            ctrHelp.SetSelectedPage("HelpButton");
        });
        //关闭帮助弹框
        contentPane.GetChild("ButtonCloseHelp").onClick.Add(() =>
        {
            // Closing takes two presses: from HelpButton, or any page but HelpModel, it moves on
            // to HelpModel, and only from HelpModel does it return to Default with the controls
            // and depth 2 restored.
            if (ctrHelp.selectedPage == "HelpModel")
            {
                ctrHelp.SetSelectedPage("Default");

                contentPane.GetChild("GroupPopUpBack").visible = true;
                vRShowModelBundle.gameObject.GetComponent<Camera>().depth = 2;
            }
            else
            {
                ctrHelp.SetSelectedPage("HelpModel");
            }
        }); 
        //重置点击
        contentPane.GetChild("ButtonRemake").onClick.Add(() =>
        {
            //重置统计事件
            PlatformUtils.TDAA_CUSTOM("VR_重置", "重置");

            // Same steps as ButtonBack: the reset removes the model and leaves for the atlas list
            // instead of reloading here.
            DestroyModelPrefab[] destroyModelPrefab = vRShowModelBundle.GetComponentsInChildren<DestroyModelPrefab>();
            foreach (var item in destroyModelPrefab)
            {
                item.DestroyGameObject();
            }
            ctrPopUpBack.SetSelectedPage("PopUp");
            ToOtherPanel(UIPanelType.ListAtlasDetailsPanel);
            DYQDebug.Log("关闭预览界面");
        });
        //模型详情
        contentPane.GetChild("ButtonDetails").onClick.Add(() =>
        {
            //模型介绍统计事件
            PlatformUtils.TDAA_CUSTOM("VR_介绍", "介绍");

            // Searches by the current image number. The continuation runs on the click's
            // synchronization context and then defers its UI work once more through a one-shot
            // FairyGUI timer.
            ArApiProvider.Instance.Ar
               .ImageSearchAsync(PlatformUtils.IsArImageNum, GetPlatform, false)
               .ContinueWith(x =>
               {
                   Timers.inst.Add(0.001f, 1, (object param) =>
                   {
                       // On failure only the inner exception's message is logged; the detail group
                       // stays hidden and the camera depth is unchanged.
                       if (x.Exception is null)
                       {
                           vRShowModelBundle.gameObject.GetComponent<Camera>().depth = 0;
                           textName.text = x.Result.name;
                           textDetail = x.Result.intro;

                           // Setting numItems to 1 makes the list render its one item through
                           // RenderListItemTextDetail with the new textDetail.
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
        //隐藏模型介绍
        contentPane.GetChild("ButtonHideTextDetail").onClick.Add(() =>
        {
            groupTextDetail.visible = false;

            // Undoes the depth 0 set when the detail text opened.
            vRShowModelBundle.gameObject.GetComponent<Camera>().depth = 2;
        });
        //自动旋转点击
        contentPane.GetChild("ButtonAutoRotation").onClick.Add(() =>
        {
            //ar模型自动旋转统计事件
            PlatformUtils.TDAA_CUSTOM("扫描_自动旋转", "自动旋转");

            // Guarded by TrackerObject, but acts on trackerObjectManager, which GetTrackerObj
            // takes from the model camera's first child.
            if (BrileVel.Configuration.Current.TrackerObject != null)
            {
                // Each press, turning rotation on or off, first restores the angles stored in
                // Rotation_x, Rotation_y and Rotation_z, then flips AutoRotate.
                trackerObjectManager.gameObject.transform.localEulerAngles = new Vector3(trackerObjectManager.Rotation_x, trackerObjectManager.Rotation_y, trackerObjectManager.Rotation_z);
                trackerObjectManager.AutoRotate = !trackerObjectManager.AutoRotate;
            }
        });
        //模型解说关
        contentPane.GetChild("ButtonAudiosPause").onClick.Add(() =>
        {
            //模型解说开关统计事件
            PlatformUtils.TDAA_CUSTOM("VR_讲解音频", "讲解音频关");

            if (BrileVel.Configuration.Current.TrackerObject != null)
            {
                // GetTrackerObj sets these two buttons again every frame from whether either voice
                // source is playing, so this swap lasts only while it agrees with the sources.
                trackerObjectManager.VoicePause();
                contentPane.GetChild("ButtonAudiosPlay").visible = true;
                contentPane.GetChild("ButtonAudiosPause").visible = false;
            }
        });


        //模型解说开
        contentPane.GetChild("ButtonAudiosPlay").onClick.Add(() =>
        {
            //模型解说开关统计事件
            PlatformUtils.TDAA_CUSTOM("VR_讲解音频", "讲解音频开");

            if (BrileVel.Configuration.Current.TrackerObject != null)
            {
                trackerObjectManager.VoicePlay();
                contentPane.GetChild("ButtonAudiosPlay").visible = false;
                contentPane.GetChild("ButtonAudiosPause").visible = true;
            }
        });
        //模型解说中文
        contentPane.GetChild("ButtonAudioEn").onClick.Add(() =>
        {
            // Ignored once OnHide has set the type to Nothing, and while no model is loaded.
            if (Configuration.Current.TrackerType == Configuration.TargetTrackerType.Nothing || BrileVel.Configuration.Current.TrackerObject == null)
            {
                return;
            }

            //模型解说切换语言统计事件
            PlatformUtils.TDAA_CUSTOM("VR_讲解音频", "中文");
            var audioSourceEn = Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().goModelVoiceSourceEN;
            var audioSourceCn = Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().goModelVoiceSourceCN;
            // ButtonAudioEn shows while the English voice plays; pressing it switches to Chinese,
            // and does nothing when the English source is paused or stopped.
            if (audioSourceEn != null && audioSourceEn.isPlaying)
            {
                audioSourceEn.Stop();
                audioSourceCn.Play();
                Configuration.Current.Language = "cn";
                contentPane.GetChild("ButtonAudioCn").visible = true;
                contentPane.GetChild("ButtonAudioEn").visible = false;
            }
        });
        //模型解说英文
        contentPane.GetChild("ButtonAudioCn").onClick.Add(() =>
        {
            if (Configuration.Current.TrackerType == Configuration.TargetTrackerType.Nothing || BrileVel.Configuration.Current.TrackerObject == null)
            {
                return;
            }
            //模型解说切换语言统计事件
            PlatformUtils.TDAA_CUSTOM("VR_讲解音频", "英文");
            var audioSourceCn = Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().goModelVoiceSourceCN;
            var audioSourceEn = Configuration.Current.TrackerObject.GetComponent<TrackerObjectManager>().goModelVoiceSourceEN;
            // Mirror of ButtonAudioEn: switches from the playing Chinese voice to English, and
            // does nothing unless the Chinese source is playing.
            if (audioSourceCn != null && audioSourceCn.isPlaying)
            {
                audioSourceCn.Stop();
                audioSourceEn.Play();
                Configuration.Current.Language = "en";
                contentPane.GetChild("ButtonAudioCn").visible = false;
                contentPane.GetChild("ButtonAudioEn").visible = true;
            }
        });
        //模型动画，特效
        buttonAnim.onClick.Add(() =>
        {
            // GetTrackerObj shows this button only when TrackerObject carries one of these two
            // components.
            if (BrileVel.Configuration.Current.TrackerObject.GetComponent<PlayAnimationController>() != null)
            {

                var play = BrileVel.Configuration.Current.TrackerObject.GetComponent<PlayAnimationController>();
                // The pre-increment passes the next motion: with curMotion at 0, Effect receives 1
                // and curMotion is left at 1.
                play.Effect(++play.curMotion);
            }
            // Not an else-if: an object with both components plays its next motion and its effect
            // on the same press.
            if (BrileVel.Configuration.Current.TrackerObject.GetComponent<SpecialEffectsPlay>() != null)
            {
                BrileVel.Configuration.Current.TrackerObject.GetComponent<SpecialEffectsPlay>().Effect();
            }
        });
    }

    protected override void OnShown()
    {
        base.OnShown();
        PlatformUtils.TDAA_PAGE_TrackPageBegin("打开VR预览");

        Configuration.Current.ResourceCateImage = false;
        ctrPopUpBack.SetSelectedPage("PopUp");

        // While this panel shows, the target counts as OffTarget, so VideoPlayerAgent, which needs
        // AtTarget, does not play, and the language buttons pass their Nothing check.
        BrileVel.Configuration.Current.TrackerType = BrileVel.Configuration.TargetTrackerType.OffTarget;

        // "3D/ShowCamera" must exist with a VRShowModelBundle on every show, and its asset load
        // starts at once.
        vRShowModelBundle = GameObject.Find("3D/ShowCamera").GetComponent<VRShowModelBundle>();
        vRShowModelBundle.SetAsyncAssets();
        PlatformUtils.IsShowModelPanel = true;
        // OnHide removes all three timers; ProgressBars and ShowAudioCnEn may remove themselves
        // sooner, and only the next show adds them again.
        Timers.inst.AddUpdate(ProgressBars);//读取进度
        Timers.inst.AddUpdate(VRBackgrounds);//加载vr背景
        Timers.inst.AddUpdate(ShowAudioCnEn);//加载 听语音按钮
    }
    protected override void OnHide()
    {
        base.OnHide();
        PlatformUtils.TDAA_PAGE_TrackPageEnd("关闭VR预览");

        // With the type back at Nothing, the language buttons ignore clicks, and both are hidden
        // below.
        BrileVel.Configuration.Current.TrackerType = BrileVel.Configuration.TargetTrackerType.Nothing;
        PlatformUtils.IsShowModelPanel = false;
        Timers.inst.Remove(VRBackgrounds);
        Timers.inst.Remove(ProgressBars);
        Timers.inst.Remove(ShowAudioCnEn);
        contentPane.GetChild("ButtonAudioCn").visible = contentPane.GetChild("ButtonAudioEn").visible = false;
    }
    void ProgressBars(object param)
    {
        // Runs every frame but shows the download group only while the bundle's isInfoLoadingPanel
        // is set.
        if (vRShowModelBundle.isInfoLoadingPanel)
        {
            groupDownImage.visible = true;
            textLoadingName.text = PlatformUtils.ModelName;

            var mProgress = contentPane.GetChild("ProgressBarLoading") as GProgressBar;
            if (mProgress != null)
            {
                // LoadProgress is scaled by 100, so 0.42 shows as 42; completion needs the scaled
                // value to equal the bar's max exactly.
                mProgress.value = vRShowModelBundle.LoadProgress * 100;
                if (mProgress.value == mProgress.max)
                {
                    // Completion removes this timer until the next OnShown and clears the bundle's
                    // progress and flag.
                    Timers.inst.Remove(ProgressBars);
                    mProgress.value = 0;
                    textLoadingName.text = "";
                    groupDownImage.visible = false;
                    vRShowModelBundle.LoadProgress = 0;
                    vRShowModelBundle.isInfoLoadingPanel = false;
                }
            }
        }
    }
    /// <summary>
    /// 加载vr背景
    /// </summary>
    void VRBackgrounds(object param)
    {
        //加载vr背景
        if (PlatformUtils.VRBackground == "黑色渐变")
        {
            // Runs every frame, so a change to PlatformUtils.VRBackground shows at once; each
            // known name maps to the image of the same name in Panel_ShowModel.
            VRBackground.url = "ui://Panel_ShowModel/黑色渐变";
        }
        else if (PlatformUtils.VRBackground == "金属")
        {
            VRBackground.url = "ui://Panel_ShowModel/金属";
        }
        else if (PlatformUtils.VRBackground == "砖墙")
        {
            VRBackground.url = "ui://Panel_ShowModel/砖墙";
        }
        else if (PlatformUtils.VRBackground == "白色渐变")
        {
            VRBackground.url = "ui://Panel_ShowModel/白色渐变";
        }
        else if (PlatformUtils.VRBackground == "灰色渐变")
        {
            VRBackground.url = "ui://Panel_ShowModel/灰色渐变";
        }
        else
        {
            // Any other value, empty included, gets the same image as 灰色渐变.
            VRBackground.url = "ui://Panel_ShowModel/灰色渐变";
        }
        // GetTrackerObj rides on this per-frame timer, so the rotation, voice and animation
        // buttons follow the model for the whole show.
        GetTrackerObj();
    }

    /// <summary>
    /// Set by GetTrackerObj and kept from the last model seen when TrackerObject becomes null.
    /// </summary>
    TrackerObjectManager trackerObjectManager;
    void GetTrackerObj()
    {
        if (BrileVel.Configuration.Current.TrackerObject != null)
        {
            // Takes the loaded model to be child 0 of the model camera, carrying
            // TrackerObjectManager.
            trackerObjectManager = vRShowModelBundle.transform.GetChild(0).GetComponent<TrackerObjectManager>();
            if (trackerObjectManager.UpDownRotate)
            {
                contentPane.GetChild("ButtonAutoRotation").icon = "ui://Panel_ScanitPage/FreeRotation";
            }
            // Checked after UpDownRotate, so with both flags set the Rotation icon wins; with
            // neither set the icon stays as it was.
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

        }
        // Visible when TrackerObject exists and has a PlayAnimationController or a
        // SpecialEffectsPlay; hidden otherwise, including when there is no model.
        if (BrileVel.Configuration.Current.TrackerObject != null && BrileVel.Configuration.Current.TrackerObject.GetComponent<PlayAnimationController>() != null
            || BrileVel.Configuration.Current.TrackerObject != null && BrileVel.Configuration.Current.TrackerObject.GetComponent<SpecialEffectsPlay>() != null)
        {
            buttonAnim.visible = true;
        }
        else
        {
            buttonAnim.visible = false;
        }
    }

    /// <summary>
    /// 显示听中英按钮
    /// </summary>
    void ShowAudioCnEn(object param)
    {
        // Waits for trackerObjectManager, which GetTrackerObj sets from the VRBackgrounds timer;
        // until then this timer keeps polling each frame.
        if (BrileVel.Configuration.Current.TrackerObject != null)
        {
            if (trackerObjectManager != null && trackerObjectManager.goModelVoiceSourceEN.clip != null)
            {
                // With an English clip this runs once: it shows ButtonAudioCn, then shows only the
                // configured language's button if that voice already plays; otherwise
                // ButtonAudioCn alone stays shown.
                Timers.inst.Remove(ShowAudioCnEn);
                contentPane.GetChild("ButtonAudioCn").visible = true;

                if (BrileVel.Configuration.Current.Language == "cn")
                {
                    if (trackerObjectManager.goModelVoiceSourceCN.isPlaying)
                    {
                        contentPane.GetChild("ButtonAudioCn").visible = true;
                        contentPane.GetChild("ButtonAudioEn").visible = false;
                    }
                }
                else if (BrileVel.Configuration.Current.Language == "en")
                {
                    if (trackerObjectManager.goModelVoiceSourceEN.isPlaying)
                    {
                        contentPane.GetChild("ButtonAudioCn").visible = false;
                        contentPane.GetChild("ButtonAudioEn").visible = true;
                    }
                }

            }
            else if (trackerObjectManager != null && trackerObjectManager.goModelVoiceSourceEN.clip == null)
            {
                // Without an English clip the language is forced to cn and both buttons are
                // hidden, so no switch is offered.
                Timers.inst.Remove(ShowAudioCnEn);
                BrileVel.Configuration.Current.Language = "cn";
                contentPane.GetChild("ButtonAudioCn").visible = false;
                contentPane.GetChild("ButtonAudioEn").visible = false;
            }
        }
    }

    void RenderListItemTextDetail(int index, GObject obj)
    {
        var li = (GButton)obj;
        // The index is ignored because the list has one item; its height grows to the title's
        // height and is never shrunk here, e.g. 40 with a 120-high title becomes 120.
        li.title = textDetail;
        var textHeight = li.GetChild("title").height;
        if (obj.height < textHeight)
        {
            obj.height = textHeight;
        }
    }
}
