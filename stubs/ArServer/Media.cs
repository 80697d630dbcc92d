// Stand-in of the AR back end's media storage (its CDN) and of the demo image host: covers, recognition images,
// pictures, placeholder asset bundles and mp3/mp4 placeholders, all generated at start (no binary files in git).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using StbImageSharp;
using StbImageWriteSharp;

namespace ArServer
{
    public sealed class Res
    {
        public string Num, Name, Path, Cate, Suffix;
        public int W, H;
        public byte[] Bytes, Rgb;
    }

    public sealed class Media
    {
        public readonly Dictionary<string, Res> ByPath = new Dictionary<string, Res>();
        readonly ConcurrentDictionary<string, byte[]> scaled = new ConcurrentDictionary<string, byte[]>();
        static readonly Dictionary<string, int> Widths = new Dictionary<string, int> { { "thumb", 160 }, { "w800", 800 }, { "w512", 512 }, { "w256", 256 } };

        public Media(Store store)
        {
            int k = 0;
            foreach (var a in store.Seed.albums)
            {
                int hue = a.num.Sum(ch => ch) * 47;
                Image("/media/album/" + a.num + ".png", "R" + a.num, 480, 320, (x, y) => Hsv(hue + x / 8, 0.6, y / 20 % 2 == 0 ? 0.9 : 0.75));
                foreach (var c in a.cards)
                {
                    int i = k++, h = i * 67;
                    Image("/media/cover/" + c.num + ".png", "R" + c.num + "C", 400, 300, (x, y) => Hsv(h + y / 6, 0.5, (x + y) / 24 % 2 == 0 ? 0.95 : 0.8));
                    int cell = 16 + 8 * (i % 3), r = 40 + 12 * (i % 4);
                    Image("/media/rec/" + c.num + ".png", "R" + c.num + "T", 256, 256, (x, y) =>
                        (x - 128) * (x - 128) + (y - 128) * (y - 128) < r * r ? Hsv(h + 180, 1, 1)
                        : Hsv(h, 0.8, (x / cell + y / cell + i) % 2 == 0 ? 1 : 0.45));
                    if (c.audio) Blob("/media/audio/" + c.num + ".mp3", "R" + c.num + "A", "AUDIO", Placeholder("ID3\u0003\0\0\0\0\0\0", i, 2048));
                    if (c.cate == "AR_MODEL") Blob("/media/bundle/model_" + c.num.ToLowerInvariant(), "R" + c.num + "M", c.cate, Bundle("model_" + c.num.ToLowerInvariant(), c.model));
                    else if (c.cate == "IMAGE") Image("/media/image/" + c.num + ".png", "R" + c.num + "M", 480, 360, (x, y) => Hsv(h + (int)Math.Sqrt((x - 240) * (x - 240) + (y - 180) * (y - 180)), 0.7, 0.9));
                    else Blob("/media/video/" + c.num + ".mp4", "R" + c.num + "M", c.cate, Placeholder("\0\0\0\u0018ftypmp42\0\0\0\0mp42isom", i, 4096));
                }
            }
        }

        // The content a card shows: its bundle, picture or video.
        public Res Content(SeedCard c) => ByPath.Values.First(r => r.Num == "R" + c.num + "M");

        public Res Find(string num, string link)
        {
            if (!string.IsNullOrEmpty(num)) return ByPath.Values.FirstOrDefault(r => r.Num == num);
            if (string.IsNullOrEmpty(link)) return null;
            var path = link.Split('!')[0];
            path = Uri.TryCreate(path, UriKind.Absolute, out var u) ? u.AbsolutePath : path;
            return ByPath.TryGetValue(path, out var res) ? res : null;
        }

        // File bytes for a path with an optional "!suffix" (image sizes).
        public byte[] Get(string path)
        {
            var parts = path.Split('!');
            if (!ByPath.TryGetValue(parts[0], out var res)) return null;
            if (parts.Length < 2 || res.Rgb == null || !Widths.TryGetValue(parts[1], out var w) || w >= res.W) return res.Bytes;
            return scaled.GetOrAdd(path, _ => Scale(res, w));
        }

