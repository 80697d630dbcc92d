/*
 * Shows the details of one album entry and handles its action buttons: buy, favourite and
 * unfavourite, activate, 3D preview, scan and back. The album id is read from the NumBering text
 * at click time and passed to the Album API calls. Each call is started from a one-shot timer
 * callback. Its continuation runs on the synchronization context captured there. Any failure is
 * routed first through a network check and then through GetFail, which sorts server messages into
 * login prompts or plain logging. ResetData clears the shown content whenever the panel is left.
 */
using System;
using FairyGUI;
using Potato.Ar.Api.Sdk;
using Potato.Ar.Api.Sdk.Models;
using UnityEngine;
using System.Threading.Tasks;

public class ListAtlasDetailsPanel : BasePanel
{
    GList listMap;
    GGroup groupTextDetail;
    /// <summary>
    /// buttonFavorites and buttonYiFavorites act as a pair: each successful favourite or
    /// unfavourite call shows one and hides the other.
    /// </summary>
    GButton buttonFavorites;
    GButton buttonYiFavorites;
    /// <summary>
    /// Its text is used as the album id for GetAsync, FavAsync and FavRemoveAsync, so it has to
    /// hold the current entry's id when these buttons are pressed.
    /// </summary>
    GTextField numBering;
    GGroup groupARCadeDetail;
    GButton buttonShopping;
    GButton buttonLocking;
    GButton buttonShowModel;
    GButton buttonHideARCadeDetail;

    public ListAtlasDetailsPanel(string packageName, UIPanelType uiPanelType, UIManager uiManager) : base(packageName,
        uiPanelType, uiManager)
    {
    }

