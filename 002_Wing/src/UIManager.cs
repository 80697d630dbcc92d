/*
 * UIManager owns one instance of every screen, keyed by UIPanelType, and panels reach each other
 * through it. MainUIManager rebuilds the whole set, disposing any earlier panels first. It then
 * opens the atlas list full screen and starts an update check. The check's result is handled two
 * seconds after the reply on FairyGUI's timer, fills static update fields and may open the update
 * dialog.
 */
using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Threading.Tasks;
using Debug = UnityEngine.Debug;

public class UIManager
{
    /// <summary>
    /// Public so panels can look up other panels, such as LoginPanel, by type.
    /// </summary>
    public Dictionary<UIPanelType, BasePanel> UIPanelDict;
    //panel的type--》panel
    public UIManager()
    {
        UIPanelDict = new Dictionary<UIPanelType, BasePanel>();

    }

    //清理字典
    public void ClearDict()
    {
        foreach (var item in UIPanelDict)
        {
            item.Value.Dispose();//销毁映射的panel
        }
        // Cleared after disposing so that the next MainUIManager run can Add the same keys again;
        // Dictionary.Add throws on a key that is already present.
        UIPanelDict.Clear();
    }
    //创建和管理
    public void MainUIManager()
    {
        if (UIPanelDict.Count != 0)
        {
            ClearDict();
        }
        UIPanelDict.Add(UIPanelType.ScanitPanel, new ScanitPanel("Panel_ScanitPage", UIPanelType.ScanitPanel, this));//扫描页面
        UIPanelDict.Add(UIPanelType.ScanitPanelLoading, new ScanItLoadingPanel("Panel_ScanItLoadingPage", UIPanelType.ScanitPanelLoading, this));//扫描加载页面
        UIPanelDict.Add(UIPanelType.LoginPanel, new LoginPanel("Panel_LoginPage", UIPanelType.LoginPanel, this));//登录界面
        UIPanelDict.Add(UIPanelType.ListAtlasPanel, new ListAtlasPanel("Panel_ListAtlas", UIPanelType.ListAtlasPanel, this));//图册界面
        UIPanelDict.Add(UIPanelType.ListAtlasDetailsPanel, new ListAtlasDetailsPanel("Panel_ListAtlasDetails", UIPanelType.ListAtlasDetailsPanel, this));//图册详情界面
        UIPanelDict.Add(UIPanelType.MyPagePanel, new MyPagePanel("Panel_MyPage", UIPanelType.MyPagePanel, this));//我的界面
        UIPanelDict.Add(UIPanelType.ListAtlasMyPanel, new ListAtlasMyPanel("Panel_ListAtlasMy", UIPanelType.ListAtlasMyPanel, this));//我的图册界面
        UIPanelDict.Add(UIPanelType.ScreenShotImgPanel, new ScreenShotImgPanel("Panel_ScreenShotImg", UIPanelType.ScreenShotImgPanel, this));//截屏页面
        UIPanelDict.Add(UIPanelType.DownloadingPanel, new DownloadingPanel("Panel_Downloading", UIPanelType.DownloadingPanel, this));//下载页面
        UIPanelDict.Add(UIPanelType.ScanitImagePanel, new ScanitImagePanel("Panel_ScanitImage", UIPanelType.ScanitImagePanel, this));//图片识图
        UIPanelDict.Add(UIPanelType.ShowModelPanel, new ShowModelPanel("Panel_ShowModel", UIPanelType.ShowModelPanel, this));//显示模型3D模型界面
        UIPanelDict.Add(UIPanelType.LoginTips, new LoginTips("Panel_LoginTips", UIPanelType.LoginTips, this));//登录提示界面
        UIPanelDict.Add(UIPanelType.ProviderPanel, new ProviderPanel("Panel_Provider", UIPanelType.ProviderPanel, this));//提供者界面
        //显示面板
        UIPanelDict[UIPanelType.ListAtlasPanel].Show();
        // Sized to the root now and made full screen, while the login panel instead gets a size
        // relation so it follows later root resizes.
        UIPanelDict[UIPanelType.ListAtlasPanel].SetSize(GRoot.inst.width, GRoot.inst.height);
        UIPanelDict[UIPanelType.ListAtlasPanel].MakeFullScreen();
        UIPanelDict[UIPanelType.LoginPanel].AddRelation(GRoot.inst, RelationType.Size);

        //检查更新
        ArApiProvider.Instance.App.checkArAppUpdate().ContinueWith(x => Timers.inst.Add(2f, 1, param1 =>
        {
            //初始化为空
            PlatformUtils.IsNewVersion = PlatformUtils.IsUpdateUrl = PlatformUtils.IsUpdateText = string.Empty;
            // Because the fields were just emptied, a failed check, or one that needs no update,
            // leaves them empty for anything that reads them later.
            if (x.Exception == null)
            {
                DYQDebug.Log("服务器上的版号：" + x.Result.newVersion);
                //如果为true
                if (x.Result.shouldUpdate == true)
                {
                    //获取到对应的值
                    PlatformUtils.IsNewVersion = x.Result.newVersion;
                    PlatformUtils.IsUpdateUrl = x.Result.newUpdateLink;
                    PlatformUtils.IsUpdateText = PlatformUtils.RemoveSpecialCharacter(x.Result.newUpdateText);
                    Panel_UpdateTips panel_UpdateTips = new Panel_UpdateTips();
                    //弹出窗口显示
                    panel_UpdateTips.Show();
                }
            }
            else
            {
                // Failures are only logged; no dialog or retry follows.
                DYQDebug.Log(x.Exception.GetBaseException().Message);
            }
        }), TaskScheduler.FromCurrentSynchronizationContext());
    }
}