        // Card number whose recognition image has the same pixels as the PNG, or null.
        public string Recognize(byte[] png)
        {
            ImageResult img;
            try { img = ImageResult.FromMemory(png, StbImageSharp.ColorComponents.RedGreenBlue); }
            catch (Exception) { return null; }
            foreach (var r in ByPath.Values.Where(r => r.Path.StartsWith("/media/rec/")))
            {
                // Matching is by near-identical pixels: the sizes must match, and the summed
                // channel difference may average at most 2. A camera photo of a printed card,
                // which a cloud image recognizer would match, gives null here.
                if (r.W != img.Width || r.H != img.Height) continue;
                long diff = 0;
                for (int i = 0; i < r.Rgb.Length; i++) diff += Math.Abs(r.Rgb[i] - img.Data[i]);
                if (diff <= r.Rgb.Length * 2L) return Path.GetFileNameWithoutExtension(r.Path);
            }
            return null;
        }

        // Demo image host: a generated photo of the given width (height follows the photo's aspect).
        public byte[] Photo(string id, int w)
        {
            var (pw, ph) = PhotoSize(id);
            w = Math.Clamp(w <= 0 ? pw : w, 16, 2048);
            int h = Math.Max(1, w * ph / pw), hue = Hash(id) % 360;
            return scaled.GetOrAdd("photo:" + id + ":" + w, _ => Png(w, h, Render(w, h, (x, y) =>
            {
                int d = (int)Math.Sqrt((x - w / 2) * (x - w / 2) + (y - h / 2) * (y - h / 2)) * 64 / w;
                return Hsv(hue + y * 90 / h, 0.6, d % 2 == 0 ? 0.95 : 0.7);
            })));
        }

        public static (int, int) PhotoSize(string id)
        {
            switch (Hash(id) % 3) { case 0: return (1080, 720); case 1: return (720, 1080); default: return (1080, 1080); }
        }

        public static int Hash(string s)
        {
            unchecked
            {
                int h = 17;
                foreach (var ch in s) h = h * 31 + ch;
                return h & 0x7fffffff;
            }
        }

        void Image(string path, string num, int w, int h, Func<int, int, (byte, byte, byte)> px)
        {
            var rgb = Render(w, h, px);
            ByPath[path] = new Res { Num = num, Name = Path.GetFileName(path), Path = path, Cate = "IMAGE", Suffix = "png", W = w, H = h, Rgb = rgb, Bytes = Png(w, h, rgb) };
        }

        void Blob(string path, string num, string cate, byte[] bytes)
        {
            var name = Path.GetFileName(path);
            ByPath[path] = new Res { Num = num, Name = name, Path = path, Cate = cate, Suffix = Path.GetExtension(name).TrimStart('.'), Bytes = bytes };
        }

        static byte[] Placeholder(string head, int seed, int size)
        {
            var bytes = new byte[size];
            Encoding.Latin1.GetBytes(head).CopyTo(bytes, 0);
            for (int i = head.Length; i < size; i++) bytes[i] = (byte)(i * 7 + seed);
            return bytes;
        }

