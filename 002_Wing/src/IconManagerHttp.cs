/*
 * Loads textures from URLs one request at a time and caches them as reference-counted FairyGUI
 * NTextures keyed by URL. LoadIcon queues a request and, if no loader is running, starts Run,
 * which drains the queue, serving cached URLs at once and fetching the rest with
 * UnityWebRequestTexture while PlatformUtils.Downloading stays true. FreeIdleIcons wakes every
 * POOL_CHECK_TIME seconds and disposes unreferenced textures once the pool grows past
 * MAX_POOL_SIZE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Networking;

/// <summary>
/// One queued request: the URL to load and the callbacks for its outcome, either of which may be
/// null.
/// </summary>
class LoadItemHttp
{
    public string url;
    public LoadCompleteCallbackHttp onSuccess;
    public LoadErrorCallbackHttp onFail;
}
public class IconManagerHttp : MonoBehaviour
{

    static IconManagerHttp _instance;
    // Use this for initialization
    void Awake()
    {
        // The queue and pool are created here, and AddComponent runs Awake at once, so they exist
        // before any LoadIcon call made through inst.
        _items = new List<LoadItemHttp>();
        _pool = new Hashtable();

        StartCoroutine(FreeIdleIcons());
    }

    public static IconManagerHttp inst
    {
        get
        {
            // Created on first access and kept across scene loads, so all callers share one queue
            // and one pool.
            if (_instance == null)
            {
                GameObject go = new GameObject("IconManagerHttp");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<IconManagerHttp>();
            }

            return _instance;
        }
    }
    public const int POOL_CHECK_TIME = 30;
    public const int MAX_POOL_SIZE = 10;

    List<LoadItemHttp> _items;
    bool _started;
    Hashtable _pool;

    /// <summary>
    /// 加载图片包括 URL 形式 http:// file:// Resources 本地文件的路径
    /// </summary>
    /// <param name="url"></param>
    /// <param name="onSuccess"></param>
    /// <param name="onFail"></param>
    /// 
    public void LoadIcon(string url, LoadCompleteCallbackHttp onSuccess, LoadErrorCallbackHttp onFail)
    {
        // A request added while Run is waiting on a download is picked up by that same loop, so
        // only one loader runs at a time.
        LoadItemHttp li = new LoadItemHttp();
        li.url = url;
        li.onSuccess = onSuccess;
        li.onFail = onFail;
        _items.Add(li);

        if (!_started)
            StartCoroutine(Run());
    }
    void IORun() {
        _started = true;
        PlatformUtils.Downloading = true;
        LoadItemHttp item = null; ;
        while (_items.Count > 0)
        {
            item = _items[0];
            _items.RemoveAt(0);
            if (_pool.ContainsKey(item.url))
            {

                FairyGUI.NTexture texture = (FairyGUI.NTexture)_pool[item.url];
                texture.refCount++;

                if (item.onSuccess != null)
                    item.onSuccess(texture);
            }
            else
            {
                string url = item.url;
                FairyGUI.NTexture texture = new FairyGUI.NTexture(LoadImageByte(url));
                texture.refCount++;
                _pool[item.url] = texture;

                if (item.onSuccess != null)
                    item.onSuccess(texture);
            }
        }
        _started = false;
        PlatformUtils.Downloading = false;
    }
    IEnumerator Run()
    {
        // StartCoroutine runs this synchronously up to the first yield, so _started is already
        // true when LoadIcon returns.
        _started = true;
        PlatformUtils.Downloading = true;
        while (_items.Count > 0)
        {
            LoadItemHttp item = _items[0];
            _items.RemoveAt(0);
            // A cache hit counts one more reference on the pooled texture and passes that same
            // object to onSuccess.
            if (_pool.ContainsKey(item.url))
            {

                FairyGUI.NTexture texture = (FairyGUI.NTexture)_pool[item.url];
                texture.refCount++;

                if (item.onSuccess != null)
                    item.onSuccess(texture);
            }
            else
            {
                string url = item.url;
                using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
                {
                    yield return uwr.SendWebRequest();
                    // Transport and HTTP failures both report uwr.error to onFail and put nothing
                    // in the pool, so a later request for the same URL fetches it again.
                    if (uwr.isNetworkError || uwr.isHttpError)
                    {
                        DYQDebug.Log(uwr.error);
                        if (item.onFail != null)
                        {
                            item.onFail(uwr.error);
                        }
                    }
                    else
                    {
                        Texture2D texture2D = DownloadHandlerTexture.GetContent(uwr);
                        // A successful response that still yields no texture is reported through
                        // onFail with the same error text.
                        if (texture2D == null)
                        {
                            DYQDebug.Log(uwr.error);
                            if (item.onFail != null)
                            {
                                item.onFail(uwr.error);
                            }
                        }
                        else
                        {
                            FairyGUI.NTexture texture = new FairyGUI.NTexture(texture2D);
                            texture.refCount++;
                            _pool[item.url] = texture;

                            if (item.onSuccess != null)
                                item.onSuccess(texture);
                        }

                    }

                }

            }
        }
        _started = false;
        PlatformUtils.Downloading = false;
    }
    IEnumerator FreeIdleIcons()
    {
        yield return new WaitForSeconds(POOL_CHECK_TIME);

        // Example: with 13 pooled textures, unreferenced ones are disposed in enumeration order
        // until the count reaches MAX_POOL_SIZE - 2 = 8, so at most 5 go; referenced textures stay
        // even if the pool remains above 10.
        int cnt = _pool.Count;
        if (cnt > MAX_POOL_SIZE)
        {
            ArrayList urls = null;

            IDictionaryEnumerator e = _pool.GetEnumerator();
            while (e.MoveNext())
            {
                string url = (string)e.Key;
                FairyGUI.NTexture texture = (FairyGUI.NTexture)e.Value;
                if (texture.refCount == 0)
                {
                    if (urls == null)
                        urls = new ArrayList();

                    urls.Add(url);
                    texture.Dispose();
                    cnt--;

                    if (cnt <= (MAX_POOL_SIZE - 2))
                        break;
                }
            }

            // Keys are removed only after enumeration ends, because a Hashtable cannot be changed
            // while it is being enumerated.
            if (urls != null)
            {
                foreach (string url in urls)
                    _pool.Remove(url);
            }
        }
        // Starting a fresh coroutine schedules the next check, so the sweep repeats for the life
        // of the object.
        StartCoroutine(FreeIdleIcons());
    }
    private Texture2D LoadImageByte(string path)
    {
        Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read);

        stream.Seek(0, SeekOrigin.Begin);

        byte[] bytes = new byte[stream.Length];

        stream.Read(bytes, 0, bytes.Length);

        stream.Close();

        stream.Dispose();

        Texture2D tex = new Texture2D(0, 0);

        ImageConversion.LoadImage(tex, bytes);

        return tex;

    }

}
