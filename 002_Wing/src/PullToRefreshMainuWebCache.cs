/*
 * Drives the main demo screen: a virtual list of images fed by DataProvider, where pulling down
 * reloads page 1 and pulling up adds the next page, plus buttons and sliders that collect, clear
 * and resize the WebCacher memory and disk caches. Each list row keeps its one current
 * Texture2DRequest in item.data. RenderListItem releases the previous request's data when a row is
 * reused, and the callbacks compare item.data with their own request so that stale results are
 * ignored. Clicking a row passes its thumb and regular urls to the shared Thumbnail panel. Update
 * rewrites the cache statistics text every frame.
 */
using UnityEngine;
using System;
using FairyGUI;
using Wing.Tools.UWebCache;
using Object = System.Object;
using Wing.Tools;

public class PullToRefreshMainuWebCache : MonoBehaviour
{
    //分类按
    string SearchKey = "beauty";

    /// <summary>
    /// Current page: a non-append Load resets it to 1, and an append Load increments it before the
    /// request is made.
    /// </summary>
    int _pageNo = 1;
    GComponent _mainView;
    GList _list1;
    /// <summary>
    /// Icon url taken once from the first row rendered, then reapplied as a placeholder every time
    /// a row is rebound.
    /// </summary>
    string _defaultUrl = "";
    GTextField _memoryInfo;
    GTextField _diskInfo;
    GTextField _textInfo;
    /// <summary>
    /// Shared viewer panel, assigned in the Inspector, that opens when a row is clicked.
    /// </summary>
    public Thumbnail thumbnai;
    void Awake()
    {
        Application.targetFrameRate = 60;

        Stage.inst.onKeyDown.Add(OnKeyDown);
        // Registers the extension class so the list header can later be cast to ScrollPaneHeader
        // in refresh and OnPullDownToRefresh.
        UIObjectFactory.SetPackageItemExtension("ui://app/Header", typeof(ScrollPaneHeader));

        CacherSettings.ShowDebugInfo = true;
    }

    /// <summary>
    /// The list count changes only when the load succeeds, so a failed page leaves the rows as they
    /// were. The done callback runs either way, which lets the header or footer unlock.
    /// </summary>
    void Load(bool append, System.Action done = null)
    {
        if (!append)
        {
            _pageNo = 1;
        }
        else
        {
            _pageNo++;
        }

        NormalSingleton<DataProvider>.Instance.Load(SearchKey, _pageNo, append, (ret) =>
        {
            if (ret)
            {
                // Setting numItems on a virtual list makes it call RenderListItem again for the
                // visible rows.
                _list1.numItems = NormalSingleton<DataProvider>.Instance.Images.Count;
            }
            else if (append)
            {
                _pageNo--;
            }

            if (done != null)
            {
                done();
            }
        });
    }

    void showInfo()
    {
        _memoryInfo.text = string.Format("raw memory:{0:N2}M, real memory:{1:N2}M",
            Utils.ByteToM(MonoSingleton<WebCacher>.Instance.MemoryCacher.GetTotalRawSize()),
            Utils.ByteToM(MonoSingleton<WebCacher>.Instance.MemoryCacher.GetTotalCacheSize()));
        _diskInfo.text = string.Format("disk:{0:N2}M",
            Utils.ByteToM(MonoSingleton<WebCacher>.Instance.DiskCacher.GetTotalCacheSize()));
        _textInfo.text = MonoSingleton<WebCacher>.Instance.Statistics.GetInfo();
    }

    private void Update()
    {
        showInfo();
    }

    void Start()
    {
        _mainView = GetComponent<UIPanel>().ui;
        _memoryInfo = _mainView.GetChild("memory_info").asTextField;
        _diskInfo = _mainView.GetChild("disk_info").asTextField;
        _textInfo = _mainView.GetChild("txt_info").asTextField;
        // The two memory buttons differ only in Collect's first argument, which is true for
        // clear_memory. For disk, disk_gc passes the current time and false, while clear_disk
        // passes null and true.
        _mainView.GetChild("memory_gc").onClick.Add(()=> {
            MonoSingleton<WebCacher>.Instance.MemoryCacher.Collect(false, true);
        });
        _mainView.GetChild("clear_memory").onClick.Add(() => {
            MonoSingleton<WebCacher>.Instance.MemoryCacher.Collect(true, true);
        });
        _mainView.GetChild("disk_gc").onClick.Add(() => {
            MonoSingleton<WebCacher>.Instance.DiskCacher.Collect(DateTime.Now, false, true);
        });
        _mainView.GetChild("clear_disk").onClick.Add(() => {
            MonoSingleton<WebCacher>.Instance.DiskCacher.Collect(null, true, true);
        });

        GSlider sliderMemory = _mainView.GetChild("slider_memory").asSlider;
        // The slider works in megabytes and the setting in bytes: a setting of 67108864 shows as
        // 64, and moving the slider to 32.5 stores 34078720.
        sliderMemory.value = (float)CacherSettings.MaxMemoryCacheSize / (1024 * 1024);
        sliderMemory.onChanged.Add(()=> {
            CacherSettings.MaxMemoryCacheSize = (int)(sliderMemory.value * 1024d * 1024d);
        });

        GSlider sliderDisk = _mainView.GetChild("slider_disk").asSlider;
        sliderDisk.value = (float)CacherSettings.MaxDiskCacheSize / (1024 * 1024);
        sliderDisk.onChanged.Add(() => {
            CacherSettings.MaxDiskCacheSize = (int)(sliderDisk.value * 1024d * 1024d);
        });

        // Picking a category replaces SearchKey with the item's text, scrolls back to the top and
        // reloads from page 1.
        _mainView.GetChild("categories").asList.onClickItem.Add((ctx) =>
        {
            GComponent item = ctx.data as GComponent;
            SearchKey = item.text;

            _list1.scrollPane.ScrollTop();

            refresh();
        });

        // A virtual list creates only the visible rows and reuses them, so RenderListItem must
        // reset every part of a row it is given.
        _list1 = _mainView.GetChild("list1").asList;
        _list1.itemRenderer = RenderListItem;
        _list1.SetVirtual();
        _list1.numItems = 0;        

        _list1.scrollPane.onPullDownRelease.Add(OnPullDownToRefresh);
        _list1.scrollPane.onPullUpRelease.Add(OnPullUpToRefresh);

        refresh();
    }

