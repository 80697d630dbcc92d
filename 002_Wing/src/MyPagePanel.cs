/*
 * Drives the "my" screen: three swipeable carousels of scan history, purchased albums and favorite
 * albums are filled from the AR API, alongside a settings popup and a jump into the shared
 * album-detail panel for card details and image saving. Every API call follows one path: the task
 * continues on the captured synchronization context, a one-shot FairyGUI timer then runs the UI
 * update, and the update branches on whether the task faulted. Each loader rebuilds parallel
 * per-item lists that the virtual-list renderers read by index. The detail renderers leave the
 * chosen image link and name in fields that the save flow reads later. Login state is followed by
 * repeating timer callbacks that poll static flags in PlatformUtils and remove themselves once the
 * state they wait for appears.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using Potato.Ar.Api.Sdk.Models.Enums;
using Potato.Ar.Api.Sdk.Models;
using Wing.Tools.UWebCache;
using System.Threading.Tasks;

/// <summary>
/// Overrides the BasePanel hooks. OnInitPanel looks up children and wires buttons. OnShown reloads
/// scan history and starts the login polls. OnHide ends page tracking and detaches the album-card
/// click handler. OnUpdate mirrors login state into PlatformUtils.
/// </summary>
public class MyPagePanel : BasePanel
{
    //记录
    GList listMyAtlas;
    /// <summary>
    /// listScanRecord, listFavorite and listMyAtlas are looked up by name inside their loaders, so
    /// each stays null until its tab has loaded at least once; the sign-out cleanup in IsTipsPanels
    /// checks for that before clearing them.
    /// </summary>
    GList listScanRecord;
    GList listFavorite;
    /// <summary>
    /// Single-item list that shows the full intro of the centered carousel item; its renderer reads
    /// detailsText, which DoSpecialEffect rewrites while the carousel scrolls.
    /// </summary>
    GList textDetailList;
    GImage noContent;//没记录内容
    GGroup groupTextDetail;//打开详情文本
    GButton buttonMore;//打开文本
    GButton buttonTextDetail;//详情文本图标
    GButton buttonTurnOnSound;//配置弹窗中静音按钮
    GTextField detailsText;//文本
    GTextField clearBuffer;//清除缓冲
    GTextField phoneNumber;//手机号
    Controller controllerMystatus;//界面管理
    Controller controllerSetup;//配置弹窗管理
    /// <summary>
    /// These per-tab lists are parallel: entry i of each describes the same API result, and the
    /// renderers read them by the virtual list's item index, so a loader always rebuilds every list
    /// of its tab together.
    /// </summary>
    List<string> favoritesImageUrlAll;//收藏图册图片
    List<string> favoritesName;//收藏图册名称
    List<string> favoritesDetails;//收藏图册图片详情
    List<string> myAtlasImageUrlAll;//我的图册获取图片
    List<string> myAtlasName;//我的图册名称
    List<string> myAtlasDetails;//我的图册详情
    List<string> scanRecordImageUrlAll;//扫描记录获取图片
    List<string> scanRecordName;//扫描记录名称
    List<string> scanRecordDetails;//扫描记录详情
    List<string> scanRecordDownLoadLink;//扫描记录识别图片
    List<bool> scanRecordIsDownload;//扫描记录识别图片是否支持下载
    List<bool> scanRecordIsShowModel;//扫描记录是否显示ARCardNum
    /// <summary>
    /// Shared by all three carousels and replaced by whichever loader ran last, so every renderer
    /// reads card numbers from the most recent load.
    /// </summary>
    List<string> numberingAll;//扫描记录、收藏图册ARCardNum
    /// <summary>
    /// The lists from here to isShowModel are filled by InfoListAtlasDetailPanel from one album's
    /// detail entries and are indexed by the card list (listMap) inside the detail panel.
    /// </summary>
    List<string> downLoadLink;//收藏图册识别图片
    List<string> downImageLink;//扫描记录、收藏图册识别图片详情图
    List<string> aRCardName;//扫描记录、收藏图册识别图片名称
    List<string> aRcardDetail;//扫描记录、收藏图册识别图片详情
    List<string> aRcardNum;//扫描记录、收藏图册识别图片号
    List<bool> isLocking;//扫描记录、收藏图册识别图片锁定
    List<bool> isPurchased;//扫描记录、收藏图册识别图片购买
    List<bool> isdownload;//收藏图册识别图片是否支持下载
    /// <summary>
    /// Copied from the clicked card's isDownTips visibility in ClickItemListMap, so it is true for
    /// cards whose download flag was false.
    /// </summary>
    bool isDownload;//是否支持下载
    List<bool> isShowModel;//收藏图册是否显示ARCardNum
    /// <summary>
    /// Cleared and refilled by the card-detail renderers, then read by the Yes handler in
    /// ButtonImageDownPria as the download source and the saved image's name.
    /// </summary>
    string imagBytesDownLink = string.Empty;//获取保存的图片
    string imagScreenName = string.Empty;//保存的图片名称
    bool isSoundOff;//打开关闭音效
    /// <summary>
    /// Each default*Url captures the design-time icon of the first item its renderer sees, exactly
    /// once, and is reused as a placeholder while a thumbnail downloads.
    /// </summary>
    string defaultScanRecordUrl = "";
    string defaultFavoritesUrl = "";
    string defaultDetailUrl = "";
    string defaultMyAtlasUrl = "";


    //图册
    GList listMap;
    GGroup groupARCadeDetail;//识别图详情
    GList aRCadrDetailList;//识别图详情
    GButton clickItem;//获取当前选择的items
    GButton clickItemListFavorite;

    //配置界面
    GButton buttonSignOut;//登出按钮
    /// <summary>
    /// Both popups are created once in OnInitPanel and then only shown and hidden.
    /// </summary>
    ImageDownTips imageDownTips;
    TipsPanel tipsPanel;

    //显示动画组件
    protected Transition transition;

    GButton buttonScanRecord;
    GButton buttonHelp;

    /// <summary>
    /// Taken from uiManager's panel dictionary when a record, favorite or album is opened, and null
    /// before that; ButtonListScanRecord checks it before resetting the VR button.
    /// </summary>
    BasePanel listAtlasDetailsPanel;
    GTextField listAtlasDetailsPanelDetails;//打开图册详情文本
    GTextField listAtlasDetailsPanelDetailName;//打开图册详情文本

    /// <summary>
    /// Device system sent with every ImageSearchAsync call so the lookup matches the current
    /// platform.
    /// </summary>
    private readonly DeviceModelSystem GetPlatform = PlatformUtils.DeviceSystem;
    public MyPagePanel(string packageName, UIPanelType uiPanelType, UIManager uiManager) : base(packageName, uiPanelType, uiManager)
    {

    }
    /// <summary>
    /// Caches controllers and children by name, then attaches every click handler. Each tab button
    /// clears the counter, name and intro labels, switches the MyStatus page and calls that tab's
    /// loader.
    /// </summary>
    override protected void OnInitPanel()
    {
        //初始化参数
        controllerMystatus = contentPane.GetController("MyStatus");
        controllerSetup = contentPane.GetController("Setup");
        noContent = contentPane.GetChild("NoContent").asImage;
        groupTextDetail = contentPane.GetChild("GroupTextDetail").asGroup;
        buttonMore = contentPane.GetChild("ButtonMore").asButton;
        buttonTurnOnSound = contentPane.GetChild("ButtonTurnOnSound").asButton;
        textDetailList = contentPane.GetChild("ListTextDetail").asList;
        detailsText = contentPane.GetChild("Detais").asTextField;
        clearBuffer = contentPane.GetChild("ClearBuffer").asTextField;
        phoneNumber = contentPane.GetChild("PhoneNumber").asTextField;
        buttonSignOut = contentPane.GetChild("ButtonSignOut").asButton;
        buttonHelp = contentPane.GetChild("ButtonHelp").asButton;
        tipsPanel = new TipsPanel();
        imageDownTips = new ImageDownTips();

        //跳转按钮
        contentPane.GetChild("ButtonMyAtlas").onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("我的_激活图册", "我的图册");
            // The chained assignment clears all three labels at once; DoSpecialEffect fills them
            // again when the new list scrolls or its first thumbnail arrives.
            contentPane.GetChild("ListConut").text = contentPane.GetChild("Name").text = detailsText.text = string.Empty;
            controllerMystatus.selectedPage = "图册";
            ButtonMyAtlasList();
            buttonMore.visible = false;
        });
        contentPane.GetChild("ButtonScanRecord").onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("我的_扫描记录", "扫描记录");
            contentPane.GetChild("ListConut").text = contentPane.GetChild("Name").text = detailsText.text = string.Empty;
            controllerMystatus.selectedPage = "记录";
            ButtonListScanRecord();
            buttonMore.visible = false;
        });
        contentPane.GetChild("ButtonMyFavorites").onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("我的_收藏图录", "我的收藏");
            contentPane.GetChild("ListConut").text = contentPane.GetChild("Name").text = detailsText.text = string.Empty;
            controllerMystatus.selectedPage = "收藏";
            ButtonMyFavoritesList();
            buttonMore.visible = false;
        });
        contentPane.GetChild("ButtonSetUp").onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("我的_配置", "配置按钮");
            // The sound button title follows the current FairyGUI volume: exactly 1 offers muting,
            // any other value (for example 0 after a mute) offers turning sound on.
            controllerSetup.selectedPage = "Show";
            if (GRoot.inst.soundVolume == 1)
            {
                buttonTurnOnSound.title = "静音";
            }
            else
            {
                buttonTurnOnSound.title = "开启音效";
            }
            contentPane.GetChild("ButtonVersion").text = "版本" + Application.version;
        });
        contentPane.GetChild("ButtonBack").onClick.Add(() =>
        {
            controllerSetup.selectedPage = "Default";
        });
        contentPane.GetChild("ButtonAvatar").onClick.Add(() =>
        {
            // IsLoginForce runs asynchronously. When it returns false, the login tips panel opens
            // and the repeating IsLoginOK poll starts, so the profile reloads once
            // PlatformUtils.IsLogin turns true.
            ArService.IsLoginForce().ContinueWith(x =>
            {
                // Repeat count 1 makes a one-shot timer; the same pattern throughout the panel
                // moves each async result onto the next timer tick before any UI is touched.
                Timers.inst.Add(0.001f, 1, (param) =>
                {
                    if (x.Exception == null)
                    {
                        if (x.Result)
                        {
                            DYQDebug.Log("已登录");
                        }
                        else
                        {
                            ToDownLoading(UIPanelType.LoginTips);
                            Timers.inst.Add(0.001f, 0, IsLoginOK);
                        }

                    }
                    else
                    {
                        DYQDebug.Log(x.Exception.InnerException.Message);
                    }
                });
            }, TaskScheduler.FromCurrentSynchronizationContext());
        });

        contentPane.GetChild("ButtonPrivacyTips").onClick.Add(() =>
        {
            Application.OpenURL("https://links.example/q1");
        });
        buttonHelp.onClick.Add(() =>
        {
            Application.OpenURL("https://links.example/q0");
        });

        contentPane.GetChild("ButtonClearBuffer").onClick.Add(() =>
        {
            PlatformUtils.TDAA_CUSTOM("我的_配置", "清除缓存");
            // Deletes the local AssetBundle directory and logs what the call returns.
            DYQDebug.Log(PlatformUtils.DeletDirectory(PlatformUtils.GetPath("AssetBundle")));
            // The Downloading flag stays true for 2 seconds while the downloading panel is shown.
            // The cleared-cache tip appears at 2 seconds and hides at 4 seconds, so it shows for
            // about 2 seconds.
            PlatformUtils.Downloading = true;
            ToDownLoading(UIPanelType.DownloadingPanel);
            Timers.inst.Add(2f, 1, (param) =>
            {
                PlatformUtils.Downloading = false;
                contentPane.GetChild("CleraBufferTips").visible = true;

            });
            Timers.inst.Add(4f, 1, (param) =>
            {
                contentPane.GetChild("CleraBufferTips").visible = false;
            });

        });

        buttonTurnOnSound.onClick.Add(() =>
        {
            // Each press flips isSoundOff, which drives both the global volume (0 or 1) and the
            // title; the field starts false.
            isSoundOff = !isSoundOff;
            if (isSoundOff)
            {
                PlatformUtils.TDAA_CUSTOM("我的_配置", "关闭音效");
                buttonTurnOnSound.title = "开启音效";
                GRoot.inst.soundVolume = 0;
            }
            else
            {
                PlatformUtils.TDAA_CUSTOM("我的_配置", "开启音效");
                buttonTurnOnSound.title = "静音";
                GRoot.inst.soundVolume = 1;
            }
        });

        buttonSignOut.onClick.Add(() =>
        {
            // Sign-out only proceeds when logged in. The tips panel asks for confirmation, and
            // IsTipsPanels is then polled every tick until PlatformUtils.IsTipsPanel becomes true.
            if (ArService.IsLogin())
            {
                PlatformUtils.TDAA_CUSTOM("我的_配置", "注销登录");
                tipsPanel.Show();
                Timers.inst.Add(0.001f, 0, IsTipsPanels);
            }
        });
        contentPane.GetChild("ButtonCatalogue").onClick.Add(() =>
        {
            ToOtherPanel(UIPanelType.ListAtlasPanel);
            // After switching, the atlas panel's list animation child is made visible through
            // uiManager's panel dictionary, so that panel must already be registered there.
            uiManager.UIPanelDict[UIPanelType.ListAtlasPanel].contentPane.GetChild("ListAnimation").visible=true;         
        });
        contentPane.GetChild("ButtonScanIt").onClick.Add(() =>
        {
            // The AR camera device is enabled before switching to the scan panel.
            ArService.CameraDevice().enabled = true;
            ToOtherPanel(UIPanelType.ScanitPanel);
        });

        buttonMore.onClick.Add(() =>
        {
            groupTextDetail.visible = true;
        });

        contentPane.GetChild("ButtonHideTextDetail").onClick.Add(() =>
        {
            groupTextDetail.visible = false;
        });

        // Holding the settings button until the trigger time of 10 passes runs OnGestureAction,
        // which toggles the on-screen logger.
        LongPressGesture longPress1 = new LongPressGesture(contentPane.GetChild("ButtonSetUp").asButton);
        longPress1.trigger = 10;
        longPress1.onAction.Add(OnGestureAction);
    }
    /// <summary>
    /// Flips the screen logger and sets DYQDebug.EnableLog to match, so debug output is enabled
    /// exactly while the on-screen log is shown.
    /// </summary>
    void OnGestureAction(EventContext context)
    {
        AClockworkBerry.ScreenLogger logger = AClockworkBerry.ScreenLogger.Instance;
        logger.ShowLog = !logger.ShowLog;
        if (logger.ShowLog)
        {
            DYQDebug.EnableLog = true;
        }
        else
        {
            DYQDebug.EnableLog = false;
        }
    }
    #region 界面显示更新
    /// <summary>
    /// When the provider-success flag is set, schedules the repeating IsProviderSuccess callback,
    /// which removes itself and clears the flag on its first run. Also copies ArService.IsLogin
    /// into PlatformUtils.IsLogin and the sign-out button's visibility; the IsLogin and IsLoginOK
    /// polls read that flag.
    /// </summary>
    override protected void OnUpdate()
    {
        base.OnUpdate();
        if (PlatformUtils.IsProviderSuccess)
        {
            Timers.inst.Add(0.001f, 0, IsProviderSuccess);
            DYQDebug.Log("激活刷新");
        }
        if (!ArService.IsLogin())
        {
            PlatformUtils.IsLogin = buttonSignOut.visible = false;
        }
        else
        {
            PlatformUtils.IsLogin = buttonSignOut.visible = true;
        }
    }
    /// <summary>
    /// On every show: starts page tracking, resets the labels, opens and loads the scan-record tab,
    /// and starts both login polls. Whichever poll matches the current state stops on its first
    /// tick; the other keeps polling until the state changes.
    /// </summary>
    protected override void OnShown()
    {
        base.OnShown();
        //开始统计
        PlatformUtils.TDAA_PAGE_TrackPageBegin("我的");
        contentPane.GetChild("ListConut").text = contentPane.GetChild("Name").text = detailsText.text = string.Empty;
        controllerMystatus.selectedPage = "记录";
        ButtonListScanRecord();
        buttonMore.visible = false;

        //检查是否登入
        Timers.inst.Add(0.001f, 0, IsLogin);
        Timers.inst.Add(0.001f, 0, IsLoginOK);

        //获取评审版本
        ArApiProvider.Instance.App.reviewVersion().ContinueWith(x =>
        {
            Timers.inst.Add(0.5f, 1, (param1) =>
            {

                if (x.Exception == null)
                {
                    buttonHelp.visible = !x.Result;
                }
                else
                {
                    DYQDebug.Log(x.Exception.GetBaseException().Message);
                }
            });


        }, TaskScheduler.FromCurrentSynchronizationContext());


    }
    /// <summary>
    /// Ends tracking and clears IsTipsMyPagePanel. It also detaches ClickItemListMap, which
    /// InfoListAtlasDetailPanel attaches to the detail panel's card list each time an album is
    /// opened.
    /// </summary>
    override protected void OnHide()
    {
        base.OnHide();
        //间隔统计
        PlatformUtils.TDAA_PAGE_TrackPageEnd("我的");
        PlatformUtils.IsTipsMyPagePanel = false;
        //再打开识别图再一次更新图册的加载和播放问题
        if (listMap != null)
        {
            listMap.onClickItem.Remove(ClickItemListMap);
        }
    }
    #endregion 
    #region 扫描记录

    /// <summary>
    /// Loads page 1 with up to 1000 scan-history entries and rebuilds the scan carousel. If the
    /// detail panel was opened before, its VR button is hidden and IsArImageNum is cleared before
    /// the request.
    /// </summary>
    void ButtonListScanRecord()
    {
        if (listAtlasDetailsPanel != null)
        {
            listAtlasDetailsPanel.contentPane.GetChild("ButtonVR").visible = false;
            PlatformUtils.IsArImageNum = string.Empty;
        }
       
        ArApiProvider.Instance.ArCard.ScanHistoryAsync(1,1000).ContinueWith(x =>
        {
            Timers.inst.Add(0.001f, 1, (param) =>
            {
                if (x.Exception == null)
                {
                    noContent.visible = false;
                    listScanRecord = contentPane.GetChild("ListScanRecord").asList;
                    // numItems is reset to 0 before the count check, so an empty result leaves no
                    // items from a previous load.
                    listScanRecord.numItems = 0;
                    if (x.Result.Count == 0)
                    {
                        noContent.visible = true;
                    }
                    else
                    {
                        noContent.visible = false;
                        // SetVirtualAndLoop makes the list virtual and circular, so only the
                        // visible children exist and are recycled through
                        // RenderScanRecordListItem.
                        listScanRecord.SetVirtualAndLoop();
                        scanRecordImageUrlAll = new List<string>();
                        scanRecordName = new List<string>();
                        scanRecordDetails = new List<string>();
                        numberingAll = new List<string>();
                        scanRecordDownLoadLink = new List<string>();
                        scanRecordIsDownload = new List<bool>();
                        scanRecordIsShowModel = new List<bool>();

                        DYQDebug.Log("扫描记录数量：" + x.Result.Count);
                        for (int i = 0; i < x.Result.Count; i++)
                        {
                            scanRecordImageUrlAll.Add(x.Result[i].cover);
                            // The download link gets the Thumb suffix here, while covers get
                            // ThumbWYE at render time.
                            scanRecordDownLoadLink.Add(x.Result[i].downloadLink+PlatformUtils.Thumb);
                            scanRecordName.Add(x.Result[i].name);
                            scanRecordDetails.Add(x.Result[i].intro);
                            numberingAll.Add(x.Result[i].num);
                            scanRecordIsDownload.Add(x.Result[i].download);
                            scanRecordIsShowModel.Add(x.Result[i].isVr);
                        }

                        listScanRecord.itemRenderer = RenderScanRecordListItem;
                        listScanRecord.numItems = x.Result.Count;
                        // Every scroll rescales the visible items and updates the centered item's
                        // labels through DoSpecialEffect.
                        listScanRecord.scrollPane.onScroll.Add(() =>
                        {
                            DoSpecialEffect(listScanRecord);
                        });
                        listScanRecord.ScrollToView(listScanRecord.numItems);


                        // The text-detail list always holds one item whose height is fitted to the
                        // text; posY 0 returns it to the top.
                        textDetailList.itemRenderer = RenderListItemTextDetail;
                        textDetailList.numItems = 1;
                        textDetailList.scrollPane.posY = 0;
                    }
                }
                else
                {
                    // On failure with no network, a no-network panel is shown and GetFail is
                    // skipped; otherwise the root exception message goes to GetFail for keyword
                    // handling.
                    if (!PlatformUtils.GetNetworkState())
                    {
                        Timers.inst.Add(0.001f, 1, (param) =>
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

    }

    /// <summary>
    /// Renders one recycled scan-record item. It releases the request left on the item by its
    /// previous index (UnRef if the texture arrived, Cancel if still pending), shows the
    /// placeholder, and starts a new Texture2DRequest tagged with the item.
    /// </summary>
    private void RenderScanRecordListItem(int index, GObject obj)
    {
        GButton item = obj.asButton;
        if (defaultScanRecordUrl == "")
        {
            defaultScanRecordUrl = item.icon;
        }
        string scanRecordImageUrl = scanRecordImageUrlAll[(index)] + PlatformUtils.ThumbWYE;
        item.visible = scanRecordImageUrl != null;
        if (scanRecordImageUrl != null)
        {
            if (item.data is Request)
            {
                Request req = item.data as Request;
                if (req.Data != null)
                {
                    req.Data.UnRef();
                }
                else
                {
                    req.Cancel();
                }
            }
            item.icon = defaultScanRecordUrl;
            item.GetChild("icon").data = scanRecordImageUrl;
            // onClick.Set replaces any earlier handler, so a recycled item opens the record for
            // its current index. The clicked button is kept in buttonScanRecord, and its num label
            // later feeds the image search.
            item.onClick.Set((EventContext PrButtonAtlas) =>
            {
                buttonScanRecord = PrButtonAtlas.sender as GButton;
                DYQDebug.Log("扫描记录识别图的Num:" + buttonScanRecord.GetChild("num").text);
                // The num label is visible only for records whose isVr flag is true;
                // RenderMyListARCardDetail uses that visibility to decide whether to show the VR
                // button.
                if (scanRecordIsShowModel[index])
                {
                    buttonScanRecord.GetChild("num").visible = true;
                }
                else
                {
                    buttonScanRecord.GetChild("num").visible = false;
                }
                PlatformUtils.IsTipsMyPagePanel = true;
                ToBackPanel(UIPanelType.ListAtlasDetailsPanel);
                listAtlasDetailsPanel = uiManager.UIPanelDict[UIPanelType.ListAtlasDetailsPanel];
                groupARCadeDetail = listAtlasDetailsPanel.contentPane.GetChild("GroupARCadeDetail").asGroup;
                aRCadrDetailList = listAtlasDetailsPanel.contentPane.GetChild("ARCadrDetail").asList;
                groupARCadeDetail.visible = true;
                aRCadrDetailList.itemRenderer = RenderMyListARCardDetail;
                // Setting one item renders the detail through RenderMyListARCardDetail;
                // ScrollToView(0) shows it from the top.
                aRCadrDetailList.numItems = 1;
                aRCadrDetailList.ScrollToView(0);
            });
            Texture2DRequest req2 = new Texture2DRequest(scanRecordImageUrl, item);
            // item.data holds the newest request; both the completion check below and the next
            // render of this item rely on it.
            item.data = req2;
            req2.SetCallback((Request req, bool success, long code, string error) =>
            {
                GButton item2 = (GButton)req.Tag;

                if (success)
                {
                    // A response is used only if the item still holds this request, so a late
                    // reply for a recycled item is dropped. Ref keeps the texture alive until the
                    // next render of this item calls UnRef.
                    if (item2.data is Request && req == (Request)item2.data)
                    {
                        req.Data.Ref();
                        NTexture nt = new NTexture((Texture2D)(req.Data.Data));
                        item2.GetChild("icon").asLoader.texture = nt;
                        item2.GetChild("name").text = scanRecordName[(index)];
                        item2.GetChild("title").text = scanRecordDetails[(index)];
                        item2.GetChild("num").text = numberingAll[(index)];
                        // Refreshing after the texts are filled lets the centered item's labels
                        // appear without a scroll.
                        DoSpecialEffect(listScanRecord);
                    }
                }
                else
                {
                    // Cancellations caused by recycling are expected and are not logged.
                    if (error != Request.ERR_CANCELED)
                        DYQDebug.LogError("error:" + error);
                }
            }).Load();

        }
        else
        {
            DYQDebug.LogError("index error:" + index);
        }
    }

    /// <summary>
    /// Fills the single detail item for one scan record, after clearing every field. The record is
    /// the one after the first visible child, wrapping to 0 when the first visible child is the
    /// last item: with 5 records, a first visible child of 2 gives record 3 and 4 gives record 0.
    /// </summary>
    private void RenderMyListARCardDetail(int index, GObject obj)
    {
        GButton item = (GButton)obj;
        DYQDebug.Log("打开卡片详情");
        // The VR and save buttons start hidden; only the results below can reveal them.
        listAtlasDetailsPanel.contentPane.GetChild("ButtonVR").visible = listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").visible = false;
        item.icon = string.Empty;
        item.title = string.Empty;
        item.GetChild("details").text = string.Empty;
        item.GetChild("arCardIcon").icon = string.Empty;
        imagBytesDownLink = string.Empty;
        imagScreenName = string.Empty;
        if (listScanRecord.GetFirstChildInView() == listScanRecord.numItems - 1)//获取当前首个子元素索引
        {
            ArApiProvider.Instance.App.ResourceByLinkAsync(scanRecordImageUrlAll[0]).ContinueWith(rlt =>
            {
              
                Timers.inst.Add(0.001f, 1, (param) =>
                {
                    if (rlt.Exception == null)
                    {
                        float iconWidth = item.GetChild("icon").width;
                        float imageWidth = rlt.Result.width;
                        float imageHeight = rlt.Result.height;
                        // Icon height keeps the image's aspect ratio: an icon 600 wide and a
                        // 1200x800 image give 600 / 1200 * 800 = 400.
                        item.GetChild("icon").height = iconWidth / imageWidth * imageHeight;
                        item.GetChild("icon").SetPosition(0, 0, 0);
                        item.title = scanRecordName[0];
                        item.GetChild("details").text = scanRecordDetails[0];
                        item.icon = scanRecordImageUrlAll[0] + PlatformUtils.ThumbWYE;
                        item.GetChild("arCardIcon").icon = scanRecordDownLoadLink[0];
                        imagBytesDownLink = scanRecordDownLoadLink[0];
                        imagScreenName = scanRecordName[0];
                        // A downloadable record shows the save button wired to ButtonImageDownPria
                        // and the tips group. Its height is the sum of the icon, text, tip and
                        // card-icon heights plus 190; otherwise only icon, title and details plus
                        // 200.
                        if (scanRecordIsDownload[0])
                        {
                            listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").visible = true;
                            listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").onClick.Add(ButtonImageDownPria);

                            item.GetChild("GroupTips").visible = true;
                            obj.height = item.GetChild("icon").height +
                            item.GetChild("title").height +
                            item.GetChild("details").height +
                            item.GetChild("tips1").height +
                            item.GetChild("tips2").height +
                            item.GetChild("arCardIcon").height +
                            item.GetChild("tips3").height + 190;
                            DYQDebug.Log("免费识别图相关提示打开1");
                        }
                        else
                        {
                            DYQDebug.Log("隐藏免费识别图相关提示");
                            item.GetChild("GroupTips").visible = false;
                            obj.height = item.GetChild("icon").height +
                             item.GetChild("title").height +
                             item.GetChild("details").height + 200;
                        }


                        // Looks up the clicked item's number. The VR button appears only for a
                        // VIDEO resource while the num label is visible. It takes the save
                        // button's x when save is hidden, or 100 left of it otherwise, and
                        // PlatformUtils.IsArImageNum receives the number; otherwise both are
                        // reset.
                        ArApiProvider.Instance.Ar.ImageSearchAsync(buttonScanRecord.GetChild("num").text, GetPlatform).ContinueWith(x =>
                        {
                            Timers.inst.Add(0.001f, 1, (param) =>
                            {
                                if (x.Exception == null)
                                {
                                    if (x.Result.resource.cate == ResourceCate.VIDEO.ToString())
                                    {
                                        GButton buttonVR = listAtlasDetailsPanel.contentPane.GetChild("ButtonVR").asButton;
                                        if (buttonScanRecord.GetChild("num").visible)
                                        {
                                            buttonVR.visible = true;
                                            if (!listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").visible)
                                            {
                                                buttonVR.x = listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").x;
                                            }
                                            else
                                            {
                                                buttonVR.x = listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").x - 100;
                                            }
                                            PlatformUtils.IsArImageNum = buttonScanRecord.GetChild("num").text;
                                        }
                                        else
                                        {
                                            buttonVR.visible = false;
                                            PlatformUtils.IsArImageNum = string.Empty;
                                        }
                                    }
                                }
                                else
                                {
                                    DYQDebug.Log(x.Exception.InnerException.Message);
                                }
                            });

                        }, TaskScheduler.FromCurrentSynchronizationContext());
                    }
                });
            }, TaskScheduler.FromCurrentSynchronizationContext());


        }
        else
        {
            // Same flow for the non-wrapping case. The index is read again from
            // GetFirstChildInView inside the callback, so it reflects the list position when the
            // response arrives.
            ArApiProvider.Instance.App.ResourceByLinkAsync(scanRecordImageUrlAll[listScanRecord.GetFirstChildInView() + 1]).ContinueWith(rlt =>
            {
                Timers.inst.Add(0.001f, 1, (param) =>
                {
                    if (rlt.Exception == null)
                    {
                        float iconWidth = item.GetChild("icon").width;
                        float imageWidth = rlt.Result.width;
                        float imageHeight = rlt.Result.height;
                        item.GetChild("icon").height = iconWidth / imageWidth * imageHeight;
                        item.GetChild("icon").SetPosition(0, 0, 0);
                        item.title = scanRecordName[(listScanRecord.GetFirstChildInView() + 1)];
                        item.GetChild("details").text = scanRecordDetails[(listScanRecord.GetFirstChildInView() + 1)];
                        item.icon = item.icon = scanRecordImageUrlAll[(listScanRecord.GetFirstChildInView() + 1)] + PlatformUtils.ThumbWYE;
                        item.GetChild("arCardIcon").icon = scanRecordDownLoadLink[(listScanRecord.GetFirstChildInView() + 1)];
                        imagBytesDownLink = scanRecordDownLoadLink[(listScanRecord.GetFirstChildInView() + 1)];
                        imagScreenName = scanRecordName[(listScanRecord.GetFirstChildInView() + 1)];
                        if (scanRecordIsDownload[(listScanRecord.GetFirstChildInView() + 1)])
                        {
                            listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").visible = true;
                            listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").onClick.Add(ButtonImageDownPria);

                            item.GetChild("GroupTips").visible = true;

                            obj.height = item.GetChild("icon").height +
                            item.GetChild("title").height +
                            item.GetChild("details").height +
                            item.GetChild("tips1").height +
                            item.GetChild("tips2").height +
                            item.GetChild("arCardIcon").height +
                            item.GetChild("tips3").height + 190;
                            DYQDebug.Log("免费识别图相关提示打开2");
                        }
                        else
                        {
                            DYQDebug.Log("隐藏免费识别图相关提示");
                            item.GetChild("GroupTips").visible = false;
                            obj.height = item.GetChild("icon").height +
                            item.GetChild("title").height +
                            item.GetChild("details").height + 200;
                        }


                        ArApiProvider.Instance.Ar.ImageSearchAsync(buttonScanRecord.GetChild("num").text, GetPlatform).ContinueWith(x =>
                        {
                            Timers.inst.Add(0.001f, 1, (param) =>
                            {
                                if (x.Exception == null)
                                {
                                    if (x.Result.resource.cate == ResourceCate.VIDEO.ToString())
                                    {
                                        GButton buttonVR = listAtlasDetailsPanel.contentPane.GetChild("ButtonVR").asButton;
                                        if (buttonScanRecord.GetChild("num").visible)
                                        {
                                            buttonVR.visible = true;
                                            if (!listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").visible)
                                            {
                                                buttonVR.x = listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").x;
                                            }
                                            else
                                            {
                                                buttonVR.x = listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").x - 100;
                                            }
                                            PlatformUtils.IsArImageNum = buttonScanRecord.GetChild("num").text;
                                        }
                                        else
                                        {
                                            buttonVR.visible = false;
                                            PlatformUtils.IsArImageNum = string.Empty;
                                        }
                                    }
                                }
                                else
                                {
                                    DYQDebug.Log(x.Exception.InnerException.Message);
                                }
                            });

                        }, TaskScheduler.FromCurrentSynchronizationContext());

                    }
                });
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

    }
    /// <summary>
    /// Opens the save dialog. Yes fetches the bytes of imagBytesDownLink synchronously and decodes
    /// them with LoadImage, which resizes the 0x0 texture to the image. On success it passes the
    /// texture to the stage camera's ScreenShotImgGloader to save under imagScreenName in the named
    /// album. Close unsubscribes ImageSaved.
    /// </summary>
    void ButtonImageDownPria(EventContext eventContext)
    {
        imageDownTips.Show();
        imageDownTips.contentPane.GetChild("ButtonYes").onClick.Add(() =>
        {
            DYQDebug.Log("保存识别图1");
            HttpTexture.HttpTexture httpTexture = new HttpTexture.HttpTexture();
            byte[] bytes = httpTexture.GetBytes(imagBytesDownLink);
            Texture2D texture2D = new Texture2D(0, 0);
            bool loaded = texture2D.LoadImage(bytes);
            texture2D.Apply();
            if (loaded)
            {
                // ImageSaved is subscribed before the save call so it receives that save's
                // completion; ImageSaved then unsubscribes itself.
                ScreenshotManager.ImageFinishedSaving += ImageSaved;
                GameObject.Find("Stage Camera").GetComponent<ScreenShotImgGloader>().ImageDownTip(texture2D, imagScreenName, "示例图库");
                imageDownTips.Hide();
            }
            else
            {
                imageDownTips.Hide();
            }
        });
        imageDownTips.contentPane.GetChild("ButtonClose").onClick.Add(() =>
        {
            ScreenshotManager.ImageFinishedSaving -= ImageSaved;
            imageDownTips.Hide();
        });
    }
    #endregion

    #region  收藏图册
    /// <summary>
    /// 我的收藏List
    /// </summary>
    public void ButtonMyFavoritesList()
    {
        // Loads page 1 with up to 1000 favorite albums, following the scan-record flow, and
        // attaches ClickItemListFavorite so a tap opens the album detail.
        ArApiProvider.Instance.Account.MyFavAlbumsAsync(1, 1000).ContinueWith(x =>
        {
            Timers.inst.Add(0.001f, 1, (param) =>
            {
                if (x.Exception == null)
                {
                    listFavorite = contentPane.GetChild("ListFavorite").asList;
                    listFavorite.numItems = 0;
                    noContent.visible = false;
                    if (x.Result.Count == 0)
                    {
                        listFavorite.numItems = 0;
                        noContent.visible = true;
                        DYQDebug.Log("无收藏内容");
                    }
                    else
                    {
                        noContent.visible = false;
                        listFavorite.SetVirtualAndLoop();
                        favoritesImageUrlAll = new List<string>();
                        favoritesName = new List<string>();
                        favoritesDetails = new List<string>();
                        // Overwrites the shared card-number list with the favorites' numbers.
                        numberingAll = new List<string>();

                        for (int i = 0; i < x.Result.Count; i++)
                        {
                            favoritesImageUrlAll.Add(x.Result[i].cover);
                            favoritesName.Add(x.Result[i].name);
                            favoritesDetails.Add(x.Result[i].intro);
                            numberingAll.Add(x.Result[i].num);
                        }

                        listFavorite.itemRenderer = RenderFavoriteListItem;
                        listFavorite.onClickItem.Add(ClickItemListFavorite);
                        listFavorite.numItems = x.Result.Count;
                        listFavorite.scrollPane.onScroll.Add(() =>
                        {
                            DoSpecialEffect(listFavorite);
                        });
                        listFavorite.ScrollToView(listFavorite.numItems);
                        DYQDebug.Log("显示第几个：" + listFavorite.numItems);


                        textDetailList.itemRenderer = RenderListItemTextDetail;
                        textDetailList.numItems = 1;
                        textDetailList.scrollPane.posY = 0;
                    }
                }
                else
                {
                    if (!PlatformUtils.GetNetworkState())
                    {
                        Timers.inst.Add(0.001f, 1, (param) =>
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
    }
    /// <summary>
    /// Same request recycling as the scan renderer but without a per-item click handler; taps
    /// arrive through the list's onClickItem.
    /// </summary>
    private void RenderFavoriteListItem(int index, GObject obj)
    {
        GButton item = obj.asButton;
        if (defaultFavoritesUrl == "")
        {
            defaultFavoritesUrl = item.icon;
        }
        string favoritesImageUrl = favoritesImageUrlAll[(index)] + PlatformUtils.ThumbWYE;
        item.visible = favoritesImageUrl != null;
        if (favoritesImageUrl != null)
        {
            if (item.data is Request)
            {
                Request req = item.data as Request;
                if (req.Data != null)
                {
                    req.Data.UnRef();
                }
                else
                {
                    req.Cancel();
                }
            }
            item.icon = defaultFavoritesUrl;
            item.GetChild("icon").data = favoritesImageUrl;
            Texture2DRequest req2 = new Texture2DRequest(favoritesImageUrl, item);
            item.data = req2;
            req2.SetCallback((Request req, bool success, long code, string error) =>
            {
                GButton item2 = (GButton)req.Tag;
                if (success)
                {
                    if (item2.data is Request && req == (Request)item2.data)
                    {
                            req.Data.Ref();
                            NTexture nt = new NTexture((Texture2D)(req.Data.Data));
                            item2.GetChild("icon").asLoader.texture = nt;
                            item2.GetChild("name").text = favoritesName[(index)];
                            item2.GetChild("title").text = favoritesDetails[(index)];
                            item2.GetChild("num").text = numberingAll[(index)];
                            DoSpecialEffect(listFavorite);

                    }
                }
                else
                {
                    if (error != Request.ERR_CANCELED)
                        DYQDebug.LogError("error:" + error);
                }
            }).Load();
        }
        else
        {
            DYQDebug.LogError("index error:" + index);
        }
    }
    /// <summary>
    /// Keeps the tapped favorite so IsProviderSuccess can reopen the same album later.
    /// </summary>
    private void ClickItemListFavorite(EventContext context)
    {
        clickItemListFavorite = (GButton)context.data;
        InfoListAtlasDetailPanel(clickItemListFavorite);
    }
    #endregion

    #region 图册详情
    /// <summary>
    /// Fits the single text item. Height is zeroed, the title set, then the height becomes the
    /// title's height when that is positive; 730 is used only when it is 0 or less. Text comes from
    /// detailsText for this panel's textDetailList and from the detail panel's Details field for
    /// any other list.
    /// </summary>
    private void RenderListItemTextDetail(int index, GObject obj)
    {
        buttonTextDetail = (GButton)obj;
        obj.height = 0;
        // InfoListAtlasDetailPanel passes its own local list, not the field, so that list gets the
        // album's intro.
        buttonTextDetail.title = obj.parent == textDetailList ? detailsText.text : listAtlasDetailsPanelDetails.text;
        float textHeight = buttonTextDetail.GetChild("title").height;
        float maxHeight = 730;
        if (obj.height < textHeight)
        {
            obj.height = textHeight;
        }
        else
        {
            obj.height = maxHeight;
        }

    }
    /// <summary>
    /// Opens the album detail panel for the item's number, also stored in
    /// PlatformUtils.IsGetAsyncNum. FavStatusAsync shows either the favorite or the
    /// already-favorited button. GetAsync fills the card lists, buttons, intro and counters.
    /// </summary>
    private void InfoListAtlasDetailPanel(GButton item)
    {
        PlatformUtils.IsTipsMyPagePanel = true;
        ToBackPanel(UIPanelType.ListAtlasDetailsPanel);
        listAtlasDetailsPanel = uiManager.UIPanelDict[UIPanelType.ListAtlasDetailsPanel];

        GButton buttonFavorites = listAtlasDetailsPanel.contentPane.GetChild("ButtonFavorites").asButton;
        GButton buttonYiFavorites = listAtlasDetailsPanel.contentPane.GetChild("ButtonYiFavorites").asButton;
        groupARCadeDetail = listAtlasDetailsPanel.contentPane.GetChild("GroupARCadeDetail").asGroup;
        aRCadrDetailList = listAtlasDetailsPanel.contentPane.GetChild("ARCadrDetail").asList;
        listAtlasDetailsPanel.contentPane.GetChild("NumBering").text = item.GetChild("num").text;

        ArApiProvider.Instance.Album.FavStatusAsync(item.GetChild("num").text).ContinueWith(x =>
        {
            Timers.inst.Add(0.001f, 1, (param) =>
            {
                if (x.Exception == null)
                {
                    if (x.Result)
                    {
                        buttonFavorites.visible = false;
                        buttonYiFavorites.visible = true;
                    }
                    else
                    {
                        buttonFavorites.visible = true;
                        buttonYiFavorites.visible = false;
                    }
                }
                else
                {
                    DYQDebug.Log(x.Exception.InnerException.Message);
                    // Only the server's refusal signs out; a failed connection keeps the member.
                    if (x.Exception.GetBaseException() is Potato.Ar.Api.Sdk.Common.PotatoException)
                    {
                        ArApiProvider.deleKeyMember();
                        ToOtherPanel(UIPanelType.LoginPanel);
                    }
                }
            });
        }, TaskScheduler.FromCurrentSynchronizationContext());

        listMap = listAtlasDetailsPanel.contentPane.GetChild("LishMap").asList;
        // This local list shadows the field of the same name and belongs to the detail panel.
        GList textDetailList = listAtlasDetailsPanel.contentPane.GetChild("ListTextDetail").asList;
        listAtlasDetailsPanelDetails = listAtlasDetailsPanel.contentPane.GetChild("Details").asTextField;
        listAtlasDetailsPanelDetailName = listAtlasDetailsPanel.contentPane.GetChild("DetailName").asTextField;
        GButton listAtlasDetailsPanelButtonMore = listAtlasDetailsPanel.contentPane.GetChild("ButtonMore").asButton;
        GButton buttonShopping = listAtlasDetailsPanel.contentPane.GetChild("ButtonShopping").asButton;
        GButton buttonLocking = listAtlasDetailsPanel.contentPane.GetChild("ButtonLocking").asButton;
        buttonLocking.visible = false;
        PlatformUtils.IsGetAsyncNum = item.GetChild("num").text;
        ArApiProvider.Instance.Album.GetAsync(item.GetChild("num").text).ContinueWith(x =>
        {
            Timers.inst.Add(0.001f, 1, (param) =>
            {
                if (x.Exception == null)
                {
                    listMap.numItems = 0;
                    listAtlasDetailsPanel.contentPane.GetChild("ButtonAtlas").icon = x.Result.cover + PlatformUtils.Thumb;
                    PlatformUtils.IsAtlasImage = x.Result.cover;
                    downLoadLink = new List<string>();
                    downImageLink = new List<string>();
                    aRCardName = new List<string>();
                    aRcardDetail = new List<string>();
                    aRcardNum = new List<string>();
                    isLocking = new List<bool>();
                    isPurchased = new List<bool>();
                    isdownload = new List<bool>();
                    isShowModel = new List<bool>();
                    // buttonLocking is rewritten for every detail entry, so the last entry decides
                    // it: shown only when the album is unpurchased and that card is not free. With
                    // 3 cards where only the last is free, it ends hidden.
                    for (int i = 0; i < x.Result.detail.Count; i++)
                    {
                        if (x.Result.purchased || x.Result.detail[i].free)
                        {
                            buttonLocking.visible = false;
                        }
                        else
                        {
                            buttonLocking.visible = true;
                        }
                        downLoadLink.Add(x.Result.detail[i].cover);
                        downImageLink.Add(x.Result.detail[i].downloadLink);
                        aRCardName.Add(x.Result.detail[i].name);
                        aRcardDetail.Add(x.Result.detail[i].intro);
                        aRcardNum.Add(x.Result.detail[i].num);
                        isLocking.Add(x.Result.detail[i].free);
                        isPurchased.Add(x.Result.detail[i].purchased);
                        isdownload.Add(x.Result.detail[i].download);
                        isShowModel.Add(x.Result.detail[i].isVr);
                    }

                    //可购买并且未购买
                    if (x.Result.purchased || x.Result.buyLink == string.Empty || x.Result.buyLink == "" || x.Result.buyLink == null)
                    {
                        buttonShopping.visible = false;
                        if (buttonShopping.visible == false && buttonLocking.visible == true)
                        {
                            buttonLocking.x = buttonShopping.x;
                        }
                    }
                    else
                    {
                        buttonShopping.visible = true;
                        if (buttonLocking.visible == true)
                        {
                            buttonLocking.x = buttonShopping.x - 90;
                        }
                    }

                    //加载ItemList
                    listMap.itemRenderer = RenderDetailListItem;
                    listMap.onClickItem.Add(ClickItemListMap);
                    listMap.numItems = x.Result.arCount;
                    //加载详情
                    listAtlasDetailsPanel.contentPane.GetChild("Name").text = listAtlasDetailsPanel.contentPane.GetChild("DetailName").text = PlatformUtils.IsAtlasImageName = x.Result.name;
                    listAtlasDetailsPanelDetails.text = x.Result.intro;
                    // Intros longer than 48 characters show the more button.
                    if (listAtlasDetailsPanelDetails.text.Length > 48)
                    {
                        listAtlasDetailsPanelButtonMore.visible = true;
                    }
                    else
                    {
                        listAtlasDetailsPanelButtonMore.visible = false;
                    }
                    //热度
                    listAtlasDetailsPanel.contentPane.GetChild("HeatSting").text = x.Result.viewCount.ToString() + "人观看";
                    listAtlasDetailsPanel.contentPane.GetChild("HeatInt").text = x.Result.detail.Count.ToString();
                    listAtlasDetailsPanel.contentPane.GetChild("HeatCollect").text = x.Result.favCount.ToString();
                    //文本详情
                    if (listAtlasDetailsPanelDetails.text != null)
                    {
                        textDetailList.itemRenderer = RenderListItemTextDetail;
                        textDetailList.numItems = 1;
                        textDetailList.scrollPane.posY = 0;
                    }
                }
                else
                {
                    if (!PlatformUtils.GetNetworkState())
                    {
                        Timers.inst.Add(0.001f, 1, (param) =>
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
    }
    /// <summary>
    /// Same request recycling as the carousels, for album cards. It also sets markers: isDownTips
    /// when download is false, locking when a card is neither free nor purchased, and ARImageNum,
    /// showing the card number, when isVr is true.
    /// </summary>
    private void RenderDetailListItem(int index, GObject obj)
    {
        GButton item = obj.asButton;
        if (defaultDetailUrl == "")
        {
            defaultDetailUrl = item.icon;
        }
        string ARCardImageurl= downLoadLink[(index)] + PlatformUtils.Thumb;
        item.visible = ARCardImageurl != null;
        if (ARCardImageurl != null)
        {
            if (item.data is Request)
            {
                Request req = item.data as Request;
                if (req.Data != null)
                {
                    req.Data.UnRef();
                }
                else
                {
                    req.Cancel();
                }
            }
            item.icon = defaultDetailUrl;
            item.GetChild("icon").data = ARCardImageurl;
            Texture2DRequest req2 = new Texture2DRequest(ARCardImageurl, item);
            item.data = req2;
            req2.SetCallback((Request req, bool success, long code, string error) =>
            {
                GButton item2 = (GButton)req.Tag;
                if (success)
                {
                    if (item2.data is Request && req == (Request)item2.data)
                    {
                        req.Data.Ref();
                        NTexture nt = new NTexture((Texture2D)(req.Data.Data));
                        item2.GetChild("icon").asLoader.texture = nt;
                        item2.GetChild("name").text = aRCardName[(index)];
                        if (isdownload[index] == false)
                        {
                            item.GetChild("isDownTips").visible = true;
                        }
                        else
                        {
                            item.GetChild("isDownTips").visible = false;
                        }
                        if (!isLocking[index] && !isPurchased[index])
                        {
                            item.GetChild("locking").visible = true;
                        }
                        else
                        {
                            item.GetChild("locking").visible = false;
                        }
                        if (isShowModel[index])
                        {
                            item.GetChild("ARImageNum").visible = true;
                        }
                        else
                        {
                            item.GetChild("ARImageNum").visible = false;
                        }
                        item.GetChild("ARImageNum").text = aRcardNum[(index)];
                    }
                }
                else
                {
                    if (error != Request.ERR_CANCELED)
                        DYQDebug.LogError("error:" + error);
                }
            }).Load();
        }
        else
        {
            DYQDebug.LogError("index error:" + index);
        }
    }
    /// <summary>
    /// Locked cards lead to the provider panel when logged in and to login tips otherwise; unlocked
    /// cards open the single detail item rendered by RenderListARCardDetail.
    /// </summary>
    private void ClickItemListMap(EventContext context)
    {
        clickItem = (GButton)context.data;
        isDownload = clickItem.GetChild("isDownTips").visible;

        if (clickItem.GetChild("locking").visible == true)
        {
            if (ArService.IsLogin())
            {
                ToDownLoading(UIPanelType.ProviderPanel);
            }
            else
            {
                ToDownLoading(UIPanelType.LoginTips);
            }
        }
        else
        {
            groupARCadeDetail.visible = true;
            aRCadrDetailList.itemRenderer = RenderListARCardDetail;
            aRCadrDetailList.numItems = 1;
            aRCadrDetailList.ScrollToView(0);
        }
    }
    /// <summary>
    /// Fills the card detail. The index is clickItem's child position in listMap, read again inside
    /// the callback. The VR, save and photo-tip buttons start hidden.
    /// </summary>
    private void RenderListARCardDetail(int index, GObject obj)
    {
        GButton item = (GButton)obj;
        listAtlasDetailsPanel.contentPane.GetChild("ButtonVR").visible = listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").visible = false;
        listAtlasDetailsPanel.contentPane.GetChild("ButtonPhtotTips").visible = false;
        item.icon = string.Empty;
        item.title = string.Empty;
        item.GetChild("details").text = string.Empty;
        item.GetChild("arCardIcon").icon = string.Empty;
        imagBytesDownLink = string.Empty;
        imagScreenName = string.Empty;
        ArApiProvider.Instance.App.ResourceByLinkAsync(downLoadLink[(listMap.GetChildIndex(clickItem))]).ContinueWith(rlt =>
        {
            Timers.inst.Add(0.001f, 1, (param) =>
            {
                if (rlt.Exception == null)
                {
                    float iconWidth = item.GetChild("icon").width;
                    float imageWidth = rlt.Result.width;
                    float imageHeight = rlt.Result.height;
                    item.GetChild("icon").height = iconWidth / imageWidth * imageHeight;
                    item.GetChild("icon").SetPosition(0, 0, 0);
                    item.icon = downLoadLink[(listMap.GetChildIndex(clickItem))] + PlatformUtils.ThumbW;
                    item.title = aRCardName[(listMap.GetChildIndex(clickItem))];
                    item.GetChild("details").text = aRcardDetail[(listMap.GetChildIndex(clickItem))];
                    imagBytesDownLink = downImageLink[(listMap.GetChildIndex(clickItem))];
                    imagScreenName = aRCardName[(listMap.GetChildIndex(clickItem))];
                    // Runs when the card's isDownTips marker was hidden. The photo-tips button is
                    // wired to open app settings, the save button to ButtonImageDownPria, and the
                    // card icon uses ThumbWYE. Heights follow the same +190 and +200 sums as the
                    // scan detail.
                    if (!isDownload)
                    {
                        listAtlasDetailsPanel.contentPane.GetChild("ButtonPhtotTips").onClick.Add(() =>
                        {
                            PermissionsState.OpenAppSettings();
                        });
                        listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").visible = true;
                        listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").onClick.Add(ButtonImageDownPria);
                        item.GetChild("GroupTips").visible = true;
                        item.GetChild("arCardIcon").icon = downImageLink[(listMap.GetChildIndex(clickItem))] + PlatformUtils.ThumbWYE;
                        obj.height = item.GetChild("icon").height +
                        item.GetChild("title").height +
                        item.GetChild("details").height +
                        item.GetChild("tips1").height +
                        item.GetChild("tips2").height +
                        item.GetChild("arCardIcon").height +
                        item.GetChild("tips3").height + 190;
                    }
                    else
                    {
                        DYQDebug.Log("隐藏免费识别图相关提示");
                        listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").visible = false;
                        item.GetChild("GroupTips").visible = false;
                        obj.height = item.GetChild("icon").height +
                        item.GetChild("title").height +
                        item.GetChild("details").height + 200;
                    }

                    // Searches by the card's ARImageNum text; the VR placement and IsArImageNum
                    // rules match the scan-record detail.
                    ArApiProvider.Instance.Ar.ImageSearchAsync(clickItem.GetChild("ARImageNum").text, GetPlatform).ContinueWith(x =>
                    {
                        Timers.inst.Add(0.001f, 1, (param) =>
                        {
                            if (x.Exception == null)
                            {
                                if (x.Result.resource.cate == ResourceCate.VIDEO.ToString())
                                {
                                    GButton buttonVR = listAtlasDetailsPanel.contentPane.GetChild("ButtonVR").asButton;
                                    if (clickItem.GetChild("ARImageNum").visible)
                                    {
                                        buttonVR.visible = true;
                                        if (!listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").visible)
                                        {
                                            buttonVR.x = listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").x;
                                        }
                                        else
                                        {
                                            buttonVR.x = listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").x - 100;
                                        }
                                        PlatformUtils.IsArImageNum = clickItem.GetChild("ARImageNum").text;
                                    }
                                    else
                                    {
                                        buttonVR.visible = false;
                                        PlatformUtils.IsArImageNum = string.Empty;
                                    }
                                }
                            }
                            else
                            {
                                DYQDebug.Log(x.Exception.InnerException.Message);
                            }
                        });
                    }, TaskScheduler.FromCurrentSynchronizationContext());

                }
            });
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }
    #endregion

    #region 我的图册
    /// <summary>
	/// 图册List
	/// </summary>
	void ButtonMyAtlasList()
    {
        // Loads purchased albums with the favorites flow and attaches OnClickItemMyAtlas so a tap
        // opens the album detail panel.
        ArApiProvider.Instance.Account.MyBuyAlbumsAsync(1, 1000).ContinueWith(x =>
        {
            Timers.inst.Add(0.001f, 1, (param) =>
            {
                if (x.Exception == null)
                {
                    noContent.visible = false;
                    if (x.Result.Count == 0)
                    {
                        noContent.visible = true;
                    }
                    else
                    {
                        noContent.visible = false;
                        listMyAtlas = contentPane.GetChild("ListMyAtlas").asList;
                        listMyAtlas.SetVirtualAndLoop();
                        myAtlasImageUrlAll = new List<string>();
                        myAtlasName = new List<string>();
                        myAtlasDetails = new List<string>();
                        numberingAll = new List<string>();

                        for (int i = 0; i < x.Result.Count; i++)
                        {
                            myAtlasImageUrlAll.Add(x.Result[i].cover);
                            myAtlasName.Add(x.Result[i].name);
                            myAtlasDetails.Add(x.Result[i].intro);
                            numberingAll.Add(x.Result[i].num);
                        }

                        listMyAtlas.itemRenderer = RenderMyAtlasListItem;
                        listMyAtlas.onClickItem.Add(OnClickItemMyAtlas);

                        listMyAtlas.numItems = x.Result.Count;
                        listMyAtlas.ScrollToView(listMyAtlas.numItems);
                        listMyAtlas.scrollPane.onScroll.Add(() =>
                        {
                            DoSpecialEffect(listMyAtlas);
                        });

                        textDetailList.itemRenderer = RenderListItemTextDetail;
                        textDetailList.numItems = 1;
                        textDetailList.scrollPane.posY = 0;
                    }
                }
                else
                {
                    if (!PlatformUtils.GetNetworkState())
                    {
                        Timers.inst.Add(0.001f, 1, (param) =>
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
    }
    private void RenderMyAtlasListItem(int index, GObject obj)
    {
        GButton item = obj.asButton;
        if (defaultMyAtlasUrl == "")
        {
            defaultMyAtlasUrl = item.icon;
        }
        string myAtlasImageUrl = myAtlasImageUrlAll[(index)] + PlatformUtils.ThumbWYE;
        item.visible = myAtlasImageUrl != null;
        if (myAtlasImageUrl != null)
        {
            if (item.data is Request)
            {
                Request req = item.data as Request;
                if (req.Data != null)
                {
                    req.Data.UnRef();
                }
                else
                {
                    req.Cancel();
                }
            }
            item.icon = defaultMyAtlasUrl;
            item.GetChild("icon").data = myAtlasImageUrl;
            Texture2DRequest req2 = new Texture2DRequest(myAtlasImageUrl, item);
            item.data = req2;
            req2.SetCallback((Request req, bool success, long code, string error) =>
            {
                GButton item2 = (GButton)req.Tag;

                if (success)
                {
                    if (item2.data is Request && req == (Request)item2.data)
                    {
                        req.Data.Ref();
                        NTexture nt = new NTexture((Texture2D)(req.Data.Data));
                        item2.GetChild("icon").asLoader.texture = nt;                        
                        item2.GetChild("name").text = myAtlasName[(index)];
                        item2.GetChild("title").text = myAtlasDetails[(index)];
                        item2.GetChild("num").text = numberingAll[(index)];
                        DoSpecialEffect(listMyAtlas);
                    }
                }
                else
                {
                    if (error != Request.ERR_CANCELED)
                        DYQDebug.LogError("error:" + error);
                }
            }).Load();
        }
        else
        {
            DYQDebug.LogError("index error:" + index);
        }
    }
    private void OnClickItemMyAtlas(EventContext context)
    {
        GButton item = (GButton)context.data;
        InfoListAtlasDetailPanel(item);
    }
    #endregion

    #region 函数调用
    /// <summary>
    /// Polled every tick after sign-out confirmation. Once PlatformUtils.IsTipsPanel is true, it
    /// clears the flag and removes itself before the async work, so it runs once. It deletes the
    /// stored member and calls IsLoginFail; a true result empties the lists, resets the labels,
    /// reloads scan history and opens the login panel.
    /// </summary>
    void IsTipsPanels(object param)
    {
        if (PlatformUtils.IsTipsPanel)
        {
            PlatformUtils.IsTipsPanel = false;
            Timers.inst.Remove(IsTipsPanels);
            ArApiProvider.deleKeyMember();
            ArService.IsLoginFail().ContinueWith(x =>
            {
                Timers.inst.Add(0.001f, 1, (param1) =>
                {
                    if (x.Exception == null)
                    {
                        if (x.Result)
                        {
                            DYQDebug.Log("退出登录");
                            tipsPanel.Hide();
                            //清除界面
                            if (listMyAtlas != null)
                            {
                                listMyAtlas.numItems = 0;
                                noContent.visible = true;
                            }
                            if (listScanRecord != null)
                            {
                                listScanRecord.numItems = 0;
                                noContent.visible = true;
                            }
                            if (listFavorite != null)
                            {
                                listFavorite.numItems = 0;
                                noContent.visible = true;
                            }
                            phoneNumber.text = "未登录";
                            controllerMystatus.selectedPage = "记录";
                            ButtonListScanRecord();
                            buttonMore.visible = false;
                            contentPane.GetChild("ListConut").text = contentPane.GetChild("Name").text = detailsText.text = string.Empty;
                            //跳转登录
                            ToDownLoading(UIPanelType.LoginPanel);

                            // Restarts both polls so the phone label and profile refresh when the
                            // user logs in again.
                            Timers.inst.Add(0.001f, 0, IsLogin);

                            Timers.inst.Add(0.001f, 0, IsLoginOK);

                           

                        }
                        else
                        {
                            DYQDebug.Log("********");
                        }
                    }
                    else
                    {
                        DYQDebug.Log(x.Exception.InnerException.Message);
                    }
                });

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
    /// <summary>
    /// Removes itself and clears the flag before reopening, so it reopens the detail once per flag,
    /// using the favorite last tapped.
    /// </summary>
    void IsProviderSuccess(object param)
    {
        Timers.inst.Remove(IsProviderSuccess);
        PlatformUtils.IsProviderSuccess = false;

        DYQDebug.Log("激活刷新");
        InfoListAtlasDetailPanel(clickItemListFavorite);
    }
    /// <summary>
    /// Keeps polling while logged in; once PlatformUtils.IsLogin is false it stops and shows the
    /// not-logged-in label.
    /// </summary>
    void IsLogin(object param)
    {
        if (!PlatformUtils.IsLogin)
        {
            Timers.inst.Remove(IsLogin);
            phoneNumber.text = "未登录";
        }
    }
    /// <summary>
    /// Waits for login, removes itself, then fetches the profile. Its continuation runs on the
    /// synchronization context without a timer hop. Success shows the phone and reloads scan
    /// history; failure picks a label from the current ArService.IsLogin.
    /// </summary>
    void IsLoginOK(object param)
    {
        if (PlatformUtils.IsLogin)
        {
            Timers.inst.Remove(IsLoginOK);
            ArApiProvider.Instance.Account.ProfileAsync().ContinueWith(x =>
            {
                if (x.Exception == null)
                {
                    phoneNumber.text = x.Result.member.phone;
                    //初始化
                    controllerMystatus.selectedPage = "记录";
                    ButtonListScanRecord();
                    buttonMore.visible = false;
                }
                else
                {
                    phoneNumber.text = ArService.IsLogin() ? "当前已登陆" : "未登陆";
                    DYQDebug.Log(x.Exception.InnerException.Message);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }

    /// <summary>
    /// Scales carousel items by their distance from the view center and copies the centered item's
    /// labels into the panel. The counter shows position over total.
    /// </summary>
    void DoSpecialEffect(GList list)
    {
        float midX = list.scrollPane.posX + list.viewWidth / 2;
        int cnt = list.numChildren;
        for (int i = 0; i < cnt; i++)
        {
            GObject obj = list.GetChildAt(i);
            GButton item = obj.asButton;
            // Distance from the item's center to the view center, in list coordinates.
            float dist = Mathf.Abs(midX - obj.x - obj.width / 2);
            if (dist > obj.width)
            {
                obj.SetScale(1, 1);
            }
            else
            {
                // Scale peaks at 1.24 when centered: an item 200 wide at distance 50 gets 1 + (1 -
                // 50/200) * 0.24 = 1.18; at a distance beyond its width it stays at 1.
                float ss = 1 + (1 - dist / obj.width) * 0.24f;
                obj.SetScale(ss, ss);
                // Every child within one width of the center writes the labels, so when several
                // qualify the last one in child order wins.
                detailsText.text = item.GetChild("title").text;
                if (buttonTextDetail != null)
                {
                    buttonTextDetail.title = item.GetChild("title").text;
                }
                contentPane.GetChild("Name").text = contentPane.GetChild("DetailName").text = item.GetChild("name").text;
                // Intros longer than 48 characters show the more button.
                if (detailsText.text.Length > 48)
                {
                    buttonMore.visible = true;
                }
                else
                {
                    buttonMore.visible = false;
                }
            }
        }
        if (list.numItems == 0)
        {
            contentPane.GetChild("ListConut").text = contentPane.GetChild("Name").text = string.Empty;
        }
        else
        {
            // The first visible child plus one over the total: first visible child 2 of 10 items
            // reads "3/10".
            contentPane.GetChild("ListConut").text = (list.GetFirstChildInView() + 1) + "/" + list.numItems;
        }
    }
    /// <summary>
    /// Unsubscribes so one save gives one callback. It reads the result message from the component
    /// on the "3D" object and compares exact strings. Failure shows the photo-tips button; success
    /// shows PhtotTips for 2 seconds.
    /// </summary>
    private void ImageSaved()
    {
        ScreenshotManager.ImageFinishedSaving -= ImageSaved;
        string textResult = GameObject.Find("3D").GetComponent<IOSScreenBrightnes>().imageCallbackMsg;
        if (textResult == "图片保存到相册失败!")//保存失败
        {
            listAtlasDetailsPanel.contentPane.GetChild("ButtonPhtotTips").visible = true;
        }
        if (textResult == "图片保存到相册成功!")//保存成功
        {
            listAtlasDetailsPanel.contentPane.GetChild("PhtotTips").visible = true;
            Timers.inst.Add(2.0f, 1, (one) =>
            {
                listAtlasDetailsPanel.contentPane.GetChild("PhtotTips").visible = false;
            });
        }
    }

    //失败回调
    void GetFail(string errorMsg)
    {
        // Sorts errors by substring. A message asking the user to log in only shows the empty
        // state. Messages mentioning a lock, the connector, login or an invalid token clear the
        // stored member, call IsLoginFail and open the login tips on true. Anything else is just
        // logged.
        if (errorMsg.IndexOf("请登录后操作") >= 0)
        {
            noContent.visible = true;
            return;
        }
        if (errorMsg.IndexOf("被锁定") >= 0 || errorMsg.IndexOf("连接器") >= 0 || errorMsg.IndexOf("登陆") >= 0 || errorMsg.IndexOf("Token无效") >= 0 || errorMsg.IndexOf("令牌") >= 0)
        {
            DYQDebug.Log(errorMsg);
            noContent.visible = true;
            ArApiProvider.deleKeyMember();
            ArService.IsLoginFail().ContinueWith(x =>
            {
                Timers.inst.Add(0.001f, 1, (param1) =>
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
                        DYQDebug.Log(x.Exception.InnerException.Message);
                    }
                });

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        else
        {
            DYQDebug.Log(errorMsg);
        }
    }
    #endregion




}
