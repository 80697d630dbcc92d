using System.Linq;
using UnityEngine;
using Wing.Tools;
using Wing.Tools.UWebCache;
using Xunit;
namespace Wing.Tests
{
    public class ZzScratch9
    {
        [Fact]
        public void DiskCancels()
        {
            Scene.Start("cachetest"); PlayerLoop.Reset();
            var c = MonoSingleton<WebCacher>.Instance;
            var urls = Enumerable.Range(0, 6).Select(i => "https://images.unsplash.com/photo-x" + i + "?w=1080").ToArray();
            int n = 0;
            foreach (var u in urls) new Texture2DRequest(u).SetCallback((q, ok, code, e) => n++).Load();
            Scene.Until(() => n == 6);
            c.MemoryCacher.Collect(true);
            var reqs = urls.Take(5).Select(u => new Texture2DRequest(u).SetCallback((q, ok, code, e) => System.Console.WriteLine("ans " + q.SourceType + e)).Load()).ToArray();
            PlayerLoop.Frame();
            foreach (var r in reqs) r.Cancel();
            PlayerLoop.Run(1);
            string last = null;
            new Texture2DRequest(urls[5]).SetCallback((q, ok, code, e) => last = q.SourceType + e).Load();
            PlayerLoop.RunUntil(() => last != null, 3);
            System.Console.WriteLine("LAST " + last);
        }
    }
}