    protected override void OnInitPanel()
    {
        listMap = contentPane.GetChild("LishMap").asList;
        groupTextDetail = contentPane.GetChild("GroupTextDetail").asGroup;
        buttonFavorites = contentPane.GetChild("ButtonFavorites").asButton;
        buttonYiFavorites = contentPane.GetChild("ButtonYiFavorites").asButton;
        numBering = contentPane.GetChild("NumBering").asTextField;
        groupARCadeDetail = contentPane.GetChild("GroupARCadeDetail").asGroup;
        buttonShopping = contentPane.GetChild("ButtonShopping").asButton;
        buttonLocking = contentPane.GetChild("ButtonLocking").asButton;
        buttonShowModel = contentPane.GetChild("ButtonVR").asButton;
        buttonHideARCadeDetail = contentPane.GetChild("ButtonHideARCadeDetail").asButton;
        buttonShowModel.onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("图详_VR", "预览按钮）");
            ToOtherPanel(UIPanelType.ShowModelPanel);
        });
        // Back hides the panel and then clears its fields, so the next opening does not briefly
        // show the previous entry.
        contentPane.GetChild("ButtonBack").onClick.Add(() =>
        {
            Hide();
            ResetData();
        });
        contentPane.GetChild("ButtonMore").onClick.Add(() => { groupTextDetail.visible = true; });
        contentPane.GetChild("ButtonHideTextDetail").onClick.Add(() => { groupTextDetail.visible = false; });
        // Activation goes to the provider panel when ArService reports a login, and to the login
        // prompt otherwise.
        buttonLocking.onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("图详_激活","激活按钮");
            if (ArService.IsLogin())
            {
                ToDownLoading(UIPanelType.ProviderPanel);
            }
            else
            {
                ToDownLoading(UIPanelType.LoginTips);
            }
        });
        contentPane.GetChild("ButtonShopping").onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("图详_购买","购买（图录）");
            // The request is started inside a one-shot timer callback rather than directly in the
            // click handler. FromCurrentSynchronizationContext is evaluated there, so the result
            // is handled on that context and can call Application.OpenURL.
            Timers.inst.Add(0.001f, 1, (object param) =>
            {
                ArApiProvider.Instance.Album.GetAsync(numBering.text)
                    .ContinueWith(x =>
                    {
                        if (x.Exception == null)
                        {
                            // On success the album's buyLink is opened with the platform's URL
                            // handler.
                            Application.OpenURL(x.Result.buyLink);
                        }
                        else
                        {
                            // When the device reports no network, a NoNetworkPanel is shown on the
                            // next tick and the error message is not parsed. GetFail only sees
                            // errors that happen while a connection exists.
                            if (!PlatformUtils.GetNetworkState())
                            {
                                Timers.inst.Add(0.001f, 1, (object param) =>
                                {
                                    NoNetworkPanel noNetworkPanel = new NoNetworkPanel();
                                    noNetworkPanel.Show();
                                });
                                return;
                            }

                            // GetBaseException unwraps the task's AggregateException, so GetFail
                            // matches against the innermost server or client message.
                            GetFail(x.Exception.GetBaseException().Message);
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
            });
        });
        contentPane.GetChild("ButtonScanit").onClick.Add(() =>
        {
            ArService.CameraDevice().enabled = true;
            uiManager.UIPanelDict[UIPanelType.ListAtlasPanel].Hide();
            uiManager.UIPanelDict[UIPanelType.MyPagePanel].Hide();
            ToOtherPanel(UIPanelType.ScanitPanel);
            ResetData();
        });
        buttonFavorites.onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("图详_收藏","收藏（图录）");
            Timers.inst.Add(0.001f, 1, (object param) =>
            {
                ArApiProvider.Instance.Album.FavAsync(numBering.text).ContinueWith(x =>
                {
                    // The continuation defers again through a one-shot timer before touching the
                    // buttons. The same shape repeats in the unfavourite handler.
                    Timers.inst.Add(0.001f, 1, (object param1) =>
                    {
                        if (x.Exception == null)
                        {
                            buttonYiFavorites.visible = true;
                            buttonFavorites.visible = false;
                        }
                        else
                        {
                            if (!PlatformUtils.GetNetworkState())
                            {
                                Timers.inst.Add(0.001f, 1, (object param) =>
                                {
                                    NoNetworkPanel noNetworkPanel = new NoNetworkPanel();
                                    noNetworkPanel.Show();
                                });
                                return;
                            }

                            GetFail(x.Exception.GetBaseException().Message);
                        }
                    });
                }, TaskScheduler.FromCurrentSynchronizationContext());
            });
        });
        buttonYiFavorites.onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("图详_收藏","取消收藏（图录）");
            Timers.inst.Add(0.001f, 1, (object param) =>
            {
                // This mirrors the favourite handler with FavRemoveAsync. Success puts the buttons
                // back to the not-favourited state.
                ArApiProvider.Instance.Album.FavRemoveAsync(numBering.text).ContinueWith(x =>
                {
                    Timers.inst.Add(0.001f, 1, (object param1) =>
                    {
                        if (x.Exception == null)
                        {
                            buttonYiFavorites.visible = false;
                            buttonFavorites.visible = true;
                        }
                        else
                        {
                            if (!PlatformUtils.GetNetworkState())
                            {
                                Timers.inst.Add(0.001f, 1, (object param) =>
                                {
                                    NoNetworkPanel noNetworkPanel = new NoNetworkPanel();
                                    noNetworkPanel.Show();
                                });
                                return;
                            }

                            GetFail(x.Exception.GetBaseException().Message);
                        }
                    });
                }, TaskScheduler.FromCurrentSynchronizationContext());
            });
        });
        buttonHideARCadeDetail.onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("图详_返回"," 返回（图录）");
            // The whole panel is hidden only when the flag is set and the my-page group of
            // MyPagePanel is currently visible. Otherwise only the arcade detail group closes and
            // this panel stays open.
            if (PlatformUtils.IsTipsMyPagePanel &&
                uiManager.UIPanelDict[UIPanelType.MyPagePanel].contentPane.GetChild("GroupMyPage").visible)
            {
                groupARCadeDetail.visible = false;
                Hide();
            }
            else
            {
                groupARCadeDetail.visible = false;
            }

            // The preview button is hidden in both branches, so it does not stay visible once the
            // arcade detail is dismissed.
            buttonShowModel.visible = false;
        });
        contentPane.GetChild("ButtonScanitARCade").onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("图详_扫描","扫描（图录）");
            // The camera device is enabled before moving to ScanitPanel. The list and my-page
            // panels are hidden so that only the scan view remains.
            ArService.CameraDevice().enabled = true;
            uiManager.UIPanelDict[UIPanelType.ListAtlasPanel].Hide();
            uiManager.UIPanelDict[UIPanelType.MyPagePanel].Hide();
            ToOtherPanel(UIPanelType.ScanitPanel);
            groupARCadeDetail.visible = false;
            ResetData();
        });
    }

    protected override void OnShown()
    {
        base.OnShown();
        PlatformUtils.TDAA_PAGE_TrackPageBegin("图录详情");
    }

    protected override void OnHide()
    {
        base.OnHide();
        PlatformUtils.TDAA_PAGE_TrackPageEnd("图录详情");
    }

    /// <summary>
    /// Clears the text fields, the atlas icon and both lists, hides the purchase, activation and
    /// preview buttons, and empties two shared PlatformUtils strings. Nothing is re-fetched here,
    /// so whatever opens the panel next has to fill these again.
    /// </summary>
    void ResetData()
    {
        contentPane.GetChild("ButtonMore").visible = false;
        GList listMoreText = contentPane.GetChild("ListTextDetail").asList;
        contentPane.GetChild("ButtonAtlas").icon = null;
        contentPane.GetChild("DetailName").text = string.Empty;
        contentPane.GetChild("Details").text = string.Empty;
        contentPane.GetChild("Name").text = string.Empty;
        contentPane.GetChild("HeatSting").text = string.Empty;
        contentPane.GetChild("HeatInt").text = string.Empty;
        contentPane.GetChild("HeatCollect").text = string.Empty;
        // The chained assignment empties both the map list and the text-detail list in one
        // statement.
        listMap.numItems = listMoreText.numItems = 0;
        buttonShopping.visible = buttonLocking.visible = false;
        buttonShowModel.visible = false;
        PlatformUtils.IsAtlasImageName = PlatformUtils.IsAtlasImage = String.Empty;
    }

    /// <summary>
    /// Sorts an error message by substring. A message containing the first marker goes straight to
    /// the login prompt. A message containing any of the second group clears the stored member key
    /// and re-checks the login state. Any other message is only logged.
    /// </summary>
    void GetFail(string errorMsg)
    {
        if (errorMsg.IndexOf("请登录后操作") >= 0)
        {
            ToDownLoading(UIPanelType.LoginTips);
            return;
        }

        // The first check returns early, so a message containing both its marker and one of these
        // markers is handled as the first case only.
        if (errorMsg.IndexOf("被锁定") >= 0 || errorMsg.IndexOf("连接器") >= 0 ||
            errorMsg.IndexOf("登陆") >= 0 || errorMsg.IndexOf("Token无效") >= 0 || errorMsg.IndexOf("令牌") >= 0)
        {
            DYQDebug.Log(errorMsg);
            // The stored member key is deleted before IsLoginFail is called. The login prompt is
            // shown only if that task succeeds and returns true.
            ArApiProvider.deleKeyMember();
            ArService.IsLoginFail().ContinueWith(x =>
            {
                Timers.inst.Add(0.001f, 1, (object param1) =>
                {
                    if (x.Exception == null)
                    {
                        if (x.Result)
                        {
                            ToDownLoading(UIPanelType.LoginTips);
                        }
                    }
                    else
                    {
                        // A failure of the login check itself is only logged through its inner
                        // exception's message.
                        DYQDebug.Log(x.Exception.InnerException.Message);
                    }
                });
            }, TaskScheduler.FromCurrentSynchronizationContext());
            return;
        }

        DYQDebug.Log(errorMsg);
    }
}
