/*
 * Shows model download progress and returns to ScanitPanel when the user closes it or when loading
 * completes. OnShown registers ProgressBar as a per-frame FairyGUI timer that reads
 * InstantiateModelPrefab.LoadProgress on the tracker target. Closing instead clears that
 * component's isInfoLoadingPanel flag and closes its download.
 */
using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;
using Wing.Tools.UWebCache;

public class ScanItLoadingPanel : BasePanel
{
    private GTextField textLoadingName;

    public ScanItLoadingPanel(String packageName, UIPanelType uiPanelType, UIManager uiManager) : base(packageName, uiPanelType, uiManager)
    {
    }

    protected override void OnInitPanel()
    {
        textLoadingName = contentPane.GetChild("TextLoadingName").asTextField;
        contentPane.GetChild("closeButton").onClick.Add(()=>{
            Hide();
            BrileVel.Configuration.Current.TrackerObjectTarget.GetComponent<InstantiateModelPrefab>().isInfoLoadingPanel = false;
            BrileVel.Configuration.Current.TrackerObjectTarget.GetComponent<InstantiateModelPrefab>().downLoad.Close();
            PlatformUtils.ModelName = string.Empty;
            ToOtherPanel(UIPanelType.ScanitPanel);
        });
    }

    protected override void OnShown()
    {
        PlatformUtils.TDAA_PAGE_TrackPageBegin("打开模型下载页面");
        Timers.inst.AddUpdate(ProgressBar);
        if(PlatformUtils.ModelName != null)
            textLoadingName.text = PlatformUtils.ModelName;
    }

    protected override void OnHide(){
        base.OnHide();
        PlatformUtils.TDAA_PAGE_TrackPageEnd("关掉模型下载页面");
        Timers.inst.Remove(ProgressBar);
    }

    /// <summary>
    /// LoadProgress is scaled by 100, so 0.42 shows as 42. Completion is detected only when the
    /// value exactly equals the bar's max; that unregisters the timer, resets the bar and the name,
    /// and opens ScanitPanel with its PopUpBack controller on PopUp. A missing bar child does
    /// nothing.
    /// </summary>
    private void ProgressBar(object param) {
        GProgressBar progressBarLoad = contentPane.GetChild("ProgressBarLoading") as GProgressBar;
        if (progressBarLoad != null) {
            progressBarLoad.value = BrileVel.Configuration.Current.TrackerObjectTarget.GetComponent<InstantiateModelPrefab>().LoadProgress * 100;
            if (progressBarLoad.value == progressBarLoad.max) {
                Timers.inst.Remove(ProgressBar);
                progressBarLoad.value = 0;
                textLoadingName.text = "";
                ToOtherPanel(UIPanelType.ScanitPanel);
                uiManager.UIPanelDict[UIPanelType.ScanitPanel].contentPane
                    .GetController("PopUpBack")
                    .SetSelectedPage("PopUp");
            }
        }
    }
}
