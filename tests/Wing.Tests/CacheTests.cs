// The web-cache library (Wing/Tools/UWebCache) against the demo image host, and its demo scenes (--scene cache, cachetest).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using FairyGUI;
using UnityEngine;
using Wing.Tools;
using Wing.Tools.UWebCache;
using Xunit;

namespace Wing.Tests
{
    public class CacheTests
    {
        const string Shot = "https://assetstorev1-prd-cdn.unity3d.com/package-screenshot/60a0a1fa-3e7f-46be-b25d-98d25a0c6a87_scaled.jpg";
        const string Photo = "https://images.unsplash.com/photo-1500530855697-b586d89ba3ee?ixlib=rb-1.2.1&q=80&fm=jpg&crop=entropy&cs=tinysrgb&w={0}&fit=max&ixid=YOUR_UNSPLASH_IXID";
        static readonly string Thumb = string.Format(Photo, 200), Full = string.Format(Photo, 1080);

        // The library alone: a fresh data folder and the demo hosts mapped to the stand-in server, then an empty scene.
        static WebCacher Library()
        {
            Scene.Start("cachetest");
            PlayerLoop.Reset();
            return MonoSingleton<WebCacher>.Instance;
        }

        // Starts the request and waits for its answer: the source it came from, or the error.
        static string Answer(Request r, Func<Request, Request> start = null)
        {
            string answer = null;
            r.SetCallback((q, ok, code, error) => answer = ok ? q.SourceType.ToString() : error);
            (start ?? (q => q.Load()))(r);
            Scene.Until(() => answer != null);
            return answer;
        }

        static Dictionary<string, JsonElement> Index()
        {
            var json = File.ReadAllText(Path.Combine(Application.persistentDataPath, "webcache", "caches.json"));
            return JsonDocument.Parse(json).RootElement.GetProperty("files").EnumerateArray().ToDictionary(f => f.GetProperty("key").GetString());
        }

        static long FileSize(string key) => new FileInfo(Path.Combine(Application.persistentDataPath, "webcache", key)).Length;

        [Fact]
        public void RequestsComeFromOriginMemoryThenDiskAndShareOneDownload()
        {
            var cacher = Library();
            string search = NormalSingleton<DataProvider>.Instance.GetUrl("beauty", 1), ra = null, rb = null;
            var a = new Texture2DRequest(Shot).SetCallback((q, ok, c, e) => ra = q.SourceType + e).Load();
            var b = new Texture2DRequest(Shot).SetCallback((q, ok, c, e) => rb = q.SourceType + e).Load();
            Scene.Until(() => ra != null && rb != null);
            Assert.Equal(new[] { "Origin", "Origin" }, new[] { ra, rb });
            Assert.Same(a.Data, b.Data);
            Assert.Equal(640, ((Texture2D)a.Data.Data).width);
            var text = new TextRequest(search);
            var bytes = new BytesRequest(Thumb);
            Assert.Equal("Origin", Answer(text));
            Assert.Equal("Origin", Answer(bytes));
            Assert.Contains("\"results\"", (string)text.Data.Data);
            Assert.Equal(0x89, ((byte[])bytes.Data.Data)[0]);

            Assert.Equal("Memory", Answer(new Texture2DRequest(Shot)));
            cacher.MemoryCacher.Collect(true);
            var fromDisk = new TextRequest(search);
            Assert.Equal("Disk", Answer(new Texture2DRequest(Shot)));
            Assert.Equal("Disk", Answer(fromDisk));
            Assert.Equal(text.Data.Data, fromDisk.Data.Data);
            Assert.Equal("Origin", Answer(new TextRequest(search), q => q.Send()));

            // Cancel: a lone request is answered at once; one of two waiting for a load leaves the other its answer.
            Assert.Equal(Request.ERR_CANCELED, Answer(new Texture2DRequest(Full), q => q.Load().Cancel()));
            string other = null;
            new Texture2DRequest(Full).SetCallback((q, ok, c, e) => other = q.SourceType + e).Load();
            Assert.Equal(Request.ERR_CANCELED, Answer(new Texture2DRequest(Full), q => q.Load().Cancel()));
            Scene.Until(() => other != null);
            Assert.Equal("Origin", other);
            Assert.Equal("statistic info:\n\t total:11\n\t memory hit rate:0.091\n\t disk hit rate:0.182", cacher.Statistics.GetInfo());

            // Keys without the query: a URL that has none keeps its own key.
            Answer(new Texture2DRequest(Shot).SetKeyGeneratePatten(Request.KEY_PATTEN_WITHOUT_QUERY));
            Assert.Equal("Origin", Answer(new Texture2DRequest(Shot.Replace("_scaled", "_other")).SetKeyGeneratePatten(Request.KEY_PATTEN_WITHOUT_QUERY)));

            // A restart reads the disk index back.
            PlayerLoop.Run(6);
            PlayerLoop.Reset();
            Assert.Equal("Disk", Answer(new Texture2DRequest(Shot)));
        }

