// Stand-in of the AR back end (REST API, media CDN, EasyAR's cloud recognition) and of the demo image host
// (unsplash.com, images.unsplash.com, assetstorev1-prd-cdn.unity3d.com): an in-process Kestrel server.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ArServer
{
    public sealed partial class ServerHost : IDisposable
    {
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly DateTimeOffset Started = DateTimeOffset.FromUnixTimeSeconds(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        WebApplication app;
        Media media;

        public string BaseUrl { get; private set; }
        public Store Store { get; private set; }

        public static ServerHost Start(string urls = "http://127.0.0.1:0", string cardsDir = null)
        {
            var h = new ServerHost();
            h.Store = new Store(Path.Combine(Path.GetDirectoryName(typeof(ServerHost).Assembly.Location), "seed.json"));
            h.media = new Media(h.Store);
            var b = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            b.Logging.ClearProviders();
            b.Services.AddSingleton<IHostLifetime, HostedInProcess>();
            b.WebHost.UseUrls(urls);
            h.app = b.Build();
            h.MapApi();
            h.MapMedia();
            // On the pool: the caller may be the engine's main thread, whose posts wait for its next frame.
            Task.Run(() => h.app.StartAsync()).GetAwaiter().GetResult();
            var url = h.app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            h.BaseUrl = url.Replace("://0.0.0.0", "://127.0.0.1").Replace("://[::]", "://localhost").Replace("://+", "://localhost").Replace("://*", "://localhost").TrimEnd('/');
            if (cardsDir != null)
            {
                Directory.CreateDirectory(cardsDir);
                foreach (var c in h.Store.Cards) File.WriteAllBytes(Path.Combine(cardsDir, c.num + ".png"), h.media.Get("/media/rec/" + c.num + ".png"));
            }
            return h;
        }

        public void Dispose()
        {
            Task.Run(() => app.StopAsync()).GetAwaiter().GetResult();
            Task.Run(() => app.DisposeAsync().AsTask()).GetAwaiter().GetResult();
        }

        // Leaves Ctrl+C and SIGTERM to the process that hosts the server.
        sealed class HostedInProcess : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken token) => Task.CompletedTask;
            public Task StopAsync(CancellationToken token) => Task.CompletedTask;
        }

        string Url(string path) => BaseUrl + path;

        void MapMedia()
        {
            app.MapGet("/media/{kind}/{file}", (HttpContext http, string kind, string file) =>
                Serve(http, media.Get("/media/" + kind + "/" + file), 3600));
            app.MapPost("/api/cloud/recognize", async (HttpContext http) =>
            {
                var ms = new MemoryStream();
                await http.Request.Body.CopyToAsync(ms);
                return Results.Text(JsonSerializer.Serialize(new { target = media.Recognize(ms.ToArray()) }), "application/json");
            });
            // Demo image host (the web-cache demos): a paged photo search and the photos it names.
            app.MapGet("/napi/search/photos", (string query, int? per_page, int? page) =>
            {
                // Every query yields the same 60 results, unlike a real photo search, whose total
                // depends on the query. Each photo's URL leads back to this server's /photo-{id}
                // route.
                int size = Math.Max(1, per_page ?? 20), p = Math.Max(1, page ?? 1), total = 60, key = Media.Hash(query ?? "");
                var results = Enumerable.Range((p - 1) * size, Math.Max(0, Math.Min(size, total - (p - 1) * size))).Select(i =>
                {
                    var id = key.ToString("x8") + "-" + i;
                    var (w, h) = Media.PhotoSize(id);
                    string photo(int pw) => "https://images.unsplash.com/photo-" + id + "?fm=png&w=" + pw;
                    return new { id, description = (query ?? "") + " " + (i + 1), urls = new { thumb = photo(200), small = photo(400), regular = photo(1080) }, likes = key % 97 + i, width = w, height = h };
                });
                return Results.Text(JsonSerializer.Serialize(new { total, total_pages = (total + size - 1) / size, results }, Json), "application/json; charset=utf-8");
            });
            app.MapGet("/photo-{id}", (HttpContext http, string id, int? w) => Serve(http, media.Photo(id, w ?? 0), 0));
            app.MapGet("/package-screenshot/{file}", (HttpContext http, string file) => Serve(http, media.Photo(file, 640), 0));
        }

        // Media reply with cache validators; If-None-Match with the same ETag answers 304.
        static IResult Serve(HttpContext http, byte[] bytes, int maxAge)
        {
            if (bytes == null) return Results.NotFound();
            var etag = "\"" + Convert.ToHexString(MD5.HashData(bytes), 0, 8).ToLowerInvariant() + "\"";
            var headers = http.Response.Headers;
            headers.ETag = etag;
            headers.LastModified = Started.ToString("R");
            headers.CacheControl = "public, max-age=" + maxAge;
            if (http.Request.Headers.IfNoneMatch == etag) return Results.StatusCode(304);
            var path = http.Request.Path.Value.Split('!')[0];
            var type = path.EndsWith(".mp3") ? "audio/mpeg" : path.EndsWith(".mp4") ? "video/mp4" : path.StartsWith("/media/bundle/") ? "application/octet-stream" : "image/png";
            if (type == "image/png") return Results.Bytes(bytes, type);
            // Card content (bundles, mp3, mp4) comes in 8 parts 50 ms apart, so a download's progress can be seen.
            http.Response.ContentLength = bytes.Length;
            return Results.Stream(async body =>
            {
                for (int i = 0, n = bytes.Length; i < 8; i++)
                {
                    await body.WriteAsync(bytes.AsMemory(i * n / 8, (i + 1) * n / 8 - i * n / 8));
                    await body.FlushAsync();
                    await Task.Delay(50);
                }
            }, type);
        }
    }
}
