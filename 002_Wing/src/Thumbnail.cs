/*
 * Image viewer that shows a thumbnail first and swaps in the full image when it arrives. load
 * creates one Texture2DRequest per call and keeps it in _loader.data, and both callbacks check it
 * so a superseded request never replaces a newer image. With IndieScene set, the panel is visible
 * at once, loads immediately and sends with Send. Otherwise it stays hidden until the list calls
 * load and Show, uses Load, and a background click hides it and cancels the current request.
 */
using System;
using UnityEngine;
using FairyGUI;
using Wing.Tools.UWebCache;

public class Thumbnail : MonoBehaviour
{
    /// <summary>
    /// Set in the Inspector when the viewer runs as its own scene rather than inside the list demo.
    /// </summary>
    public bool IndieScene = false;
    public String thumburl  = "https://images.unsplash.com/photo-1500530855697-b586d89ba3ee?ixlib=rb-1.2.1&q=80&fm=jpg&crop=entropy&cs=tinysrgb&w=200&fit=max&ixid=YOUR_UNSPLASH_IXID";
	public String url  = "https://images.unsplash.com/photo-1500530855697-b586d89ba3ee?ixlib=rb-1.2.1&q=80&fm=jpg&crop=entropy&cs=tinysrgb&w=1080&fit=max&ixid=YOUR_UNSPLASH_IXID";

	GComponent _mainView;
	GLoader _loader;
	GButton _btnRefresh;
	GTextField _progress;

    void Awake()
    {
        Application.targetFrameRate = 60;
        if (IndieScene)
        {
            CacherSettings.ShowDebugInfo = true;
        }
    }

    // Use this for initialization
    void Start () 
	{
		_mainView = this.GetComponent<UIPanel>().ui;
		_loader = _mainView.GetChild("img").asLoader;
		_progress = _mainView.GetChild("progress").asTextField;
		_btnRefresh = _mainView.GetChild("btn_refresh").asButton;
        _btnRefresh.onClick.Add(() =>
        {
            load();
        });

		_mainView.GetChild("bg").onClick.Add(()=> {
            if (!IndieScene)
            {
                _mainView.visible = false;
                Request req = _loader.data as Request;
                if (req != null)
                {
                    req.Cancel();
                }
            }
		});

		_mainView.visible = IndieScene;
		if (IndieScene)
		{
            load();
		}
	}

	public void Show()
	{
		_mainView.visible = true;
	}

    public void load()
    {
        // The refresh button stays disabled until the final callback, which re-enables it even for
        // a stale or failed request.
        _btnRefresh.enabled = false;
        _loader.texture = null;
        // The full image shown so far is released; the success callback references the new one.
        Request oldRequest = _loader.data as Request;
        if (oldRequest != null && oldRequest.Data != null)
        {
            oldRequest.Data.UnRef();
        }
        Texture2DRequest req = new Texture2DRequest(url);
        _loader.data = req;
        req.LoadThumbnail(thumburl, (request, tex) =>
        {
            if (_loader.data == request)
            {
                _loader.texture = new NTexture(tex);
                // Controller index 1 marks that only the thumbnail is shown; the full image sets
                // it back to 0.
                _mainView.GetControllerAt(0).selectedIndex = 1;
                adaptSize();
                Debug.Log("LoadThumbnail");
            }
        }).SetProgress((request, progress)=> {
            _progress.text = string.Format("{0:N2}%", progress * 100);
            Debug.Log("progress:" + progress);
        }).SetCallback((request, success, code, error) =>
        {
            if (_loader.data == request)
            {
                if (success)
                {
                    request.Data.Ref();
                    _loader.texture = new NTexture(request.Data.Data as Texture2D);
                    _mainView.GetControllerAt(0).selectedIndex = 0;
                    adaptSize();
                }
                Debug.Log("Load Texture:" + error);
            }
            _btnRefresh.enabled = true;
        });


        if (IndieScene)
        {
            req.Send();
        }
        else
        {
            req.Load();
        }
    }

    void adaptSize()
    {
        // With a 1280x720 panel, a 600x900 portrait image gets height 720 and width 480; a
        // 1080x720 image gets width 640 and height 720*640/1080 ≈ 426.7.
        if (_loader.texture.width < _loader.texture.height)
        {
            _loader.height = _mainView.height;
            _loader.width = _loader.texture.width * _loader.height / _loader.texture.height;
        }
        else
        {
            _loader.width = _mainView.width/2;
            _loader.height = _loader.texture.height * _loader.width / _loader.texture.width;
        }
    }

	void Update()
	{
		
	}
}
