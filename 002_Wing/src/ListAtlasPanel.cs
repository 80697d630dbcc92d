/*
 * Drives the album catalogue screen. It fetches two album categories from
 * ArApiProvider.Instance.Album.ListAsync into index-aligned string lists and binds them to a
 * vertical and a horizontal virtual FairyGUI list, and it lets the user search the names already
 * fetched. Choosing an album, by tap or by search result, runs InfoListAtlasDetailPanel, which
 * switches to the shared ListAtlasDetailsPanel and fills it from GetAsync; choosing a card there
 * shows either an activation or login prompt, or a card detail row with download and model
 * buttons. Every network call continues on the captured synchronization context and then pushes
 * its UI work into a one-shot FairyGUI timer, and failures go either to NoNetworkPanel or to
 * GetFail. OnUpdate polls flags on PlatformUtils to react to activation, and all image list
 * renderers share one pattern of cancelling or releasing the previous image request stored on a
 * recycled item.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FairyGUI;
using Wing.Tools.UWebCache;
using Wing.Tools;
using Potato.Ar.Api.Sdk.Models;
using Potato.Ar.Api.Sdk.Models.Enums;
using HttpTexture;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System.Threading.Tasks;

/// <summary>
/// 图录列表界面
/// </summary>
public class ListAtlasPanel : BasePanel
{
    /// <summary>
    /// 当前选二级择选项控制器
    /// </summary>
    FairyGUI.Controller atlasTab;

    /// <summary>
    /// 科普图录推荐列表
    /// </summary>
    FairyGUI.GList listHorizontal;
    /// <summary>
    /// 文博图录所有列表
    /// </summary>
    FairyGUI.GList listVertical;

    /// <summary>
    /// Virtual list of the albums a card can activate; it is assigned and filled only in
    /// IsGroupProvider and rendered by RenderProviderListItem from the three Provider lists.
    /// </summary>
    FairyGUI.GList ProviderList;

    /// <summary>
    /// 科普图录链接
    /// </summary>
    List<string> imageUrlRecommend;

    /// <summary>
    /// 科普图录编码
    /// </summary>
    List<string> numbering;

    /// <summary>
    /// 文博图录名称
    /// </summary>
    List<string> atlasName;

    /// <summary>
    /// 科普图录名称
    /// </summary>
    List<string> atlasNameH;

    /// <summary>
    /// 文博图录所有链接
    /// </summary>
    List<string> imageUrlAll;
    /// <summary>
    /// 文博图录所有编码
    /// </summary>
    List<string> numberingAll;

    /// <summary>
    /// 详情列表图片链接
    /// </summary>
    List<string> downLoadLink;

    /// <summary>
    /// 详情识别图链接
    /// </summary>
    List<string> downImageLink;

    /// <summary>
    /// 详情列表图片Name
    /// </summary>
    List<string> aRCardName;

    /// <summary>
    /// 详情列表图介绍
    /// </summary>
    List<string> aRcardDetail;

    /// <summary>
    /// 详情列表图编码
    /// </summary>
    List<string> aRcardNum;

    /// <summary>
    /// 详情列表的锁状态
    /// </summary>
    List<bool> isLocking;

    /// <summary>
    /// 详情列表的购买状态
    /// </summary>
    List<bool> isPurchased;

    /// <summary>
    /// 详情列表的下载状态
    /// </summary>
    List<bool> isdownload;

    /// <summary>
    /// 详情列表的是否显示模型状态
    /// </summary>
    List<bool> isShowModel;

    /// <summary>
    /// 记录是否是免费的识别图
    /// </summary>
    bool isDownload;

    /// <summary>
    /// 图录详情面板
    /// </summary>
    BasePanel listAtlasDetailsPanel;

    /// <summary>
    /// 图录详情面板简介
    /// </summary>
    FairyGUI.GTextField listAtlasDetailsPanelDetails;
    /// <summary>
    /// 图录详情面板名字
    /// </summary>
    FairyGUI.GTextField listAtlasDetailsPanelDetailName;

    /// <summary>
    /// 图录详情面板展示AR卡片类型
    /// </summary>
    FairyGUI.GList listMap;

    /// <summary>
    /// 详情AR卡片详情
    /// </summary>
    FairyGUI.GGroup groupARCadeDetail;

    /// <summary>
    /// 详情识别图详情列表
    /// </summary>
    FairyGUI.GList aRCadrDetailList;

    /// <summary>
    /// 点击的识别图列表item
    /// </summary>
    FairyGUI.GButton clickItem;

    /// <summary>
    /// 垂直列表item
    /// </summary>
    FairyGUI.GButton clickItemVerticalList;

    /// <summary>
    /// 水平列表item
    /// </summary>
    FairyGUI.GButton clickItemHorizontalList;

    /// <summary>
    /// 点击水平列表item
    /// </summary>
    bool isClickToHorizontal;

    /// <summary>
    /// 判断是不是激活提示的从激活面板进入的
    /// </summary>
    bool clickItemProviderList;

    /// <summary>
    /// 搜索输入框
    /// </summary>
    FairyGUI.GTextInput InputFind;

    /// <summary>
    /// 搜索结果列表
    /// </summary>
    FairyGUI.GList ListFind;

    /// <summary>
    /// 所有搜索结果的列表长度
    /// </summary>
    int ListItemCount;

    /// <summary>
    /// 搜索结果详情列表结果名称
    /// </summary>
    List<string> FindName;

    /// <summary>
    /// 搜索结果详情列表结果编码
    /// </summary>
    List<string> FindNum;

    /// <summary>
    /// 获取Andrew值
    /// </summary>
    private readonly DeviceModelSystem GetPlatform = PlatformUtils.DeviceSystem;

    /// <summary>
    /// 激活图录的图片连接
    /// </summary>
    List<string> imageUrlAllProvider;

    /// <summary>
    /// 激活图录的图片编码
    /// </summary>
    List<string> numberingAllProvider;

    /// <summary>
    /// 激活图录的名称
    /// </summary>
    List<string> atlasNameProvider;

    /// <summary>
    /// 记录默认图片url
    /// </summary>
    string defaultUrl = "";

    /// <summary>
    /// 记录默认图片url
    /// </summary>
    string defaultVUrl = "";

    /// <summary>
    /// 记录默认图片url
    /// </summary>
    string defaultDetailUrl = "";

    /// <summary>
    /// 记录默认图片url
    /// </summary>
    string defaultProviderUrl = "";

    /// <summary>
    /// All setup is left to OnInitPanel; the constructor only passes its arguments to BasePanel.
    /// </summary>
    public ListAtlasPanel(string packageName, UIPanelType uiPanelType, UIManager uiManager)
        : base(packageName, uiPanelType, uiManager)
    {

    }

    /// <summary>
    /// Wires the tab buttons, search box and navigation buttons once, then starts the first fetch
    /// of the vertical list, so that list can be filled before the panel is first shown; the
    /// horizontal list is fetched only when its tab or the search tab is chosen.
    /// </summary>
    protected override void OnInitPanel()
    {
        // The controller pages used here are wenbo, natural and findAtlas; each tab button sets a
        // page, and the natural and search buttons also refetch the horizontal list.
        atlasTab = contentPane.GetController("AtlasTab");
        //当前显示列表选项为文博图录
        atlasTab.SetSelectedPage("wenbo");
        //点击切换到文博图录按钮添加事件监听
        contentPane.GetChild("ButtonWenBo").onClick.Add(() =>
        {
            //当前显示列表选项为文博图录
            atlasTab.SetSelectedPage("wenbo");

        });

        //点击切换到科普图录按钮添加事件监听
        contentPane.GetChild("ButtonNatural").onClick.Add(() =>
       {
           //当前显示列表选项为科普图录
           atlasTab.SetSelectedPage("natural");
           //从服务器获取该模式的内容
           ListHorizontal();
       });

        // Opening the search tab also fetches the horizontal category, so that EnterSearch can
        // match against atlasNameH and numbering and not only the vertical names.
        contentPane.GetChild("ButtonFind").onClick.Add(() =>
       {
           atlasTab.SetSelectedPage("findAtlas");

           ListHorizontal();
       });

        InputFind = contentPane.GetChild("InputFind").asTextInput;
        // Set, not Add, replaces any earlier touch handler; each touch on the box resets the
        // search state before typing.
        InputFind.onTouchBegin.Set(SearchOnTouch);

        ListFind = contentPane.GetChild("ListFind").asList;

        // EnterSearch runs on every change of the text, so the result list follows the text as it
        // is typed.
        InputFind.onChanged.Add(EnterSearch);

        contentPane.GetChild("ButtonDeletInput").onClick.Add(() =>
        {
            // Only empties the box; the tab stays on search.
            InputFind.text = "";

        });


        contentPane.GetChild("ButtonDelel").onClick.Add(() =>
        {
            // Unlike the delete button, this one also leaves the search tab for the first tab.
            InputFind.text = "";
            atlasTab.SetSelectedPage("wenbo");
        });

        contentPane.GetChild("ButtonScanIt").onClick.Add(() =>
        {
            // The AR camera device is switched back on before moving to the scan panel.
            ArService.CameraDevice().enabled = true;
            ToOtherPanel(UIPanelType.ScanitPanel);
        });

        contentPane.GetChild("ButtonMy").onClick.Add(() =>
        {
            ToOtherPanel(UIPanelType.MyPagePanel);
            // The group is shown after the switch, reaching into the other panel through
            // UIPanelDict, so that panel must be registered there.
            uiManager.UIPanelDict[UIPanelType.MyPagePanel].contentPane.GetChild("GroupMyPage").visible = true;
        });

        // First load of the vertical list; its callback also attaches the pull-down and pull-up
        // handlers.
        ListVertical();

        contentPane.GetChild("providerBack").onClick.Add(() =>
        {
            //激活界面返回主界面
            PlatformUtils.TDAA_CUSTOM("激活_取消", "取消");
            // Leaving the activation list returns to the scan panel with the camera on and hides
            // GroupProvider, which also stops OnUpdate from polling the provider-panel flag.
            ArService.CameraDevice().enabled = true;
            ToOtherPanel(UIPanelType.ScanitPanel);
            contentPane.GetChild("GroupProvider").visible = false;
        });

        // Relies on listVertical having been assigned by the callback in ListVertical.
        contentPane.GetChild("ButtonCatalogue").onClick.Add(() =>
        {
            //跳到垂直列表的第0条item的位置上
            listVertical.ScrollToView(0, true);
        });

        // The analytics session is started only for a logged-in user, and only from panel
        // initialisation.
        if (ArService.IsLogin())
        {
            TalkingDataStart();
        }
      
    }

    /// <summary>
    /// 页面开始后调用的方法与其他平台统计方式不同
    /// </summary>
    private void TalkingDataStart()
    {
        // Background sessions and exception reporting are enabled around SessionStarted, which
        // receives the app id and this channel label; the label is also logged.
        string app = "数字昆仑华为";

        TalkingDataPlugin.BackgroundSessionEnabled();
        TalkingDataPlugin.SessionStarted("YOUR_TALKINGDATA_APP_ID", app);
        TalkingDataPlugin.SetExceptionReportEnabled(true);
        DYQDebug.Log(app);

    }

    private void SearchOnTouch()
    {

        // Each touch zeroes the match count and gives FindName and FindNum fresh empty lists;
        // ListFind itself keeps its rows until EnterSearch runs.
        DYQDebug.Log("准备输入文字");

        //每次开始触摸搜索列表就全部清零
        ListItemCount = 0;

        //短时间内两次输入后不会立即刷新详情结果，会停留在上次的搜索结果上
        FindName = new List<string>();
        FindNum = new List<string>();

        if (FindName != null)
        {
            FindName.Clear();
            FindNum.Clear();
        }

    }

    /// <summary>
    /// Rebuilds the search results by scanning both fetched categories for names that contain the
    /// typed text. Matches from atlasName come first, paired with numberingAll at the same index,
    /// then matches from atlasNameH paired with numbering, so FindName and FindNum always stay the
    /// same length and aligned. Example: atlasName = [A1, B2], atlasNameH = [A3] and text A give
    /// FindName = [A1, A3], FindNum = [first vertical number, first horizontal number] and
    /// ListItemCount = 2.
    /// </summary>
    private void EnterSearch()
    {

        //每次进入搜索列表就全部清零
        ListFind.numItems = ListItemCount = 0;

        //短时间内两次输入后不会立即刷新详情结果，会停留在上次的搜索结果上
        FindName = new List<string>();
        FindNum = new List<string>();

        if (FindName != null)
        {
            FindName.Clear();
            FindNum.Clear();
        }

        //获取文博列表的所有listitem数
        for (int i = 0; atlasName != null && i < atlasName.Count; i++)
        {
            // Empty text matches nothing, so clearing the box leaves zero results; a category not
            // yet fetched has a null name list and is skipped by the loop condition.
            if (InputFind.text != string.Empty && atlasName[i].Contains(InputFind.text))
            {
                DYQDebug.Log("包含该定符串是：" + atlasName[i]);
                ListItemCount++;

                FindName.Add(atlasName[i]);
                // numberingAll and atlasName are filled together from the same result in
                // ListVertical, which keeps index i valid in both.
                FindNum.Add(numberingAll[i]);
            }
        }
        //获取科普列表的所有listitem数
        for (int i = 0; atlasNameH != null && i < atlasNameH.Count; i++)
        {
            if (InputFind.text != string.Empty && atlasNameH[i].Contains(InputFind.text))
            {
                DYQDebug.Log("包含该定符串是：" + atlasNameH[i]);
                ListItemCount++;

                FindName.Add(atlasNameH[i]);
                // numbering and atlasNameH are likewise filled together in ListHorizontal and
                // OnPullDownToRefreshH.
                FindNum.Add(numbering[i]);
            }
        }

        // With no matches numItems stays at the 0 set above, so the result list shows empty.
        if (ListItemCount != 0)
        {
            // The renderer reads FindNum and FindName by index, so numItems is set only after both
            // lists are complete.
            ListFind.itemRenderer = ListFindRenderListItem;
            ListFind.onClickItem.Add(SearchOnClick);

            ListFind.numItems = ListItemCount;
        }

   

    }

    /// <summary>
    /// 搜索输入显示结果列表
    /// </summary>
    /// <param name="index"></param>
    /// <param name="obj"></param>
    private void ListFindRenderListItem(int index,GObject obj)
    {
        // title receives the album number because InfoListAtlasDetailPanel reads the number from
        // the item's title child; the name goes to the num child for display.
        GButton item = obj.asButton;
        item.title = FindNum[index];
        item.GetChild("num").text =FindName[index];
    }

    /// <summary>
    /// 搜索输入的列表的点击事件
    /// </summary>
    /// <param name="context"></param>
    private void SearchOnClick(EventContext context)
    {

        DYQDebug.Log("单击进入图录");

        // context.data is the clicked row, whose title child holds the album number that
        // InfoListAtlasDetailPanel needs.
        FairyGUI.GButton button = (FairyGUI.GButton)context.data;

        InfoListAtlasDetailPanel(button);

        // The box is cleared and the first tab restored after navigation, so returning to this
        // panel shows the default tab.
        InputFind.text = "";

        atlasTab.SetSelectedPage("wenbo");

    }

    /// <summary>
    /// Polls two flags on PlatformUtils each frame. While IsProviderSuccess is true, a timer for
    /// the IsProviderSuccess method is added; that method removes its own timer and clears the
    /// flag, so its body acts once per success. While GroupProvider is visible and IsProviderPanel
    /// is true, IsGroupProvider is added as a per-frame update; it too clears its flag and removes
    /// itself on its first run.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();

        //离开此界面再回来，但是登录没有失败也不成功
        if (PlatformUtils.IsProviderSuccess)
        {
            // The same callback is passed on every frame while the flag holds; the callback itself
            // is what clears the flag.
            Timers.inst.Add(0.001f, 0, IsProviderSuccess);

        }

        if (contentPane.GetChild("GroupProvider").visible)
        {
            if (PlatformUtils.IsProviderPanel == true)
            {
                Timers.inst.AddUpdate(IsGroupProvider);
            }
        }
    }

    /// <summary>
    /// 激活成功跳转成功方法
    /// </summary>
    /// <param name="param"></param>
    void IsProviderSuccess(object param)
    {
        // Removing the timer and clearing the flag first keeps OnUpdate from adding it again on
        // later frames.
        Timers.inst.Remove(IsProviderSuccess);

        PlatformUtils.IsProviderSuccess = false;

        // When the activation came from the provider list, the flow ends back at the scan panel;
        // clickItemProviderList is set true only by the click handler in RenderProviderListItem
        // and false by the two album list click handlers.
        if (contentPane.GetChild("GroupProvider").visible && clickItemProviderList)
        {
            ArService.CameraDevice().enabled = true;

            ToOtherPanel(UIPanelType.ScanitPanel);

            contentPane.GetChild("GroupProvider").visible = false;
        }

        //添加的垂直列表
        if (!clickItemProviderList)
        {
            // Otherwise the detail panel is fetched again for whichever album button was clicked
            // last; isClickToHorizontal picks which of the two stored buttons is used.
            if (isClickToHorizontal)
            {
                InfoListAtlasDetailPanel(clickItemHorizontalList);
            }
            else
            {
                InfoListAtlasDetailPanel(clickItemVerticalList);
            }

        }

    }

    protected override void OnShown()
    {
        // Page tracking begins here and ends in OnHide under the same page name, so the two calls
        // must keep matching names.
        PlatformUtils.TDAA_PAGE_TrackPageBegin("图录列表");

        //一开始显示的垂直列表容量为0，所以无引用没有说明的显示就跳到垂直的列表，垂直列表中的图一般显示是全的了，所以为了统一先切换到文博图录，然后跳到垂直列表再显示图录的话就可以保证与下面垂直列表的图录一致了。
        atlasTab.SetSelectedPage("wenbo");
    }

    protected override void OnHide()
    {

        base.OnHide();

        PlatformUtils.TDAA_PAGE_TrackPageEnd("图录列表");

        // The card click handler and the download handler are detached on hide so they do not stay
        // attached to the shared detail panel; both objects are null until an album has been
        // opened once.
        if (listMap != null)
        {
            listMap.onClickItem.Remove(ClickItemListMap);
        }

        if (listAtlasDetailsPanel != null)
        {
            //点击AR卡片下载识别图的点击事件移除
            listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").onClick.Remove(ButtonImageDown);
        }

    }

    /// <summary>
    /// Fetches the second category and rebuilds imageUrlRecommend, numbering and atlasNameH as
    /// index-aligned lists before binding the horizontal virtual list. Each cover URL gets
    /// PlatformUtils.Thumb appended before it is stored.
    /// </summary>
    void ListHorizontal()
    {

    

        // Uses the same arguments as the other category requests apart from the category string.
        var task = ArApiProvider.Instance.Album.ListAsync(null, "科普", "order", 1, 1000);
        task.ContinueWith(x =>
        {

            // On success the list work is deferred to a one-shot timer; on failure a missing
            // network shows NoNetworkPanel, and otherwise the base exception message goes to
            // GetFail for login handling.
            if (x.Exception == null)
            {

                // A delay of 0.001 with repeat 1 runs the UI work once, on FairyGUI's next timer
                // tick.
                Timers.inst.Add(0.001f, 1, param =>
                    {
                        DYQDebug.Log("科普图录总数：" + x.Result.Count);

                        imageUrlRecommend = new List<string>();
                        numbering = new List<string>();
                        atlasNameH = new List<string>();

                        for (int i = 0; i < x.Result.Count; i++)
                        {
                            // Each album contributes one entry to each of the three lists at the
                            // same index, which RenderListItemH relies on.
                            imageUrlRecommend.Add(x.Result[i].cover + PlatformUtils.Thumb);
                            numbering.Add(x.Result[i].num);
                            atlasNameH.Add(x.Result[i].name);

                        }


                        listHorizontal = contentPane.GetChild("ListHorizontal").asList;
                        listHorizontal.itemRenderer = RenderListItemH;
                        // SetVirtual comes before numItems so that only visible rows are created
                        // and are recycled through RenderListItemH.
                        listHorizontal.SetVirtual();
                        listHorizontal.numItems = x.Result.Count;

                        listHorizontal.scrollPane.onPullDownRelease.Add(OnPullDownToRefreshH);
                        listHorizontal.scrollPane.onPullUpRelease.Add(OnPullUpToRefreshH);
                    });
            }
            else    
            {

                if (!PlatformUtils.GetNetworkState())
                {
                    Timers.inst.Add(0.001f, 1, param =>
                    {
                        NoNetworkPanel noNetworkPanel = new NoNetworkPanel();
                        noNetworkPanel.Show();

                    });

                }
                else
                {
                    // GetBaseException unwraps the task's AggregateException down to the
                    // underlying error message.
                    GetFail(x.Exception.GetBaseException().Message);

                }

            }



        }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Binds one recycled horizontal item to index. Any request left in item.data by an earlier
    /// binding is released with UnRef if it finished, or cancelled if not, and the new
    /// Texture2DRequest is stored in item.data. The callback applies the texture and texts only if
    /// item.data still holds that same request, so a late response for a row that has scrolled away
    /// is dropped. Example: an item bound to index 2 and rebound to index 9 before its image
    /// arrives cancels the index 2 request and ignores its result.
    /// </summary>
    void RenderListItemH(int index, GObject obj)
    {
        var item = obj.asButton;

        // defaultUrl is captured once, from whichever item renders first, and reused as the
        // placeholder for every later binding.
        if (defaultUrl == "")
        {
            defaultUrl = item.icon;
        }

        var url = imageUrlRecommend[index];
        // A null URL hides the item and is logged instead of loaded.
        item.visible = url != null;
        if (url != null)
        {
            if (item.data is Request)
            {
                Request oldRequest = item.data as Request;
                if (oldRequest.Data != null)
                {
                    oldRequest.Data.UnRef();
                }
                else
                {
                    oldRequest.Cancel();
                }
            }

            // Resetting to the placeholder keeps a recycled item from showing the previous row's
            // picture while the new one loads.
            item.icon = defaultUrl;

           
          

            item.GetChild("icon").data = url;

            // Set replaces the handler of the previous binding, so each item carries one click
            // handler; the album number it reads comes from the title child that the load callback
            // fills.
            item.onClick.Set((EventContext ButtonAtlas) =>
            {

                //获取进入的该图录item的编号和名称
                clickItemHorizontalList = ButtonAtlas.sender as FairyGUI.GButton;
                DYQDebug.Log("图的Num:" + clickItemHorizontalList.GetChild("title").text);

                PlatformUtils.TDAA_CUSTOM("图录名称", clickItemHorizontalList.GetChild("name").text);

                // These two flags tell IsProviderSuccess which stored button to reopen after an
                // activation.
                isClickToHorizontal = true;

                clickItemProviderList = false;


                //现在开始改为根据列表进入详细图录界面
                InfoListAtlasDetailPanel(clickItemHorizontalList);

            });

            var req = new Texture2DRequest(url, item);
            item.data = req;

            req.SetCallback((Request req, bool success, long code, string error) =>
            {
                var button = req.Tag as GButton;
                if (success)
                {
                    // Comparing item.data with this request drops callbacks from a binding that
                    // has since been replaced.
                    if (button.data as Request == req)
                    {
                        // Ref pairs with the UnRef made when the item is rebound, keeping the
                        // loaded texture referenced while it is shown.
                        req.Data.Ref();

                        FairyGUI.NTexture texture = new FairyGUI.NTexture(req.Data.Data as Texture2D);
                        button.GetChild("icon").asLoader.texture = texture;
                        // index is the one captured when the request was made; the check above
                        // ensures the item is still bound to it.
                        button.GetChild("title").text = numbering[index];
                        button.GetChild("name").text = atlasNameH[index];
                    }
                }
                else
                {
                    // 出现错误的原因可能不是 url 不存在
                    // 有可能是 6s 超时了
                    if (error != Request.ERR_CANCELED)
                    {
                        DYQDebug.LogError("error:" + error);
                    }
                }
            }).Load(true, true, 30, true);
        }
        else
        {
            DYQDebug.LogError("index error:" + index);
        }

    }

    /// <summary>
    /// Same flow as ListHorizontal for the first category, filling imageUrlAll, numberingAll and
    /// atlasName; here both the success and the failure branch run inside the one-shot timer.
    /// </summary>
    void ListVertical()
    {

      

        var task = ArApiProvider.Instance.Album.ListAsync(null, "文博", "order", 1, 1000);
        task.ContinueWith(x =>
        {

            Timers.inst.Add(0.001f, 1, param => {
                if (x.Exception == null)
                {
                    DYQDebug.Log("文博图录总数：" + x.Result.Count);

                    imageUrlAll = new List<string>();
                    numberingAll = new List<string>();
                    atlasName = new List<string>();

                    for (int i = 0; i < x.Result.Count; i++)
                    {
                        imageUrlAll.Add(x.Result[i].cover + PlatformUtils.Thumb);
                        numberingAll.Add(x.Result[i].num);
                        atlasName.Add(x.Result[i].name);

                    }

                    listVertical = contentPane.GetChild("ListVertical").asList;

                    // numItems is set to 0 before the renderer and virtual mode are applied, so
                    // rows from an earlier fill are released before the list is rebuilt at the new
                    // count.
                    listVertical.numItems = 0;

                    listVertical.itemRenderer = RenderListItemV;

                    listVertical.SetVirtual();

                    listVertical.numItems = x.Result.Count;

                    listVertical.scrollPane.onPullDownRelease.Add(OnPullDownToRefresh);
                    listVertical.scrollPane.onPullUpRelease.Add(OnPullUpToRefresh);

                }
                else
                {


                    if (!PlatformUtils.GetNetworkState())
                    {
                        // On failure this path waits for a second one-shot timer before showing
                        // NoNetworkPanel.
                        Timers.inst.Add(0.001f, 1, param =>
                        {
                            NoNetworkPanel noNetworkPanel = new NoNetworkPanel();
                            noNetworkPanel.Show();

                        });
                    }
                    else
                    {
                        GetFail(x.Exception.GetBaseException().Message);
                    }

                }



            });


        }, TaskScheduler.FromCurrentSynchronizationContext());
    }


    /// <summary>
    /// Mirror of RenderListItemH for the vertical list, using defaultVUrl, imageUrlAll,
    /// numberingAll and atlasName, with the same rule that item.data owns the current request.
    /// </summary>
    void RenderListItemV(int index, GObject obj)
    {
        var item = obj.asButton;

        if (defaultVUrl == "")
        {
            defaultVUrl = item.icon;
        }

        var url = imageUrlAll[index];
        item.visible = url != null;
        if (url != null)
        {

            if (item.data is Request)
            {
                Request oldRequest = item.data as Request;
                if (oldRequest.Data != null)
                {
                    oldRequest.Data.UnRef();
                }
                else
                {
                    oldRequest.Cancel();
                }
            }

            item.icon = defaultVUrl;

            item.GetChild("icon").data = url;

            item.onClick.Set((EventContext VButtonAtlas) =>
            {

                //获取进入的该图录item的编号和名称
                clickItemVerticalList = VButtonAtlas.sender as FairyGUI.GButton;
                DYQDebug.Log("图的Num:" + clickItemVerticalList.GetChild("title").text);

                PlatformUtils.TDAA_CUSTOM("图录名称", clickItemVerticalList.GetChild("name").text);

                // Records that the vertical list was the source, for IsProviderSuccess.
                isClickToHorizontal = false;

                clickItemProviderList = false;
                //现在开始改为根据列表进入详细图录界面
                InfoListAtlasDetailPanel(clickItemVerticalList);

            });

            var req = new Texture2DRequest(url, item);
            item.data = req;

            req.SetCallback((Request req, bool success, long code, string error) =>
            {
                var button = req.Tag as GButton;
                if (success)
                {
                    if (button.data as Request == req)
                    {
                        req.Data.Ref();

                        FairyGUI.NTexture texture = new FairyGUI.NTexture(req.Data.Data as Texture2D);
                        button.GetChild("icon").asLoader.texture = texture;
                        // title receives the album number that the click handler and
                        // InfoListAtlasDetailPanel read back; name receives the display name.
                        button.GetChild("title").text = numberingAll[index];
                        button.GetChild("name").text = atlasName[index];
                    }
                }
                else
                {
                    // 出现错误的原因可能不是 url 不存在
                    // 有可能是 6s 超时了
                    if (error != Request.ERR_CANCELED)
                    {
                        DYQDebug.LogError("error:" + error);
                    }
                }
            }).Load(true, true, 30, true);
        }
        else
        {
            DYQDebug.LogError("index error:" + index);
        }

    }
    /// <summary>
    /// 传递item
    /// </summary>
    /// <param name="item"></param>
    void InfoListAtlasDetailPanel(GButton item)
    {

        // Switches to the detail panel first, then takes it from UIPanelDict and issues two
        // independent requests keyed by the album number in the item's title child: FavStatusAsync
        // decides which favourite button shows, and GetAsync fills the header, card list and
        // counters. Either may finish first.
        ToBackPanel(UIPanelType.ListAtlasDetailsPanel);

        //获取详情页面信息
        listAtlasDetailsPanel = uiManager.UIPanelDict[UIPanelType.ListAtlasDetailsPanel];

        //获取选择界面的图录收藏和已收藏按钮
        FairyGUI.GButton buttonFavorites = listAtlasDetailsPanel.contentPane.GetChild("ButtonFavorites").asButton;
        FairyGUI.GButton buttonYiFavorites = listAtlasDetailsPanel.contentPane.GetChild("ButtonYiFavorites").asButton;


        //识别图片显示设置隐藏
        groupARCadeDetail = listAtlasDetailsPanel.contentPane.GetChild("GroupARCadeDetail").asGroup;

        aRCadrDetailList = listAtlasDetailsPanel.contentPane.GetChild("ARCadrDetail").asList;

        // The card detail list is emptied before the new album loads so the previous album's card
        // detail is not shown.
        aRCadrDetailList.numItems = 0;

        var taskF = ArApiProvider.Instance.Album.FavStatusAsync(item.GetChild("title").text);
        taskF.ContinueWith(x =>
        {

            Timers.inst.Add(0.001f, 1, param => {

                if (x.Exception == null)
                {
                    // After a successful call exactly one of the two favourite buttons is visible.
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
                    if (!PlatformUtils.GetNetworkState())
                    {
                        Timers.inst.Add(0.001f, 1, param =>
                        {
                            NoNetworkPanel noNetworkPanel = new NoNetworkPanel();
                            noNetworkPanel.Show();

                        });

                    }
                    else
                    {
                        GetFail(x.Exception.GetBaseException().Message);
                    }
                }

            });


        }, TaskScheduler.FromCurrentSynchronizationContext());


        // The number is written at once; the rest of the header waits for GetAsync.
        listAtlasDetailsPanel.contentPane.GetChild("NumBering").text = item.GetChild("title").text;

        //图录详情下方列表
        listMap = listAtlasDetailsPanel.contentPane.GetChild("LishMap").asList;

        //图录详情简介下方文字详情列表
        FairyGUI.GList textDetailList = listAtlasDetailsPanel.contentPane.GetChild("ListTextDetail").asList;

        //图录详情简介
        listAtlasDetailsPanelDetails = listAtlasDetailsPanel.contentPane.GetChild("Details").asTextField;

        //图录详情简介的名字
        listAtlasDetailsPanelDetailName = listAtlasDetailsPanel.contentPane.GetChild("DetailName").asTextField;

        //图录详情简介的箭头更多
        FairyGUI.GButton listAtlasDetailsPanelButtonMore = listAtlasDetailsPanel.contentPane.GetChild("ButtonMore").asButton;

        //购买按钮
        FairyGUI.GButton buttonShopping = listAtlasDetailsPanel.contentPane.GetChild("ButtonShopping").asButton;

        //列表里卡片详情按钮锁图片
        FairyGUI.GButton buttonLocking= listAtlasDetailsPanel.contentPane.GetChild("ButtonLocking").asButton;
        // The lock button starts hidden and is shown only from the GetAsync result.
        buttonLocking.visible = false;


        // The album number is stored in PlatformUtils.IsGetAsyncNum; the click handler in
        // RenderProviderListItem writes the same field.
        PlatformUtils.IsGetAsyncNum = item.GetChild("title").text;

        var task = ArApiProvider.Instance.Album.GetAsync(item.GetChild("title").text);
        task.ContinueWith(x =>
     {
         Timers.inst.Add(0.001f, 1, param =>

         {

             if (x.Exception == null)
             {

                 //首先将图片列表的每一条listitem清零再刷新图片列表内容
                 listMap.numItems = 0;
                 //详情界面列表图标
                 listAtlasDetailsPanel.contentPane.GetChild("ButtonAtlas").icon = x.Result.cover + PlatformUtils.Thumb;

                 //为了公用一个下载弹框
                 PlatformUtils.IsAtlasImage = x.Result.cover;

                 // Nine parallel lists are rebuilt per album, one entry per detail card at the
                 // same index; RenderDetailListItem, RenderListARCardDetail and ButtonImageDown
                 // all read them by the card's position in listMap.
                 downLoadLink = new List<string>();
                 downImageLink = new List<string>();
                 aRCardName = new List<string>();
                 aRcardDetail = new List<string>();
                 aRcardNum = new List<string>();
                 isLocking = new List<bool>();
                 isPurchased = new List<bool>();
                 isdownload = new List<bool>();
                 isShowModel = new List<bool>();

                 int i = 0;
                 // Inside the loop the lock button is hidden whenever the album is purchased, and
                 // otherwise set from each card's free flag in turn.
                 for (i = 0; i < x.Result.detail.Count; i++)
                 {
                     if (x.Result.purchased)
                     {
                         buttonLocking.visible = false;
                     }
                     else
                     {
                         if (x.Result.detail[i].free)
                         {
                             buttonLocking.visible = false;

                         }
                         else
                         {
                             buttonLocking.visible = true;

                         }

                     }

                     //获取识别详情列表图片链接
                     downLoadLink.Add(x.Result.detail[i].cover);

                     //获取识别图链接
                     downImageLink.Add(x.Result.detail[i].downloadLink);

                     //获取每一张识别图名字
                     aRCardName.Add(x.Result.detail[i].name);


                     //获取每一张识别图详情
                     aRcardDetail.Add(x.Result.detail[i].intro);

                     //获取识别图编号
                     aRcardNum.Add(x.Result.detail[i].num);

                     // isLocking receives the card's free flag, so true here means free;
                     // RenderDetailListItem shows the lock only when both free and purchased are
                     // false.
                     isLocking.Add(x.Result.detail[i].free);

                     isPurchased.Add(x.Result.detail[i].purchased);
                     //获取图录详情下载资源的状态
                     isdownload.Add(x.Result.detail[i].download);

                     //获取是否能显示模型按钮状态
                     isShowModel.Add(x.Result.detail[i].isVr);

                 }

                 //购买按钮的显示
                 if (x.Result.purchased || string.IsNullOrEmpty(x.Result.buyLink))
                 {
                     // With no shopping button, a visible lock button takes the shopping button's
                     // x position.
                     buttonShopping.visible = false;

                     if (!buttonShopping.visible)
                     {
                         if (buttonLocking.visible)
                         {
                             buttonLocking.x = buttonShopping.x;
                         }
                     }

                 }
                 else
                 {
                     buttonShopping.visible = true;
                     if (buttonLocking.visible)
                     {
                         // With the shopping button visible the lock button sits 90 units to its
                         // left; a shopping button at x 600 puts the lock at 510.
                         buttonLocking.x = buttonShopping.x - 90;
                     }
                 }


                 // The renderer and click handler are set before numItems, so every card row
                 // renders against the freshly filled lists.
                 listMap.itemRenderer = RenderDetailListItem;

                 //卡片列表点击事件
                 listMap.onClickItem.Add(ClickItemListMap);

                 listMap.numItems = x.Result.detail.Count;

                 //详情界面的名字
                 listAtlasDetailsPanel.contentPane.GetChild("Name").text = PlatformUtils.IsAtlasImageName = listAtlasDetailsPanelDetailName.text = x.Result.name;
                 //详情界面的详情
                 listAtlasDetailsPanelDetails.text = x.Result.intro;


                 //当详情有内容并且不只是两行才显示详情详情更多按钮
                 if (listAtlasDetailsPanelDetails.text.Length > 48)
                 {
                     // The threshold is a character count of the intro, not a measured line count:
                     // 48 characters keep the button hidden, 49 show it.
                     listAtlasDetailsPanelButtonMore.visible = true;
                 }
                 else
                 {
                     listAtlasDetailsPanelButtonMore.visible = false;
                 }

                 //详情界面的热度
                 listAtlasDetailsPanel.contentPane.GetChild("HeatSting").text = x.Result.viewCount.ToString() + "人观看";
                 // HeatInt shows the number of cards in the album and HeatCollect the favourite
                 // count.
                 listAtlasDetailsPanel.contentPane.GetChild("HeatInt").text = x.Result.detail.Count.ToString();
                 listAtlasDetailsPanel.contentPane.GetChild("HeatCollect").text = x.Result.favCount.ToString();
                 if (listAtlasDetailsPanelDetails.text != null)
                 {
                     // The intro is shown through a one-row list whose renderer sizes the row to
                     // the text; the scroll position is reset to the top for the new album.
                     textDetailList.itemRenderer = RenderListItemTextDetail;
                     textDetailList.numItems = 1;
                     textDetailList.scrollPane.posY = 0;
                 }

             }
             else
             {

                 if (!PlatformUtils.GetNetworkState())
                 {
                     Timers.inst.Add(0.001f, 1, param =>
                     {
                         NoNetworkPanel noNetworkPanel = new NoNetworkPanel();
                         noNetworkPanel.Show();

                     });

                 }
                 else
                 {
                     GetFail(x.Exception.GetBaseException().Message);
                 }

             }

         });


     }, TaskScheduler.FromCurrentSynchronizationContext());


    }

    /// <summary>
    /// Binds one card row of listMap with the same request ownership pattern as the album lists,
    /// using defaultDetailUrl as placeholder. When the image arrives it sets the name and three
    /// badges from the parallel lists at index: the download tip when the card's download flag is
    /// false, the lock when it is neither free nor purchased, and the card number when it can show
    /// a model. ClickItemListMap later reads these badge visibilities back as the card's state.
    /// </summary>
    void RenderDetailListItem(int index, GObject obj)
    {
        var item = obj.asButton;


        if (defaultDetailUrl == "")
        {
            defaultDetailUrl = item.icon;
        }

        // Thumb is appended here rather than when the list is built, so downLoadLink keeps the
        // bare cover URL that RenderListARCardDetail also uses.
        string url = downLoadLink[index] + PlatformUtils.Thumb;

        item.visible = url != null;

        if (url != null)
        {
            if (item.data is Request)
            {
                Request oldRequest = item.data as Request;
                if (oldRequest.Data != null)
                {
                    oldRequest.Data.UnRef();
                }
                else
                {
                    oldRequest.Cancel();
                }
            }

            item.icon = defaultDetailUrl;

            item.GetChild("icon").data = url;
            

            

            var req = new Texture2DRequest(url, item);
            item.data = req;

            req.SetCallback((Request req, bool success, long code, string error) =>
            {
                var button = req.Tag as GButton;
                if (success)
                {
                    // Texts and badges are set only for the current binding, under the same
                    // item.data check as the album lists.
                    if (button.data as Request == req)
                    {
                        req.Data.Ref();

                        FairyGUI.NTexture texture = new FairyGUI.NTexture(req.Data.Data as Texture2D);

                        button.GetChild("icon").asLoader.texture = texture;

                        button.GetChild("name").text = aRCardName[index];

                        //未下载的识别图显示下载提示
                        if (!isdownload[index])
                        {
                            item.GetChild("isDownTips").visible = true;
                        }
                        else
                        {
                            item.GetChild("isDownTips").visible = false;
                        }

                        //不免费且未购买的识别图显示锁
                        if (!isLocking[index] && !isPurchased[index])
                        {
                            item.GetChild("locking").visible = true;
                        }
                        else
                        {
                            item.GetChild("locking").visible = false;
                        }

                        //能显示模型的识别图显示编号
                        if (isShowModel[index])
                        {
                            item.GetChild("ARImageNum").visible = true;
                        }
                        else
                        {
                            item.GetChild("ARImageNum").visible = false;
                        }

                        // The number text is set even when hidden, because ImageSearchAsync later
                        // reads it from this child.
                        item.GetChild("ARImageNum").text = aRcardNum[index];

                    }
                }
                else
                {
                    // 出现错误的原因可能不是 url 不存在
                    // 有可能是 6s 超时了
                    if (error != Request.ERR_CANCELED)
                    {
                        DYQDebug.LogError("error:" + error);
                    }
                }
            }).Load(true, true, 30, true);
        }
        else
        {
            DYQDebug.LogError("index error:" + index);
        }

    }

    /// <summary>
    /// 图录详情点击识别图下载识别图详情进行扫描识别
    /// </summary>
    /// <param name="context"></param>
    void ClickItemListMap(EventContext context)
    {

        // clickItem is kept in a field because RenderListARCardDetail and ButtonImageDown later
        // find the card's index with listMap.GetChildIndex(clickItem); listMap is not made virtual
        // here, so the child index matches the index into the parallel lists.
        clickItem = (GButton)context.data;

        DYQDebug.Log(clickItem.GetChild("name").text);

        PlatformUtils.TDAA_CUSTOM("卡片名称", clickItem.GetChild("name").text);

        // The download-tip badge doubles as state: visible means the card's download flag was
        // false, and this later decides whether the download controls appear.
        isDownload = clickItem.GetChild("isDownTips").visible;

        //点击的是锁定的状态此时弹出激活提示
        if (clickItem.GetChild("locking").visible == true)
        {
            //网络错误时文博列表点击详情item图片闪退苹果
            if (ArService.IsLogin())
            {
                // A locked card opens the activation panel for a logged-in user and the login
                // prompt otherwise; the detail group is not shown in either case.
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
            // A single row is rendered; setting numItems triggers RenderListARCardDetail, which
            // does the network work.
            aRCadrDetailList.itemRenderer = RenderListARCardDetail;
            /*每次进入详情界面显示相关AR内容的时候要回到列表的最顶部*/
            aRCadrDetailList.numItems = 1;
            // ScrollToView(0) returns the detail list to its first row for each newly tapped card.
            aRCadrDetailList.ScrollToView(0);
        }
    }

    /// <summary>
    /// Sizes the single intro row to its text. The height is zeroed, the title set, and the title
    /// child's height read back; any positive height is used, so 320 gives a 320-high row, while a
    /// zero height falls back to a fixed 730.
    /// </summary>
    void RenderListItemTextDetail(int index, GObject obj)
    {
        FairyGUI.GButton item = (FairyGUI.GButton)obj;

        // Zeroing first means a row reused from a longer text is measured afresh.
        obj.height = 0;

        item.title = listAtlasDetailsPanelDetails.text;

        float totalHeight = item.GetChild("title").height;

        if (obj.height < totalHeight)
        {
            obj.height = totalHeight;
        }
        else
        {
            obj.height = 730;
        }

    }

    /// <summary>
    /// Fills the card detail row for clickItem in three stages. The row and the permissions tip are
    /// cleared first; then ResourceByLinkAsync on the card's cover URL supplies image dimensions
    /// that size the icon, and the text, tips and download button are set from the parallel lists.
    /// Finally ImageSearchAsync on the card number decides whether the model button shows. Both
    /// requests continue through one-shot timers.
    /// </summary>
    void RenderListARCardDetail(int index, GObject obj)
    {
        var item = (GButton)obj;

        //清空点击了上一个识别详情的内容于此同时隐藏点击的图片
        listAtlasDetailsPanel.contentPane.GetChild("ButtonPhtotTips").visible = false;

        item.icon = "";
        item.title = "";
        item.GetChild("details").text = "";
        item.GetChild("arCardIcon").icon = "";

        // The card index comes from the tapped item's position in listMap.
        DYQDebug.Log(downLoadLink[listMap.GetChildIndex(clickItem)]);

        var task = ArApiProvider.Instance.App.ResourceByLinkAsync(downLoadLink[listMap.GetChildIndex(clickItem)]);
        task.ContinueWith(rlt =>
            {

                Timers.inst.Add(0.001f, 1, param =>
                    {



                        if (rlt.Exception == null)
                        {

                            // The icon keeps the image's aspect at its current width: width 600
                            // with an image of 1200 by 800 gives 600 / 1200 * 800 = 400. If either
                            // dimension is 0 the icon becomes a square of the width, which keeps a
                            // zero width out of the divisor.
                            float defaultWidth = item.GetChild("icon").width;

                            float currentImageWidth = rlt.Result.width;

                            float currentImageHeight = rlt.Result.height;

                            if (currentImageWidth == 0 || currentImageHeight == 0)
                            {
                                item.GetChild("icon").height = defaultWidth;
                            }
                            else
                            {
                                item.GetChild("icon").height = defaultWidth / currentImageWidth * currentImageHeight;
                            }

                            item.GetChild("icon").SetPosition(0, 0, 0);

                            DYQDebug.Log(downLoadLink[listMap.GetChildIndex(clickItem)]);

                            // The large image uses the ThumbW suffix, unlike the Thumb suffix used
                            // in the card list.
                            item.icon = downLoadLink[listMap.GetChildIndex(clickItem)] + PlatformUtils.ThumbW;

                            item.title = aRCardName[listMap.GetChildIndex(clickItem)];

                            item.GetChild("details").text = aRcardDetail[listMap.GetChildIndex(clickItem)];

                            // The download button, tips and recognition image icon appear when the
                            // tapped card's tip badge was hidden, that is when its download flag
                            // from GetAsync was true; when the badge was visible they are all
                            // hidden.
                            if (!isDownload)
                            {
                            //隐藏下载按钮，左侧提示文字和标签

                            listAtlasDetailsPanel.contentPane.GetChild("ButtonPhtotTips").onClick.Add(() =>
                            {
                                 //跳到设置界面
                                 PermissionsState.OpenAppSettings();
                            });

                                // ButtonImageDown is attached here and detached in OnHide.
                                listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").visible = true;
                                listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").onClick.Add(ButtonImageDown);
                                item.GetChild("GroupTips").visible = true;
                                item.GetChild("arCardIcon").icon = downImageLink[listMap.GetChildIndex(clickItem)] + PlatformUtils.ThumbEWL;
                                // Row height is the sum of the visible children plus a fixed 190;
                                // the shorter layout uses only the image, title and details plus
                                // 200.
                                obj.height = item.GetChild("icon").height + item.GetChild("title").height
                        + item.GetChild("details").height + item.GetChild("tips1").height + item.GetChild("tips2").height +
                        item.GetChild("arCardIcon").height + item.GetChild("tips3").height + 190;
                            }
                            else
                            {
                                DYQDebug.Log("隐藏免费识别图相关提示");
                                listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").visible = false;
                                item.GetChild("GroupTips").visible = false;
                                obj.height = item.GetChild("icon").height + item.GetChild("title").height
                                   + item.GetChild("details").height +  200;
                            }


                            // The model button lookup runs only after the resource call succeeds,
                            // using the number text on the tapped card.
                            var searchTask = ArApiProvider.Instance.Ar.ImageSearchAsync(clickItem.GetChild("ARImageNum").text, GetPlatform, false);
                            searchTask.ContinueWith(x =>
                            {

                                Timers.inst.Add(0.001f, 1, param =>
                                {
                                    // The button and PlatformUtils.IsArImageNum are reset before
                                    // the result is checked, so a failed search leaves no model
                                    // button.
                                    listAtlasDetailsPanel.contentPane.GetChild("ButtonVR").visible = false;
                                    PlatformUtils.IsArImageNum = string.Empty;

                                    if (x.Exception == null)
                                    {

                                        // The button shows only when the resource category is
                                        // AR_MODEL and the tapped card's number badge is visible,
                                        // meaning its isVr flag was true; IsArImageNum then
                                        // carries the card number.
                                        if (x.Result.resource.cate == ResourceCate.AR_MODEL.ToString())
                                        {
                                            FairyGUI.GButton buttonVR = listAtlasDetailsPanel.contentPane.GetChild("ButtonVR").asButton;

                                            if (clickItem.GetChild("ARImageNum").visible)
                                            {

                                                buttonVR.visible = true;

                                                if (!listAtlasDetailsPanel.contentPane.GetChild("ButtonImageDown").visible)
                                                {
                                                    // Placed where the download button sits when that
                                                    // button is hidden, or 100 units to its left when it
                                                    // is shown.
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
                                        // Search failures are only logged; the model button stays
                                        // hidden from the reset above.
                                        DYQDebug.Log(x.Exception.InnerException.Message);

                                    }


                                });

                            }, TaskScheduler.FromCurrentSynchronizationContext());

                        }
                        else
                        {
                            // A failed resource call only logs, leaving the row blank as cleared
                            // above.
                            DYQDebug.Log(rlt.Exception.InnerException.Message);

                        }

                    });
            }, TaskScheduler.FromCurrentSynchronizationContext());

    }

    //下载识别图
    void ButtonImageDown(EventContext eventContext)
    {

        // Opens a confirmation prompt. Yes downloads the recognition image, decodes it into a
        // texture, subscribes ImageSaved before handing the texture and card name to
        // ScreenShotImgGloader, and disposes the prompt whether or not decoding worked. Close
        // unsubscribes ImageSaved and disposes the prompt.
        ImageDownTips imageDownTips = new ImageDownTips();

        imageDownTips.Show();


        imageDownTips.contentPane.GetChild("ButtonYes").onClick.Add(() =>
      {
          DYQDebug.Log("保存识别图");


          HttpTexture.HttpTexture httpImage = new HttpTexture.HttpTexture();

          // GetBytes returns the bytes directly, so the click handler waits for the download; the
          // URL gets the ThumbWYE suffix.
          byte[] imageData = httpImage.GetBytes(downImageLink[listMap.GetChildIndex(clickItem)] + PlatformUtils.ThumbWYE);

          // Texture2D.LoadImage resizes the texture to the decoded image, so the 0 by 0 start size
          // does not matter; it returns false when the bytes cannot be decoded.
          var texc = new Texture2D(0, 0);

          bool loaded = texc.LoadImage(imageData);
          texc.Apply();

          if (loaded)
          {
              // Subscribing before the save call means a completion raised during that call still
              // reaches ImageSaved.
              ScreenshotManager.ImageFinishedSaving += ImageSaved;
              GameObject.Find("Stage Camera").GetComponent<ScreenShotImgGloader>().ImageDownTip(texc, aRCardName[listMap.GetChildIndex(clickItem)], "数字昆仑");
              imageDownTips.Dispose();
          }
          else
          {
              imageDownTips.Dispose();
          }


      });

        imageDownTips.contentPane.GetChild("ButtonClose").onClick.Add(() =>
       {
           ScreenshotManager.ImageFinishedSaving -= ImageSaved;
           imageDownTips.Dispose();
       });


    }

    /// <summary>
    /// Unsubscribes itself at once so one save handles one result, then compares the message on the
    /// IOSScreenBrightnes component with the two fixed texts: the failure text reveals the
    /// permissions tip button, whose click opens the app settings, and the success text shows
    /// PhtotTips for two seconds.
    /// </summary>
    private void ImageSaved()
    {
        ScreenshotManager.ImageFinishedSaving -= ImageSaved;
        // The message is read from a component found by object name, so an object named 3D
        // carrying IOSScreenBrightnes must exist in the scene.
        string imageCallbackMsg = GameObject.Find("3D").GetComponent<IOSScreenBrightnes>().imageCallbackMsg;

        //保存失败的时候弹出提示提示是否是未获得相册权限导致的
        if (imageCallbackMsg == "图片保存到相册失败!")
        {
            listAtlasDetailsPanel.contentPane.GetChild("ButtonPhtotTips").visible = true;

        }

        //保存成功给出提示
        if (imageCallbackMsg == "图片保存到相册成功!")
        {
            listAtlasDetailsPanel.contentPane.GetChild("PhtotTips").visible = true;

            // A one-shot timer of 2 seconds hides the success tip again.
            Timers.inst.Add(2, 1, one =>
              {
                  listAtlasDetailsPanel.contentPane.GetChild("PhtotTips").visible = false;
              });
        }


    }

    /// <summary>
    /// Runs once per request from OnUpdate: it clears IsProviderPanel and removes itself from the
    /// update loop before anything else, then asks for the albums that the card
    /// PlatformUtils.IsARCardNum can activate and fills the three provider lists and ProviderList
    /// with them.
    /// </summary>
    private void IsGroupProvider(object objparam)
    {

        PlatformUtils.IsProviderPanel = false;
        Timers.inst.Remove(IsGroupProvider);


        DYQDebug.Log(PlatformUtils.IsARCardNum);
        // The card number is not set anywhere in this class; it is read as found in PlatformUtils.
        var task = ArApiProvider.Instance.Album.ArCard.CanActiveAlbumsByCardAsync(PlatformUtils.IsARCardNum);
        task.ContinueWith(x =>
        {

            Timers.inst.Add(0.001f, 1, param => {
                if (x.Exception == null)
                {

                    // The three provider lists are rebuilt together so each index holds one
                    // album's cover, number and name.
                    imageUrlAllProvider = new List<string>();
                    numberingAllProvider = new List<string>();
                    atlasNameProvider = new List<string>();

                    for (int i = 0; i < x.Result.Count; i++)
                    {
                        imageUrlAllProvider.Add(x.Result[i].cover + PlatformUtils.Thumb);
                        numberingAllProvider.Add(x.Result[i].num);
                        atlasNameProvider.Add(x.Result[i].name);

                    }

                    ProviderList = contentPane.GetChild("providerList").asList;


                    ProviderList.itemRenderer = RenderProviderListItem;

                    ProviderList.SetVirtual();

                    // The count comes from the result, matching the three lists just built.
                    ProviderList.numItems = x.Result.Count;

                }
                else
                {

                    if (!PlatformUtils.GetNetworkState())
                    {
                        Timers.inst.Add(0.001f, 1, param =>
                        {
                            NoNetworkPanel noNetworkPanel = new NoNetworkPanel();
                            noNetworkPanel.Show();

                        });

                    }
                    else
                    {
                        GetFail(x.Exception.GetBaseException().Message);

                        DYQDebug.Log(x.Exception.GetBaseException().Message);
                    }
                }



            });



        }, TaskScheduler.FromCurrentSynchronizationContext());

        DYQDebug.Log("激活提示跳转到选择列表");

    }

    /// <summary>
    /// Same request ownership pattern as the album renderers, with defaultProviderUrl as
    /// placeholder. In this list the title child holds the album number and the num child holds the
    /// name, as in the search list.
    /// </summary>
    void RenderProviderListItem(int index, GObject obj)
    {
        var item = obj.asButton;

        if (defaultProviderUrl == "")
        {
            defaultProviderUrl = item.icon;
        }

        var url = imageUrlAllProvider[index];
        item.visible = url != null;
        if (url != null)
        {
            if (item.data is Request)
            {
                Request oldRequest = item.data as Request;
                if (oldRequest.Data != null)
                {
                    oldRequest.Data.UnRef();
                }
                else
                {
                    oldRequest.Cancel();
                }
            }

            item.icon = defaultProviderUrl;

            item.GetChild("icon").data = url;

            item.onClick.Set((EventContext PButtonAtlas) =>
            {

                //获取进入的该图录item的编号和名称
                FairyGUI.GButton ProviderListBtn = PButtonAtlas.sender as FairyGUI.GButton;
                DYQDebug.Log("图的Num:" + ProviderListBtn.GetChild("title").text);

                PlatformUtils.TDAA_CUSTOM("图录名称", ProviderListBtn.GetChild("num").text);

                // Marks the provider path so IsProviderSuccess returns to the scan panel instead
                // of reopening an album detail.
                clickItemProviderList = true;

                // The album number goes to IsGetAsyncNum before the activation panel opens.
                PlatformUtils.IsGetAsyncNum = ProviderListBtn.GetChild("title").text;
                ToDownLoading(UIPanelType.ProviderPanel);
                DYQDebug.Log("弹出激活提示:" + ProviderListBtn.GetChild("title").text);

                DYQDebug.Log("显示要激活图录的名字：" + ProviderListBtn.GetChild("num").text);

                BasePanel providePanel = uiManager.UIPanelDict[UIPanelType.ProviderPanel];

                //激活显示图录参系数
                FairyGUI.GLoader providerGl = providePanel.contentPane.GetChild("BigImageicon").asLoader;
                FairyGUI.GLoader providerGLTwo = providePanel.contentPane.GetChild("BigImageiconTwo").asLoader;
                FairyGUI.GTextField providerGTf = providePanel.contentPane.GetChild("BigImageName").asTextField;
                FairyGUI.GTextField providerGTfTwo = providePanel.contentPane.GetChild("BigImageNameTwo").asTextField;

                // The activation panel's two image slots and two name slots get the texture
                // already loaded into this item and its name.
                providerGl.texture = providerGLTwo.texture = ProviderListBtn.GetChild("icon").asLoader.texture;

                providerGTf.text = providerGTfTwo.text = ProviderListBtn.GetChild("num").text;


            });

            var req = new Texture2DRequest(url, item);
            item.data = req;

            req.SetCallback((Request req, bool success, long code, string error) =>
            {
                var button = req.Tag as GButton;
                if (success)
                {
                    if (button.data as Request == req)
                    {
                        req.Data.Ref();

                        FairyGUI.NTexture texture = new FairyGUI.NTexture(req.Data.Data as Texture2D);
                        button.GetChild("icon").asLoader.texture = texture;
                        button.GetChild("title").text = numberingAllProvider[index];
                        button.GetChild("num").text = atlasNameProvider[index];
                    }
                }
                else
                {
                    // 出现错误的原因可能不是 url 不存在
                    // 有可能是 6s 超时了
                    if (error != Request.ERR_CANCELED)
                    {
                        DYQDebug.LogError("error:" + error);
                    }
                }
            }).Load(true, true, 30, true);
        }
        else
        {
            DYQDebug.LogError("index error:" + index);
        }

    }

    /// <summary>
    /// Acts only when the header reports ReadyToRefresh. It sets status 2 and locks the header
    /// open, refetches the first category, and one second after the result rebuilds the three lists
    /// and the vertical list. Two seconds later the header goes to status 3 at height 60, and one
    /// second after that to status 0 and closed. On failure the header is closed at once and the
    /// message is only logged.
    /// </summary>
    void OnPullDownToRefresh()
    {

        ScrollPaneHeader header = (ScrollPaneHeader)listVertical.scrollPane.header;

        if (header.ReadyToRefresh)
        {
            header.SetRefreshStatus(2);
            // LockHeader with sourceHeight keeps the header expanded while the request runs.
            listVertical.scrollPane.LockHeader(header.sourceHeight);
            var task = ArApiProvider.Instance.Album.ListAsync(null, "文博", "order", 1, 1000);
            task.ContinueWith(x =>
            {

                if (x.Exception == null)
                {
                    // Here the rebuild waits a full second instead of the next-tick delay used
                    // elsewhere.
                    Timers.inst.Add(1, 1, param =>
                    {
                        DYQDebug.Log("下拉所有推荐图录总数：" + x.Result.Count);

                        imageUrlAll = new List<string>();
                        numberingAll = new List<string>();
                        atlasName = new List<string>();

                        for (int i = 0; i < x.Result.Count; i++)
                        {
                            imageUrlAll.Add(x.Result[i].cover + PlatformUtils.Thumb);
                            numberingAll.Add(x.Result[i].num);
                            atlasName.Add(x.Result[i].name);

                        }

                        listVertical = contentPane.GetChild("ListVertical").asList;

                        listVertical.numItems = 0;

                        listVertical.itemRenderer = RenderListItemV;

                        listVertical.SetVirtual();

                        listVertical.numItems = x.Result.Count;

                        Timers.inst.Add(2, 1, param3 =>
                        {
                            header.SetRefreshStatus(3);

                            listVertical.scrollPane.LockHeader(60);

                            Timers.inst.Add(1, 1, param1 =>
                            {
                                header.SetRefreshStatus(0);
                                listVertical.scrollPane.LockHeader(0);
                            });
                        });
                    });
                }
                else
                {
                    DYQDebug.Log(x.Exception.GetBaseException().Message);
                    // Unlike the initial load, no network or login handling follows a failure
                    // here.
                    header.SetRefreshStatus(0);
                    listVertical.scrollPane.LockHeader(0);
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
    /// <summary>
    /// Horizontal counterpart of OnPullDownToRefresh with the same header sequence; the rebuild
    /// waits only for the next timer tick, and a failure closes the header and then goes to
    /// NoNetworkPanel or GetFail like the initial load.
    /// </summary>
    void OnPullDownToRefreshH()
    {

        ScrollPaneHeader header = (ScrollPaneHeader)listHorizontal.scrollPane.header;

        if (header.ReadyToRefresh)
        {
            header.SetRefreshStatus(2);
            listHorizontal.scrollPane.LockHeader(header.sourceHeight);
            var task = ArApiProvider.Instance.Album.ListAsync(null, "科普", "order", 1, 1000);
            task.ContinueWith(x =>
            {

                if (x.Exception == null)
                {
                    Timers.inst.Add(0.001f, 1, param =>
                    {

                        DYQDebug.Log("推荐图录总数：" + x.Result.Count);

                        imageUrlRecommend = new List<string>();
                        numbering = new List<string>();
                        atlasNameH = new List<string>();

                        for (int i = 0; i < x.Result.Count; i++)
                        {
                            imageUrlRecommend.Add(x.Result[i].cover + PlatformUtils.Thumb);
                            numbering.Add(x.Result[i].num);
                            atlasNameH.Add(x.Result[i].name);

                        }


                        listHorizontal = contentPane.GetChild("ListHorizontal").asList;
                        listHorizontal.itemRenderer = RenderListItemH;
                        listHorizontal.SetVirtual();
                        listHorizontal.numItems = x.Result.Count;

                        Timers.inst.Add(2, 1, param3 =>
                        {
                            header.SetRefreshStatus(3);

                            listHorizontal.scrollPane.LockHeader(60);

                            Timers.inst.Add(1, 1, param1 =>
                            {
                                header.SetRefreshStatus(0);
                                listHorizontal.scrollPane.LockHeader(0);
                            });
                        });
                    });



                }
                else
                {
                    header.SetRefreshStatus(0);
                    listHorizontal.scrollPane.LockHeader(0);

                    if (!PlatformUtils.GetNetworkState())
                    {
                        Timers.inst.Add(0.001f, 1, param =>
                        {
                            NoNetworkPanel noNetworkPanel = new NoNetworkPanel();
                            noNetworkPanel.Show();

                        });

                    }
                    else
                    {
                        GetFail(x.Exception.GetBaseException().Message);

                    }
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }

    /// <summary>
    /// Loads no data: it switches footer controller c1 to page 1, holds the footer open at its
    /// source height for two seconds, then restores page 0 and closes it.
    /// </summary>
    void OnPullUpToRefreshH()
    {
        GComponent footer = listHorizontal.scrollPane.footer;
        footer.GetController("c1").selectedIndex = 1;
        listHorizontal.scrollPane.LockFooter(footer.sourceHeight);

        Timers.inst.Add(2, 1, param =>
        {
            footer.GetController("c1").selectedIndex = 0;
            listHorizontal.scrollPane.LockFooter(0);
        });
    }

    /// <summary>
    /// Forces the vertical header open at 80 with status 1, then follows the pull-down flow if the
    /// header reports ReadyToRefresh, rebuilding imageUrlAll and numberingAll and resetting the
    /// list count after a one-second delay.
    /// </summary>
    void StartToRefresh()
    {
        ScrollPaneHeader header = (ScrollPaneHeader)listVertical.scrollPane.header;

        listVertical.scrollPane.LockHeader(80);
        header.SetRefreshStatus(1);
        if (header.ReadyToRefresh)
        {
            header.SetRefreshStatus(2);
            listVertical.scrollPane.LockHeader(header.sourceHeight);
            var task = ArApiProvider.Instance.Album.ListAsync(null, "文博", "order", 1, 1000);
            task.ContinueWith(x =>
            {

                if (x.Exception == null)
                {

                    DYQDebug.Log("所有图录总数：" + x.Result.Count);

                    Timers.inst.Add(1, 1, param =>
                      {


                          imageUrlAll = new List<string>();
                          numberingAll = new List<string>();

                          for (int i = 0; i < x.Result.Count; i++)
                          {
                              imageUrlAll.Add(x.Result[i].cover + PlatformUtils.Thumb);
                              numberingAll.Add(x.Result[i].num);

                          }

                          listVertical.numItems = x.Result.Count;

                          Timers.inst.Add(2, 1, param3 =>
                          {
                              header.SetRefreshStatus(3);

                              listVertical.scrollPane.LockHeader(60);

                              Timers.inst.Add(1, 1, param1 =>
                              {
                                  header.SetRefreshStatus(0);
                                  listVertical.scrollPane.LockHeader(0);
                              });
                          });
                      });
                }
                else
                {
                    DYQDebug.Log(x.Exception.GetBaseException().Message);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }

    /// <summary>
    /// Vertical counterpart of OnPullUpToRefreshH with the same two-second footer cycle.
    /// </summary>
    void OnPullUpToRefresh()
    {
        GComponent footer = listVertical.scrollPane.footer;
        footer.GetController("c1").selectedIndex = 1;
        listVertical.scrollPane.LockFooter(footer.sourceHeight);

        Timers.inst.Add(2, 1, param =>
        {
            footer.GetController("c1").selectedIndex = 0;
            listVertical.scrollPane.LockFooter(0);
        });
    }

    /// <summary>
    /// Treats a message containing any of the five listed phrases as a login problem: it deletes
    /// the stored member key, asks ArService.IsLoginFail, and on a true result opens LoginTips from
    /// the next timer tick. Any other message is only logged. Matching is by substring, so a phrase
    /// inside longer text still counts.
    /// </summary>
    void GetFail(string errorMsg)
    {

        if (errorMsg.IndexOf("被锁定") >= 0 || errorMsg.IndexOf("连接器") >= 0 || errorMsg.IndexOf("登陆") >= 0 || errorMsg.IndexOf("Token无效") >= 0 || errorMsg.IndexOf("令牌")>=0)
        {
            DYQDebug.Log(errorMsg);
            //清空登录的signinKey
            ArApiProvider.deleKeyMember();

            // A failure of IsLoginFail itself is only logged and no prompt opens.
            var task = ArService.IsLoginFail();

            task.ContinueWith(x =>
            {

                Timers.inst.Add(0.001f, 1, param1 =>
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

    /// <summary>
    /// Loads a texture into loader in two steps: the thumbnail URL is shown first through
    /// LoadThumbnail, then the full image replaces it on success. loader.data holds the current
    /// request and both callbacks check it, so a later LoadTexture on the same loader makes the
    /// earlier request's results ignored.
    /// </summary>
    private void LoadTexture(GLoader loader, string url, string thumburl)
    {
        // Clearing the texture first stops the previous image from showing while loading.
        loader.texture = null;

        Texture2DRequest req = new Texture2DRequest(url);
        loader.data = req;

        req.LoadThumbnail(thumburl, (Request req, Texture2D tex) =>
        {
            if (loader.data == req)
            {
                loader.texture = new NTexture(tex);
            }
        })
        .SetCallback((Request req, bool success, long code, string error) =>
        {
            // The error text is logged for the current request whether or not it succeeded.
            if (loader.data == req)
            {
                if (success)
                {
                    loader.texture = new NTexture(req.Data.Data as Texture2D);
                }
                Debug.Log("Load Texture:" + error);
            }
        });
        req.Send(10);
    }
}