        [Fact]
        public void CachesCollectByExpiryAndSizeWithInfoFromHeaders()
        {
            var cacher = Library();
            var urls = new[] { Thumb, Constants.API_BASE_URL + "/media/cover/C001.png", Constants.API_BASE_URL + "/media/cover/C002.png" };
            var loads = urls.Select(u => new Texture2DRequest(u)).ToArray();
            Assert.All(loads, r => Assert.Equal("Origin", Answer(r)));
            string stale = loads[0].Key, fresh1 = loads[1].Key, fresh2 = loads[2].Key;
            PlayerLoop.Run(6);
            var index = Index();
            var now = Utils.ConvertDateTimeInt(DateTime.Now);
            Assert.InRange(index[fresh1].GetProperty("cacheinfo").GetProperty("expires").GetInt32(), now + 3590, now + 3600);
            Assert.InRange(index[stale].GetProperty("cacheinfo").GetProperty("expires").GetInt32(), now - 10, now);
            Assert.Equal(FileSize(stale), index[stale].GetProperty("size").GetInt64());

            Thread.Sleep(1100);
            try
            {
                // Memory: expired entries go; over the limit the unused half goes, data in use stays.
                cacher.MemoryCacher.Collect(false, false);
                Assert.False(cacher.MemoryCacher.HasKey(stale));
                Assert.True(cacher.MemoryCacher.HasKey(fresh1) && cacher.MemoryCacher.HasKey(fresh2));
                cacher.MemoryCacher.Get(fresh1).Ref();
                CacherSettings.MaxMemoryCacheSize = 1;
                cacher.MemoryCacher.Collect();
                Assert.True(cacher.MemoryCacher.HasKey(fresh1));
                Assert.False(cacher.MemoryCacher.HasKey(fresh2));
                CacherSettings.MaxMemoryCacheSize = 15 * 1024 * 1024;

                // A stale disk copy not taken as the answer: the server says 304, the disk copy answers, its size stays.
                Assert.Equal("Disk", Answer(new Texture2DRequest(Thumb), q => q.Load(true, true, 10, false)));
                PlayerLoop.Run(6);
                Assert.Equal(FileSize(stale), Index()[stale].GetProperty("size").GetInt64());

                // Disk: expired files go; when the rest fits nothing more goes, else the least recently used half.
                CacherSettings.MaxDiskCacheSize = FileSize(fresh1) + FileSize(fresh2);
                cacher.DiskCacher.Collect(DateTime.Now.AddSeconds(1));
                Assert.False(cacher.DiskCacher.HasKey(stale));
                Assert.True(cacher.DiskCacher.HasKey(fresh1) && cacher.DiskCacher.HasKey(fresh2));
                CacherSettings.MaxDiskCacheSize = FileSize(fresh1);
                cacher.DiskCacher.Collect(DateTime.Now);
                Assert.Single(Index());
            }
            finally
            {
                CacherSettings.MaxMemoryCacheSize = 15 * 1024 * 1024;
                CacherSettings.MaxDiskCacheSize = 50 * 1024 * 1024;
            }
        }

