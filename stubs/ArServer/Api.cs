// Stand-in of the AR back end's REST API: every route the SDK (001_PotatoArApiSdk) calls, with its envelope
// {operationState, errors, success, data}, the app-key/sign check and the member token check.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace ArServer
{
    public sealed partial class ServerHost
    {
        sealed class ApiError : Exception
        {
            public readonly int Status;
            public ApiError(string message, int status = 200) : base(message) { Status = status; }
        }

        sealed class Call
        {
            public HttpContext Http;
            public Member M;
            public string Token;
            public JsonElement Body;
            public string Q(string name) => Http.Request.Query[name].ToString();
            public string R(string name) => Http.Request.RouteValues[name]?.ToString();
            public string B(string name) => Body.ValueKind == JsonValueKind.Object && Body.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }

        const string SignIn = "请登录后操作";

        void MapApi()
        {
            Map("POST", "/api/member/login", false, c =>
            {
                string phone = c.B("phone"), code = c.B("code");
                if (string.IsNullOrEmpty(phone) || string.IsNullOrEmpty(code) || !Store.SmsCodes.TryGetValue(phone, out var sent) || sent != code)
                    throw new ApiError("验证码错误，请重新输入");
                Store.SmsCodes.TryRemove(phone, out _);
                if (!Store.Members.TryGetValue(phone, out var m)) Store.Members[phone] = m = new Member { Phone = phone };
                var token = Guid.NewGuid().ToString("N");
                Store.Tokens[token] = phone;
                return Account(m, token);
            });
            Map("GET", "/api/member/profile", true, c => Account(c.M, c.Token));
            Map("POST", "/api/member/profile", true, c =>
            {
                string phone = c.B("receive"), code = c.B("verifyCode");
                if (string.IsNullOrEmpty(phone) || !Store.SmsCodes.TryGetValue(phone, out var sent) || sent != code) throw new ApiError("验证码错误，请重新输入");
                if (Store.Members.ContainsKey(phone)) throw new ApiError("该手机号已被使用");
                Store.SmsCodes.TryRemove(phone, out _);
                Store.Members.Remove(c.M.Phone);
                foreach (var t in Store.Tokens.Where(t => t.Value == c.M.Phone).ToList()) Store.Tokens[t.Key] = phone;
                Store.Members[c.M.Phone = phone] = c.M;
                return "";
            });
            Map("POST", "/api/member/logout", true, c =>
            {
                Store.Tokens.Remove(c.Token);
                return "";
            });
            Map("GET", "/api/ar/my/albums", true, c =>
            {
                var nums = c.Q("typeRelation") == "MEMBER_BUY_ALBUM" ? c.M.Activated.ToList() : c.M.Favourites;
                return Page(c, Store.Seed.albums.Where(a => nums.Contains(a.num)).Select(a => Album(a, c.M, false)));
            });
            Map("GET", "/api/ar/album/list", false, c =>
            {
                string cate = c.Q("cateName"), rec = c.Q("recommend");
                return Page(c, Store.Seed.albums.Where(a => (cate == "" || a.cateName == cate) && (!bool.TryParse(rec, out var r) || a.recommend == r))
                    .Select(a => Album(a, c.M, false)));
            });
            Map("GET", "/api/ar/album/{num}", false, c => new { info = Album(FindAlbum(c), c.M, true) });
            Map("GET", "/api/ar/album/setting/fav/{num}", true, c => new { info = c.M.Favourites.Contains(FindAlbum(c).num) });
            Map("PUT", "/api/ar/album/setting/fav/{num}", true, c =>
            {
                var a = FindAlbum(c);
                if (!c.M.Favourites.Contains(a.num)) c.M.Favourites.Add(a.num);
                return "";
            });
            Map("DELETE", "/api/ar/album/setting/fav/{num}", true, c =>
            {
                c.M.Favourites.Remove(FindAlbum(c).num);
                return "";
            });
            Map("POST", "/api/ar/active", true, c =>
            {
                string code = c.B("codeNum") ?? "", num = c.B("albumNum");
                if (!Store.ActivationCodes.TryGetValue(code, out var albumNum) || Store.Album(albumNum) == null) throw new ApiError("激活码无效");
                if (!string.IsNullOrEmpty(num) && num != albumNum) throw new ApiError("激活码与图录不符");
                c.M.Activated.Add(albumNum);
                return "";
            });
            Map("POST", "/api/ar/search", false, c =>
            {
                var card = Store.Card(c.B("base64") ?? "") ?? throw new ApiError("未找到匹配的AR卡片");
                if (c.M != null && c.Body.TryGetProperty("history", out var h) && h.ValueKind == JsonValueKind.True)
                {
                    c.M.History.Remove(card.num);
                    c.M.History.Insert(0, card.num);
                }
                return new { info = Card(card, c.M) };
            });
            Map("GET", "/api/ar/code/{code}", false, c =>
                Store.ActivationCodes.TryGetValue(c.R("code"), out var num) && Store.Album(num) != null
                    ? new { list = new[] { Album(Store.Album(num), c.M, false) } } : throw new ApiError("激活码无效"));
            Map("GET", "/api/ar/card/{num}", false, c => new { info = Card(Store.Card(c.R("num")) ?? throw new ApiError("卡片不存在", 404), c.M) });
            Map("GET", "/api/ar/history/scan", true, c => Page(c, c.M.History.Select(n => Card(Store.Card(n), c.M))));
            Map("GET", "/api/ar/canActiveAlbums", false, c =>
                new { list = Store.Seed.albums.Where(a => a.cards.Any(x => x.num == c.Q("num"))).Select(a => Album(a, c.M, false)).ToList() });
            Map("POST", "/api/app/sms/send", false, c =>
            {
                var phone = c.B("receive") ?? "";
                if (phone.Length != 11 || !phone.All(char.IsAsciiDigit)) throw new ApiError("手机号格式不正确");
                var code = Random.Shared.Next(100000, 1000000).ToString();
                Store.SmsCodes[phone] = code;
                // Unlike a real SMS service, the code only goes to this server's console, so a
                // tester reads it there to log in.
                Console.WriteLine("SMS to " + phone + ": " + code);
                return "";
            });
            Map("GET", "/api/app/checkUpdate/arApp", false, c =>
            {
                string client = null;
                try { client = JsonDocument.Parse(c.Http.Request.Headers["X-CLIENT-INFO"].ToString()).RootElement.GetProperty("appVersion").GetString(); }
                catch (Exception) { }
                var latest = Store.Seed.latestVersion;
                bool update = !Version.TryParse(client, out var v) || v < Version.Parse(latest);
                return new { info = new { shouldUpdate = update, newVersion = latest, newUpdateText = Store.Seed.updateText, newUpdateLink = Store.Seed.updateLink } };
            });
            Map("GET", "/api/app/version/review", false, c => new { info = Store.Review });
            Map("GET", "/api/app/res/info", false, c => new { info = Resource(media.Find(c.Q("num"), c.Q("link")) ?? throw new ApiError("资源不存在")) });
        }

        void Map(string verb, string pattern, bool member, Func<Call, object> handler)
        {
            app.MapMethods(pattern, new[] { verb }, async (HttpContext http) =>
            {
                var c = new Call { Http = http, Token = http.Request.Headers["X-AUTH-TOKEN"].ToString() };
                var error = CheckSign(http.Request);
                if (error != null) return Reply(401, null, error);
                if (http.Request.ContentLength > 0 || http.Request.Headers.TransferEncoding.Count > 0)
                {
                    try { c.Body = (await JsonDocument.ParseAsync(http.Request.Body)).RootElement; }
                    catch (JsonException) { return Reply(400, null, "请求数据格式错误"); }
                }
                lock (Store)
                {
                    c.M = Store.ByToken(c.Token);
                    if (member && c.M == null) return Reply(200, null, SignIn);
                    try { return Reply(200, handler(c), null); }
                    catch (ApiError e) { return Reply(e.Status, null, e.Message); }
                }
            });
        }

        string CheckSign(HttpRequest r)
        {
            if (r.Headers["X-APP-KEY"] != Store.AppKey) return "AppKey无效";
            var ts = r.Headers["X-TIMESTAMP"].ToString();
            if (!long.TryParse(ts, out var t) || Math.Abs(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - t) > 600000) return "签名已过期";
            var sign = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(r.Path.Value + ts + Store.AppSecret))).ToLowerInvariant();
            return r.Headers["X-APP-SIGN"] == sign ? null : "签名错误";
        }

        static IResult Reply(int status, object data, string error)
        {
            var body = new { operationState = error == null ? "SUCCESS" : "FAIL", errors = error == null ? new string[0] : new[] { error }, success = error == null, data };
            return Results.Text(JsonSerializer.Serialize(body, Json), "application/json; charset=utf-8", Encoding.UTF8, status);
        }

        SeedAlbum FindAlbum(Call c) => Store.Album(c.R("num")) ?? throw new ApiError("图录不存在", 404);

        static object Account(Member m, string token) =>
            new { member = new { phone = m.Phone }, token = new { token, expireTime = DateTimeOffset.UtcNow.AddDays(30).ToUnixTimeMilliseconds() } };

        static object Page(Call c, IEnumerable<object> all)
        {
            var list = all.ToList();
            int.TryParse(c.Q("page"), out var page);
            int.TryParse(c.Q("pageSize"), out var size);
            page = Math.Max(1, page);
            size = size > 0 ? size : 1000;
            int count = (list.Count + size - 1) / size, offset = (page - 1) * size;
            var pager = new { pageNumber = page, pageSize = size, pageCount = count, recordCount = list.Count, first = page == 1, offset, last = page >= count };
            return new { pager = new { pager, paras = new { }, dataList = list.Skip(offset).Take(size).ToList() } };
        }

        object Album(SeedAlbum a, Member m, bool detail) => new
        {
            a.num, a.name, a.cateName, identify = a.num, cover = Url("/media/album/" + a.num + ".png"), a.slogen, a.intro, a.copyright,
            arCount = a.cards.Count, a.viewCount, favCount = a.favCount + Store.Members.Values.Count(x => x.Favourites.Contains(a.num)),
            buyLink = a.buyLink ?? "", albumLink = "", a.recommend, purchased = Store.Purchased(a, m),
            detail = detail ? a.cards.Select(x => Card(x, m)).ToList() : null
        };

        object Card(SeedCard c, Member m) => new
        {
            c.num, type = "AR", c.name, audio = c.audio ? Url("/media/audio/" + c.num + ".mp3") : "",
            downloadLink = Url("/media/rec/" + c.num + ".png"), cover = Url("/media/cover/" + c.num + ".png"),
            resource = Resource(media.Content(c)), description = c.intro, c.intro, c.free, c.download, c.isVr, c.outOfCard,
            vrBackground = c.vrBackground ?? "", purchased = Store.Purchased(c, m),
            arConfig = new { arRotateX = 0f, arRotateY = 0f, arRotateZ = 0f, arPosX = 0f, arPosY = 0f, arPosZ = 0f, vrRotateX = 0f, vrRotateY = 0f, vrRotateZ = 0f, arScaleX = 1f, arScaleY = 1f, arScaleZ = 1f }
        };

        object Resource(Res r) => new
        {
            num = r.Num, name = r.Name, key = Url(r.Path), cate = r.Cate, suffix = r.Suffix, addTime = Store.Seed.addTime,
            width = r.W, height = r.H, size = r.Bytes.Length, config = "", description = ""
        };
    }
}
