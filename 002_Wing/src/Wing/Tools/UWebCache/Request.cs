/*
 * Describes one web load: URL, method, query, headers, body, callbacks and cache options.
 * Subclasses turn the response into a typed object. Settings are chained through the Set methods;
 * Load or Send then builds the full URL and the cache key and hands the request to
 * WebCacher.Instance. Results come back through the internal OnProgress and OnCallback. Each
 * subclass picks the UnityWebRequest kind in CreateWebRequest and the result object in GetData,
 * for bytes, text, textures, audio clips and asset bundles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;

namespace Wing.Tools.UWebCache
{
    public abstract class Request
    {
        public const string ERR_CANCELED = "Request aborted";
        public const string ERR_INVALID_URL = "Invalid url";
        public const string KEY_PATTEN_DEFAULT = ".*";
        public const string KEY_PATTEN_WITHOUT_QUERY = @"(.*)\?.*";

        /// <summary>
        /// Holds the cached or decoded result before OnCallback runs; MemoryCacher.Dispatch fills
        /// it from memory.
        /// </summary>
        public RequestData Data;
        private int _timeout = 10;

        //to avoid the same request load twice.
        private bool _loading;
        private bool _memoryCache = true;
        private bool _diskCache = true;
        /// <summary>
        /// Load sets all three cache flags; Send turns both caches off.
        /// </summary>
        private bool _diskCacheAsResponse = true;

        private string _fullUrl = "";
        private object _tag;
        private string _key = "";
        private string _url = "";
        private string _method = "GET";

        private ESourceType _sourceType;
        private byte[] _responseRaw;
        private Type _targetType;
        private RequestEventHandler _callback;
        private RequestProgressEventHandler _progress;

        private string _keyGeneratePatten = KEY_PATTEN_DEFAULT;

        /// <summary>
        /// Shared counter behind RequestID; each new request takes the next value, starting at 1.
        /// </summary>
        private static long _srid = 0;
        private long _rid = 0;

        private Dictionary<string, object> _query; //://URL RESTFul query params
        private Dictionary<string, object> _header;
        private byte[] _body;

        /// <summary>
        /// Subclasses convert a finished web request into an object of TargetType.
        /// </summary>
        public abstract object GetData(UnityWebRequest webRequest);

        #region getter
        public int Timeout
        {
            get { return _timeout; }
        }

        public object Tag
        {
            get { return _tag; }
        }

        public bool MemoryCache
        {
            get { return _memoryCache;}
        }

        public bool DiskCache
        {
            get { return _diskCache; }
        }

        public bool DiskCacheAsResponse
        {
            get { return _diskCacheAsResponse; }
        }

        public ESourceType SourceType
        {
            get { return _sourceType; }
            internal set { _sourceType = value; }
        }

        public byte[] ResponseRaw
        {
            get{return _responseRaw;}
            internal set{_responseRaw = value; }
        }

        public Type TargetType
        {
            get { return _targetType; }
        }

        public long RequestID
        {
            get { return _rid; }
        }

        public Dictionary<string,object> Query
        {
            get { return _query; }
        }

        public Dictionary<string, object> Header
        {
            get { return _header; }
        }

        public string FullUrl
        {
            get { return _fullUrl; }
        }

        public string Key
        {
            get { return _key; }
        }

        public string Url
        {
            get { return _url; }
        }

        public string Method
        {
            get { return _method; }
        }

        public byte[] Body
        {
            get { return _body; }
        }

        #endregion

        /// <summary>
        /// The key is not computed here; it stays empty until Load runs.
        /// </summary>
        public Request(string url, Type targetType, object tag=null, string method="GET")
        {
            _rid = ++_srid;
            this._url = url;
            this._method = method;
            this._targetType = targetType;
            this._tag = tag;
        }

        public string KeyGeneratePatten
        {
            get { return _keyGeneratePatten; }
        }

        public Request SetKeyGeneratePatten(string patten)
        {
            _keyGeneratePatten = patten;
            return this;
        }

        public Request SetQuery(Dictionary<string,object> query)
        {
            _query = query;
            return this;
        }

        public Request SetHeader(Dictionary<string, object> header)
        {
            _header = header;
            return this;
        }

        public Request SetBody(byte[] body)
        {
            _body = body;
            return this;
        }

        public Request SetCallback(RequestEventHandler callback)
        {
            this._callback = callback;
            return this;
        }

        public Request SetProgress(RequestProgressEventHandler progress)
        {
            this._progress = progress;
            return this;
        }

        public virtual Request Cancel()
        {
            WebCacher.Instance.Stop(this);
            return this;
        }

        public virtual Request Send(int timeout = 10)
        {
            // Send bypasses both the memory and the disk cache and leaves the disk-as-response
            // flag on.
            return this.Load(false,false,timeout,true);
        }

        public virtual Request Load(bool memoryCache = true, bool diskCache = true,int timeout = 10, bool diskCacheAsResp= true)
        {
            // A request that is already loading is returned unchanged; OnCallback clears the flag
            // so the same object can be loaded again.
            if (_loading)
                return this;

            _loading = true;
            _timeout = timeout;
            // The full URL must be built before the key, because the key is hashed from it
            // together with the method.
            _fullUrl = GetFullUrl(_url, Query);
            _key = GetKey(FullUrl, Method, KeyGeneratePatten);
            this._memoryCache = memoryCache;
            this._diskCache = diskCache;
            this._diskCacheAsResponse = diskCacheAsResp;
            WebCacher.Instance.Request(this);
            return this;
        }

        internal Request OnCallback(bool success, long code, string error)
        {
            // Subclasses set Data.MemorySize here, before user code sees the result.
            this.CalculateMemorySize();
            if (this._callback != null)
            {
                this._callback(this, success, code, error);
            }
            _loading = false;
            return this;
        }

        internal Request OnProgress(float progress)
        {
            if (this._progress != null)
            {
                this._progress(this, progress);
            }
            return this;
        }

        protected virtual void CalculateMemorySize() {
        }

        internal virtual UnityWebRequest CreateWebRequest(string url)
        {
            // The base request buffers the whole body; subclasses override this for texture, audio
            // and bundle downloads.
            var ret = new UnityWebRequest(url);
            ret.downloadHandler = new DownloadHandlerBuffer();
            return ret;
        }

        /// <summary>
        /// Turns a URL and a method into a cache key. The regex picks the part of the URL to keep:
        /// the whole match when the pattern has no capture group, otherwise the first group. When
        /// the pattern does not match, an error is logged and the whole input is used.
        /// </summary>
        public static string GetKey(string input, string method,string regexPatten = KEY_PATTEN_DEFAULT)
        {
            Regex regex = new Regex(regexPatten);
            var match = regex.Match(input);
            if (match.Success && match.Groups.Count>0)
            {
                if (match.Groups.Count == 1)
                {
                    input = match.Groups[0].Value;
                }
                else
                {
                    input = match.Groups[1].Value;
                }
            }
            else
            {
                Debug.LogError("invild key patten:" + regexPatten);
            }
            // The kept text plus "_m_" and the method is hashed as h*31+c starting from 17,
            // wrapping on overflow; a first character "h" (104) gives 17*31+104=631. Different
            // methods on one URL therefore get different keys.
            return (input + "_m_"+method).Aggregate(17, (h, c) => unchecked(h * 31 + c)).ToString();
        }

        public static string GetFullUrl(string url, Dictionary<string,object> query)
        {
            if (query == null || query.Count == 0)
                return url;

            var urlBuilder = new StringBuilder(url);
            var o = url.Contains("?") ? 1 : 0;
            foreach (var kv in query)
            {
                if (o == 0)
                {
                    urlBuilder.Append("?");
                }
                else
                {
                    urlBuilder.Append("&");
                }
                o++;
                urlBuilder.Append($"{UnityWebRequest.EscapeURL(kv.Key)}={UnityWebRequest.EscapeURL(kv.Value.ToString())}");
            }
            return urlBuilder.ToString();
        }
    }


    //for load text,json,binary
    public class BytesRequest : Request
    {
        public BytesRequest(string url,object tag=null,string method="GET") : base(url, typeof(byte[]), tag,method)
        {
        }

        public override object GetData(UnityWebRequest webRequest)
        {
            if (webRequest != null && webRequest.downloadHandler != null)
                return webRequest.downloadHandler.data;

            return null;
        }
    }

    
    //for load text,json,binary
    public class TextRequest : Request
    {
        private Encoding _encoding = Encoding.UTF8;

        public TextRequest(string url, object tag = null, string method = "GET", Encoding encoding=null) : base(url, typeof(string), tag, method)
        {
            // A null encoding falls back to CacherSettings.DefaultEncoding, replacing the UTF-8
            // default of the field.
            _encoding = encoding != null ? encoding : CacherSettings.DefaultEncoding;
        }

        public override object GetData(UnityWebRequest webRequest)
        {
            if (webRequest != null && webRequest.downloadHandler != null)
                return _encoding.GetString(webRequest.downloadHandler.data);

            return null;
        }
    }
    
    //image loader
    public class Texture2DRequest : Request
    {
        /// <summary>
        /// Thumbnail request stored by SetThumbnail and started from Load.
        /// </summary>
        private Texture2DRequest _thumbRequest;
        private RequestThumbnailEventHandler _onloadThumbnail;
        private bool _readable;

        public Texture2DRequest(string url, object tag = null, string method = "GET", bool readable = false) :base(url,typeof(Texture2D),tag,method)
        {
            this._readable = readable;
        }

        /// <summary>
        /// Starts loading a thumbnail at once and calls back with its texture only while this
        /// request has no Data yet, so a full image that has already arrived is not replaced by the
        /// thumbnail.
        /// </summary>
        public Texture2DRequest LoadThumbnail(string url, RequestThumbnailEventHandler callback, string method = "GET")
        {
            if (!Utils.CheckUrl(url))
            {
                Debug.LogError("invaild url:" + url);
                return this;
            }

            var thumbRequest = new Texture2DRequest(url, null, method);
            thumbRequest.SetCallback((req, success, code, error) => {
                if (this.Data == null && req.Data != null && callback != null)
                {
                    callback(this, req.Data.Data as Texture2D);
                };
            });
            thumbRequest.Load();

            return this;
        }

        public Texture2DRequest SetThumbnail(string url, RequestThumbnailEventHandler callback, string method = "GET")
        {
            _onloadThumbnail = callback;
            if (!Utils.CheckUrl(url))
            {
                Debug.LogError("invaild url:" + url);
                // With an invalid URL the callback is still stored, and the thumbnail request set
                // earlier is returned, which may be null.
                return _thumbRequest;
            }

            this._thumbRequest = new Texture2DRequest(url, null, method);
            this._thumbRequest.SetCallback((req, success, code, error) => {
                if (this.Data == null && req.Data != null && _onloadThumbnail != null)
                {
                    _onloadThumbnail(this, req.Data.Data as Texture2D);
                };
            });
            // Returns the thumbnail request rather than this one, so further chained calls apply
            // to the thumbnail.
            return _thumbRequest;
        }

        public override Request Load(bool memoryCache = true, bool diskCache = true, int timeout = 10, bool diskCacheAsResp =true)
        {
            // The thumbnail loads only when the full image's key is not already in the memory
            // cache, and it uses the same cache options.
            if (_thumbRequest != null && !WebCacher.Instance.MemoryCacher.HasKey(this.Key))
            {
                _thumbRequest.Load(memoryCache, diskCache,timeout,diskCacheAsResp);
            }

            return base.Load(memoryCache, diskCache,timeout, diskCacheAsResp);
        }

        protected override void CalculateMemorySize()
        {
            base.CalculateMemorySize();
            if (this.Data != null)
            {
                var tex = this.Data.Data as Texture2D;
                if (tex != null)
                {
                    // Memory is estimated on power-of-two dimensions: a 300x200 RGBA32 texture
                    // counts as 512*256*4 = 524288 bytes, and other formats count 3 bytes per
                    // pixel. Here w holds the padded pixel count.
                    var h = Mathf.NextPowerOfTwo(tex.height);
                    var w = Mathf.NextPowerOfTwo(tex.width) * h;
                    switch (tex.format)
                    {
                        case TextureFormat.RGBA32:
                        case TextureFormat.ARGB32:
                        case TextureFormat.BGRA32:
                            this.Data.MemorySize = (w * 4);
                            break;
                        default:
                            this.Data.MemorySize = (w * 3);
                            break;
                    }
                }
            }
        }

        internal override UnityWebRequest CreateWebRequest(string url)
        {
            // readable decides whether the texture's pixels stay accessible from script after
            // loading.
            return UnityWebRequestTexture.GetTexture(url, _readable);
        }

        public override object GetData(UnityWebRequest webRequest)
        {
            if (webRequest != null)
                return DownloadHandlerTexture.GetContent(webRequest);

            return null;
        }
    }
    
    //audio loader
    public class AudioClipRequest : Request
    {
        /// <summary>
        /// MPEG unless the constructor says otherwise; it tells Unity how to decode the clip.
        /// </summary>
        private AudioType _audioType = AudioType.MPEG;

        public AudioClipRequest(string url, object tag = null, string method = "GET", AudioType audioType= AudioType.MPEG) : base(url, typeof(AudioClip), tag, method)
        {
            this._audioType = audioType;
        }

        internal override UnityWebRequest CreateWebRequest(string url)
        {
            return UnityWebRequestMultimedia.GetAudioClip(url, _audioType);
        }

        public override object GetData(UnityWebRequest webRequest)
        {
            if (webRequest != null)
                return DownloadHandlerAudioClip.GetContent(webRequest);

            return null;
        }
    }

    
    //assetbundle loader
    public class AssetBundleRequest : Request
    {
        public AssetBundleRequest(string url, object tag = null, string method = "GET") : base(url, typeof(AssetBundle), tag, method)
        {

        }

        internal override UnityWebRequest CreateWebRequest(string url)
        {
            return UnityWebRequestAssetBundle.GetAssetBundle(url);
        }

        public override object GetData(UnityWebRequest webRequest)
        {
            if (webRequest != null)
                return DownloadHandlerAssetBundle.GetContent(webRequest);

            return null;
        }
    }
}