        // --scene cache in a new process on the same data folder (and this test's image host); its screen.
        static string Restart(string commands)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "WingPlayer.dll") + " --scene cache")
            { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.Environment["WING_API"] = WingScene.Server.BaseUrl;
            using var player = Process.Start(start);
            player.StandardInput.Write(commands);
            player.StandardInput.Close();
            var output = player.StandardOutput.ReadToEnd();
            player.WaitForExit();
            return output;
        }

        static float Real(string info) => float.Parse(Regex.Match(info, @"real memory:([\d.]+)M").Groups[1].Value, CultureInfo.InvariantCulture);

        [Fact]
        public void FeedPagesCategoriesViewerAndCacheControls()
        {
            Scene.Start("cache");
            PlayerLoop.Frame();
            WingScene.Execute("slider Main/slider_memory 100", TextWriter.Null);
            var list = (GList)Scene.Find("Main/list1");
            Func<string, bool> shown = key => list.numItems == 20 && Enumerable.Range(0, 20).All(i =>
                Scene.Text($"Main/list1/{i}") == key + " " + (i + 1) && (Scene.Find($"Main/list1/{i}").data as Request)?.Data != null);
            Scene.Until(() => shown("beauty"));
            Assert.Equal("beauty 1", Scene.Text("Main/list1/0"));
            Assert.True(Scene.Shows("text likes \"47\""));
            Assert.Equal(200, ((GLoader)Scene.Find("Main/list1/0/icon")).texture.width);
            UIHost.Pull(list, false);
            Scene.Until(() => list.numItems == 40);
            Assert.Equal("beauty 40", Scene.Text("Main/list1/39"));
            PlayerLoop.Run(2.5f);
            UIHost.Pull(list, true);
            Scene.Until(() => list.numItems == 20);

            // The viewer: the row's thumbnail at once, then the full image.
            var view = Scene.Find("Thumbnail/bg").parent;
            var image = (GLoader)Scene.Find("Thumbnail/img");
            UIHost.Click(Scene.Find("Main/list1/0"));
            Assert.True(view.visible);
            Assert.Equal("thumb", view.GetController("c1").selectedPage);
            Assert.Equal(200, image.texture.width);
            Scene.Until(() => view.GetController("c1").selectedPage == "full");
            Assert.Equal(1080, image.texture.width);
            Assert.Equal("100.00%", Scene.Text("Thumbnail/progress"));
            Scene.Click("Thumbnail/bg");
            Assert.False(view.visible);
            Scene.Click("Main/list1/0");
            Assert.Equal("full", view.GetController("c1").selectedPage);
            Assert.Equal("100.00%", Scene.Text("Thumbnail/progress"));
            Assert.Matches(@"^statistic info:\n\t total:\d+\n\t memory hit rate:0\.\d{3}$", Scene.Text("Main/txt_info"));

            // A new start answers the thumbnails from the disk cache.
            PlayerLoop.Run(6);
            Assert.Contains("disk hit rate:0.952", Restart("wait 5\nscreen\nquit\n"));

            // Memory: memory_gc collects only over the slider's limit (100 MB now); clear_memory drops all not in use.
            var memory = Scene.Text("Main/memory_info");
            Scene.Click("Main/memory_gc");
            Assert.Equal(memory, Scene.Text("Main/memory_info"));
            // Another row in the viewer releases the first full image (1080x1080, counted as 2048x2048x4), which
            // clear_memory then drops; the shown one and the rows' thumbnails are in use.
            Scene.Click("Main/list1/1");
            Scene.Until(() => image.texture?.height == 720);
            PlayerLoop.Frame();
            memory = Scene.Text("Main/memory_info");
            Scene.Click("Main/clear_memory");
            Assert.Equal(16f, Real(memory) - Real(Scene.Text("Main/memory_info")), 2);
            Assert.Equal(1080, image.texture.width);
            Assert.Equal("full", view.GetController("c1").selectedPage);

            // Disk: disk_gc drops the expired files once over the slider's limit; clear_disk drops all.
            var disk = Scene.Text("Main/disk_info");
            Scene.Click("Main/disk_gc");
            Assert.Equal(disk, Scene.Text("Main/disk_info"));
            WingScene.Execute("slider Main/slider_disk 0", TextWriter.Null);
            Scene.Click("Main/disk_gc");
            Assert.Equal("disk:0.00M", Scene.Text("Main/disk_info"));
            WingScene.Execute("slider Main/slider_disk 50", TextWriter.Null);
            WingScene.Execute("slider Main/slider_memory 15", TextWriter.Null);
            Scene.Click("Main/categories/1");
            Scene.Until(() => shown("nature"));
            Assert.NotEqual("disk:0.00M", Scene.Text("Main/disk_info"));
            Scene.Click("Main/clear_disk");
            Assert.Equal("disk:0.00M", Scene.Text("Main/disk_info"));
        }

        [Fact]
        public void CacheTestSceneRunsItsFourScenarios()
        {
            var logs = new List<string>();
            var errors = new List<string>();
            Application.LogCallback capture = (text, stack, type) =>
            {
                lock (logs) (type == LogType.Log ? logs : errors).Add(text);
            };
            Application.logMessageReceived += capture;
            try
            {
                // Paced as WingPlayer runs it: test.cs's eight 3-second waits outlast the downloads.
                Scene.Start("cachetest");
                PlayerLoop.Pace = true;
                Scene.Until(() => { lock (logs) return logs.Any(l => l.StartsWith("statistic info")); }, 40);
            }
            finally
            {
                Application.logMessageReceived -= capture;
            }
            var sources = logs.Where(l => l.StartsWith("done:")).Select(l => l.Split(',')[1] + "," + l.Split(',')[2]);
            Assert.Equal(new[] { "Origin", "Origin", "Memory", "Disk", "Disk", "Memory", "Origin", "Origin" }.Select(s => "from-" + s + ",status-True"), sources);
            Assert.Contains("testLoadLocalFile...", logs);
            Assert.Contains("thumbnail loaded", logs);
            // The error scenario's image is missing on the server: it fails from the origin, and its check holds.
            Assert.Contains(",from-Origin,status-False,code-404,", Assert.Single(errors));
            Assert.Equal("statistic info:\n\t total:11\n\t memory hit rate:0.182\n\t disk hit rate:0.182", logs.Last(l => l.StartsWith("statistic")));
        }
    }
}