        // Placeholder asset bundle {"assets":{name: tree}}: the model root with TrackerObjectManager (children 0-4:
        // model, CN voice, EN voice (a clip in "anim" only), effect audio, "five" object) and DestroyModelPrefab; "anim" adds a
        // PlayAnimationController, "effects" a SpecialEffectsPlay, "path" a MovdlOffCardMode with the craft FeiJi_CKH flying
        // a looped MoveByPath and its music, and rings under an OffTargetCardHiding. Reference fields name a child path
        // under the root.
        static byte[] Bundle(string name, string kind)
        {
            var children = new List<object> { Node("Model", kind == "anim" ? new[] { Comp("Animation") } : null),
                Node("VoiceCN", Audio("cn")), Node("VoiceEN", Audio(kind == "anim" ? "en" : null)), Node("EffectAudio", Audio()), Node("Five") };
            var comps = new List<object> { Comp("TrackerObjectManager", new { }), Comp("DestroyModelPrefab") };
            if (kind == "anim")
            {
                comps.Add(Comp("PlayAnimationController", new { aniModel = "Model", motions = new[] { "idle", "roar" } }));
                children.Add(Node("aniEffect", null, Node("idle", Audio("idle")), Node("roar", Audio("roar"))));
            }
            if (kind == "effects")
            {
                comps.Add(Comp("SpecialEffectsPlay", new { is_SpecialEffects = "Effects", is_Gun1 = "Effects/Gun1", is_Gun2 = "Effects/Gun2" }));
                children.Add(new { name = "Effects", active = false, components = new object[0], children = new[] { Node("Gun1", Audio("gun1")), Node("Gun2", Audio("gun2")) } });
            }
            if (kind == "path")
            {
                var points = new[] { (0, 0), (2, 0), (2, 2), (0, 2) }.Select((p, i) => new { name = "P" + i, position = new { x = p.Item1, y = 1, z = p.Item2 } });
                comps.Add(Comp("MovdlOffCardMode", new { is_PlaneMuisc = "PlaneMusic" }));
                children.Add(Node("FeiJi_CKH", new[] { Comp("MoveByPath", new { paths = points.Select(p => "Path/" + p.name), speed = 2 }) }));
                children.Add(Node("PlaneMusic", Audio("plane")));
                children.Add(new { name = "Path", children = points });
                children.Add(Node("Rings", new[] { Comp("OffTargetCardHiding") }, Node("Ring")));
            }
            var tree = new { name, components = comps, children };
            return JsonSerializer.SerializeToUtf8Bytes(new { assets = new Dictionary<string, object> { { name, tree } } });
        }

        // An AudioSource holding the named clip (none: no clip, so it never plays).
        static object[] Audio(string clip = null) => new[] { clip == null ? Comp("AudioSource") : Comp("AudioSource", new { clip }) };

        static object Node(string name, object[] components = null, params object[] children) => new { name, components = components ?? new object[0], children };

        static object Comp(string type, object fields = null) => fields == null ? new { type } : (object)new { type, fields };

        static byte[] Render(int w, int h, Func<int, int, (byte, byte, byte)> px)
        {
            var rgb = new byte[w * h * 3];
            for (int y = 0, i = 0; y < h; y++)
                for (int x = 0; x < w; x++, i += 3)
                    (rgb[i], rgb[i + 1], rgb[i + 2]) = px(x, y);
            return rgb;
        }

        static byte[] Scale(Res res, int w)
        {
            int h = Math.Max(1, res.H * w / res.W);
            return Png(w, h, Render(w, h, (x, y) =>
            {
                int i = ((y * res.H / h) * res.W + x * res.W / w) * 3;
                return (res.Rgb[i], res.Rgb[i + 1], res.Rgb[i + 2]);
            }));
        }

        public static byte[] Png(int w, int h, byte[] rgb)
        {
            using var ms = new MemoryStream();
            new ImageWriter().WritePng(rgb, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms);
            return ms.ToArray();
        }

        static (byte, byte, byte) Hsv(int hue, double s, double v)
        {
            hue = ((hue % 360) + 360) % 360;
            double c = v * s, x = c * (1 - Math.Abs(hue / 60.0 % 2 - 1)), m = v - c;
            var (r, g, b) = hue < 60 ? (c, x, 0.0) : hue < 120 ? (x, c, 0.0) : hue < 180 ? (0.0, c, x) : hue < 240 ? (0.0, x, c) : hue < 300 ? (x, 0.0, c) : (c, 0.0, x);
            return ((byte)((r + m) * 255), (byte)((g + m) * 255), (byte)((b + m) * 255));
        }
    }
}