    void RenderListItem(int index, GObject obj)
    {

        GButton item = obj.asButton;
        if (_defaultUrl == "")
        {
            _defaultUrl = item.icon;
        }
        DataProvider.ImageInfo info = NormalSingleton<DataProvider>.Instance.Get(index);
        // A row with no data is hidden rather than removed, and the error is logged below.
        item.visible = info != null;
        if (info != null)
        {
            item.text = info.description;
            item.GetChild("likes").asTextField.SetVar("num", info.likes.ToString()).FlushVars();

            // A reused row may still hold an earlier request, so its data reference is released
            // here. This pairs with the Ref call in the success callback.
            if (item.data is Request)
            {
                Request oldRequest = item.data as Request;
                if (oldRequest.Data!=null)
                {
                    oldRequest.Data.UnRef();
                }
            }

            item.icon = _defaultUrl;
            // Keeps the image's aspect ratio at the row's width: a 400-wide row showing a
            // 1080x1620 image gets a height of 400*1620/1080 = 600.
            item.height = item.width * info.height / info.width;
            item.GetChild("progress").visible = false;
            // The ImageInfo is stored on the icon child, and the handler is installed with Set so
            // it replaces the one from the row's earlier use. The click therefore reads the image
            // the row shows now.
            item.GetChild("icon").data = info;
            item.onClick.Set((ctx) =>
            {
                DataProvider.ImageInfo currentInfo = (ctx.sender as GButton).GetChild("icon").data as DataProvider.ImageInfo;

                thumbnai.thumburl = currentInfo.urls.thumb;
                thumbnai.url = currentInfo.urls.regular;
                thumbnai.load();
                thumbnai.Show();
            });

            // The row button is passed along here and read back from req.Tag in both callbacks.
            Request request = new Texture2DRequest(info.urls.thumb, item).SetHeader(DataProvider.Headers);
            item.data = request;
            request.SetProgress((req, value) =>
            {
                GButton button = req.Tag as GButton;
                // Progress is drawn only while this request is still the row's current one, since
                // a reused row may already be loading a newer image.
                if (button.data as Request == req)
                {
                    GProgressBar progress = button.GetChild("progress").asProgress;
                    progress.visible = true;
                    progress.value = value * 100;
                }
            }).SetCallback((req, success, code, error) =>
            {
                GButton button = req.Tag as GButton;
                button.GetChild("progress").visible = false;

                if (success)
                {
                    if (button.data as Request == req)
                    {
                        // The texture is referenced for as long as the row shows it, and released
                        // by the UnRef above when the row is rebound.
                        req.Data.Ref();
                        NTexture ntr = new NTexture(req.Data.Data as Texture2D);
                        button.GetChild("icon").asLoader.texture = ntr;
                    }
                }
                else
                {
                    if (error!= Request.ERR_CANCELED)
                    {
                        Debug.LogError("error:" + error);
                    }
                }
            }).Load(true, true, 30);
        }
        else
        {
            Debug.LogError("index error:" + index);
        }
    }

    void OnPullDownToRefresh()
    {
        ScrollPaneHeader header = _list1.scrollPane.header as ScrollPaneHeader;
        // Only a pull past the header's threshold triggers a reload; a shorter pull just springs
        // back.
        if (header.ReadyToRefresh)
        {
            refresh();
        }
    }

    /// <summary>
    /// Header status 2 is shown while loading, with the header held at full height. When loading
    /// ends, status 3 is shown with the header held at 35, and a one-shot 2-second timer then sets
    /// status 0 and unlocks it.
    /// </summary>
    void refresh()
    {
        ScrollPaneHeader header = _list1.scrollPane.header as ScrollPaneHeader;
        header.SetRefreshStatus(2);
        _list1.scrollPane.LockHeader(header.sourceHeight);
        Load(false, () => {
            header.SetRefreshStatus(3);
            _list1.scrollPane.LockHeader(35);
            Timers.inst.Add(2, 1, (Object param2) => {
                header.SetRefreshStatus(0);
                _list1.scrollPane.LockHeader(0);
            });
        });
    }

    void OnPullUpToRefresh()
    {
        // Footer controller c1 at index 1 shows loading while the footer is held open. Index 0 and
        // the unlock follow once the next page finishes, whether it succeeded or not.
        GComponent footer = _list1.scrollPane.footer;
        footer.GetController("c1").selectedIndex = 1;
        _list1.scrollPane.LockFooter(footer.sourceHeight);

        Load(true, () => {
            footer.GetController("c1").selectedIndex = 0;
            _list1.scrollPane.LockFooter(0);
        });
    }

    void OnKeyDown(EventContext context)
    {
        if (context.inputEvent.keyCode == KeyCode.Escape)
        {
            Application.Quit();
        }
    }
}
