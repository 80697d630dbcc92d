// Stand-in of the Unity engine (UnityWebRequest, its factories and handlers), written from the project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest Request;
        public override bool isDone => Request.isDone;
        public override float progress => Request.downloadProgress;
    }

    // http(s) goes through HttpClient (UNITY_HOSTS maps host names to plain-HTTP addresses), file:// reads the file system.
    // The work runs on the thread pool; the result is handed over on the main thread at the start of a frame.
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient Http = new HttpClient(new HttpClientHandler { AutomaticDecompression = DecompressionMethods.All }) { Timeout = Timeout.InfiniteTimeSpan };
        private readonly List<KeyValuePair<string, string>> requestHeaders = new List<KeyValuePair<string, string>>();
        private Dictionary<string, string> responseHeaders;
        private CancellationTokenSource cancel;
        private volatile float progress;
        private bool sent;

        public UnityWebRequest(string url) { this.url = url; }

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool isDone { get; private set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public float downloadProgress => isDone ? 1f : progress;

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

        public void SetRequestHeader(string name, string value) => requestHeaders.Add(new KeyValuePair<string, string>(name, value));

        public string GetResponseHeader(string name) => responseHeaders != null && responseHeaders.TryGetValue(name, out var v) ? v : null;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { Request = this };
            if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            sent = true;
            cancel = new CancellationTokenSource();
            if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            var token = cancel.Token;
            Task.Run(async () =>
            {
                Action finish;
                try
                {
                    finish = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? await ReadFile(token) : await Fetch(token);
                }
                catch (OperationCanceledException)
                {
                    finish = () => Fail(timeout > 0 ? "Request timeout" : "Request aborted");
                }
                catch (Exception e)
                {
                    finish = () => Fail(e is HttpRequestException h && h.InnerException is System.Net.Sockets.SocketException s && s.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound
                        ? "Cannot resolve destination host" : "Cannot connect to destination host");
                }
                PlayerLoop.Post(() =>
                {
                    if (!isDone) finish();
                });
            });
            return op;
        }

        public void Abort()
        {
            if (isDone) return;
            cancel?.Cancel();
            Fail("Request aborted");
        }

        /// <summary>
        /// disposeUploadHandlerOnDispose is never read, so the upload handler is left alone here.
        /// Unity's Dispose also disposes the upload handler when that flag is set.
        /// </summary>
        public void Dispose()
        {
            cancel?.Cancel();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
        }

        private void Fail(string message)
        {
            isNetworkError = true;
            error = message;
            responseCode = 0;
            isDone = true;
        }

        private async Task<Action> ReadFile(CancellationToken token)
        {
            var path = Uri.UnescapeDataString(url.Substring(5));
            while (path.StartsWith("//")) path = path.Substring(1);
            var bytes = await File.ReadAllBytesAsync(Path.GetFullPath(path), token);
            return () => Succeed(200, new Dictionary<string, string>(), bytes);
        }

        private async Task<Action> Fetch(CancellationToken token)
        {
            var uri = MapHost(new Uri(url));
            using var message = new HttpRequestMessage(new HttpMethod(method), uri);
            if (uploadHandler != null)
                message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
            foreach (var h in requestHeaders)
                if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value)) message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            using var response = await Http.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token);
            var headers = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key, h => string.Join(", ", h.Value), StringComparer.OrdinalIgnoreCase);
            var total = response.Content.Headers.ContentLength;
            var buffer = new MemoryStream();
            using (var stream = await response.Content.ReadAsStreamAsync(token))
            {
                var chunk = new byte[81920];
                int n;
                while ((n = await stream.ReadAsync(chunk, 0, chunk.Length, token)) > 0)
                {
                    buffer.Write(chunk, 0, n);
                    if (total > 0) progress = Math.Min(1f, buffer.Length / (float)total.Value);
                }
            }
            var code = (int)response.StatusCode;
            var reason = response.ReasonPhrase;
            return () =>
            {
                Succeed(code, headers, buffer.ToArray());
                if (code >= 400) error = "HTTP/1.1 " + code + " " + reason;
            };
        }

        private void Succeed(long code, Dictionary<string, string> headers, byte[] bytes)
        {
            responseCode = code;
            responseHeaders = headers;
            downloadHandler?.Receive(bytes);
            isDone = true;
        }

        // UNITY_HOSTS: "host=127.0.0.1:port,..."; a mapped host is reached over plain HTTP at that address.
        private static Uri MapHost(Uri uri)
        {
            foreach (var entry in (Application.Env("UNITY_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                var pair = entry.Split('=', 2);
                if (pair.Length == 2 && string.Equals(pair[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
                    return new Uri("http://" + pair[1].Trim() + uri.PathAndQuery);
            }
            return uri;
        }
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler : IDisposable
    {
        private byte[] bytes;

        public byte[] data => bytes;

        internal virtual void Receive(byte[] received) { bytes = received; }

        public void Dispose() { }

        internal static T Of<T>(UnityWebRequest www) where T : DownloadHandler =>
            www.downloadHandler as T ?? throw new InvalidOperationException("The request does not have a " + typeof(T).Name);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D content;

        public Texture2D texture => content ??= Decode();

        private Texture2D Decode()
        {
            var tex = new Texture2D(0, 0);
            return data != null && tex.LoadImage(data) ? tex : null;
        }

        public static Texture2D GetContent(UnityWebRequest www) => Of<DownloadHandlerTexture>(www).texture;
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        private AssetBundle content;

        public AssetBundle assetBundle => content ??= data == null ? null : AssetBundle.FromBytes(data);

        public static AssetBundle GetContent(UnityWebRequest www) => Of<DownloadHandlerAssetBundle>(www).assetBundle;
    }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        private readonly string name;
        private AudioClip content;

        internal DownloadHandlerAudioClip(string url) { name = Path.GetFileNameWithoutExtension(url.Split('?')[0]); }

        public AudioClip audioClip => content ??= data == null ? null : new AudioClip { name = name };

        public static AudioClip GetContent(UnityWebRequest www) => Of<DownloadHandlerAudioClip>(www).audioClip;
    }

    public static class UnityWebRequestTexture
    {
        /// <summary>
        /// nonReadable is ignored, and the texture is decoded from the downloaded bytes the same
        /// way either way, unlike Unity, which uses the flag to decide whether the texture's pixels
        /// stay readable.
        /// </summary>
        public static UnityWebRequest GetTexture(string uri, bool nonReadable = false) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerTexture() };
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerAssetBundle() };
    }

    public static class UnityWebRequestMultimedia
    {
        /// <summary>
        /// audioType is ignored, and the resulting clip carries only a name taken from the URL
        /// path, with no sound data. Unity decodes the downloaded audio into the clip.
        /// </summary>
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerAudioClip(uri) };
    }
}
