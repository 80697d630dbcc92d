// The app's catalogue, sign-in, activation and My-page jobs (jobs.md A1-A8) through WingPlayer's scene.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FairyGUI;
using UnityEngine;
using Xunit;

namespace Wing.Tests
{
    /// <summary>
    /// Every test starts the scene anew with Scene.Start and then drives it only through clicks,
    /// typing and waits on the shared Scene helper. It checks both what the panels show and the
    /// records in Scene.Store.
    /// </summary>
    public class AppJobTests
    {
        static Controller Ctrl(GComponent com, string name) => com.GetController(name);

        /// <summary>
        /// A path that finds nothing gives null, which Loaded guards with ?.; a path that finds
        /// something other than a GList throws InvalidCastException.
        /// </summary>
        static GList List(string path) => (GList)Scene.Find(path);

        // Every item of the list has its name: the rows fill in once their images arrived.
        static bool Loaded(string list, int count) => List(list)?.numItems == count
            && Enumerable.Range(0, count).All(i => !string.IsNullOrEmpty(Scene.Text($"{list}/{i}/name")));

        // From the catalogue: My page, the avatar, the prompt, then sign in; ends on My page.
        static void SignInFromMyPage(string phone)
        {
            Scene.Click("ListAtlasPanel/ButtonMy");
            Scene.Click("MyPagePanel/ButtonAvatar");
            Scene.Click("LoginTips/ButtonYes");
            Scene.LogIn(phone);
            // Waiting for the phone number on My page ensures sign-in has finished before the
            // caller goes on.
            Scene.Until(() => Scene.Text("MyPagePanel/PhoneNumber") == phone);
        }

        /// <summary>
        /// OpenAlbum first waits for the row at index to carry the expected number, so the click
        /// opens that album. It then waits until the detail panel shows the same number and all
        /// cards rows have their names.
        /// </summary>
        static void OpenAlbum(int index, string num, int cards)
        {
            Scene.Until(() => Scene.Text($"ListAtlasPanel/ListVertical/{index}/title") == num);
            Scene.Click($"ListAtlasPanel/ListVertical/{index}");
            Scene.Until(() => Scene.Text("ListAtlasDetailsPanel/NumBering") == num && Loaded("ListAtlasDetailsPanel/LishMap", cards));
        }

        [Fact]
        public void UpdateDialogOpensLinkOrCloses()
        {
            // A plain Start shows the update dialog. The test runs two starts: the first accepts
            // the dialog and the second declines it.
            Scene.Start();
            Scene.Until(() => Scene.Text("Panel_UpdateTips/Tips") == "发现新版本1.1.0");
            Assert.Equal("新增图录\n修复已知问题", Scene.Text("Panel_UpdateTips/TextTips"));
            Scene.Click("Panel_UpdateTips/ButtonYes");
            Scene.Until(() => Scene.Find("Panel_UpdateTips") == null);
            Assert.Contains("https://links.example/wing/download", Application.OpenedUrls);

            Scene.Start();
            Scene.Click("Panel_UpdateTips/ButtonNo");
            Scene.Until(() => Scene.Find("Panel_UpdateTips") == null);
            // No link is expected after the second start, just as PlayerLoop.Reset clears
            // Application.OpenedUrls; declining must open none.
            Assert.Empty(Application.OpenedUrls);
            Scene.Click("ListAtlasPanel/ButtonMy");
        }

        [Fact]
        public void CatalogueTabsAndPulls()
        {
            Scene.Start("app", Scene.NoUpdate);
            Scene.Until(() => Loaded("ListAtlasPanel/ListVertical", 2));
            // Each row's title and name are joined with a space, so the expected strings read
            // number, space, album name.
            Assert.Equal(new[] { "A001 故宫珍宝", "A002 青铜时代" }, new[] { 0, 1 }.Select(i =>
                Scene.Text($"ListAtlasPanel/ListVertical/{i}/title") + " " + Scene.Text($"ListAtlasPanel/ListVertical/{i}/name")));
            Scene.Click("ListAtlasPanel/ButtonNatural");
            Scene.Until(() => Loaded("ListAtlasPanel/ListHorizontal", 2));
            Assert.Equal("太阳系", Scene.Text("ListAtlasPanel/ListHorizontal/1/name"));
            Assert.Equal("A003", Scene.Text("ListAtlasPanel/ListHorizontal/0/title"));
            // Once the other tab is chosen, the dump no longer lists the first tab's list, so only
            // the shown tab's list is in the scene.
            Assert.DoesNotContain("list ListVertical", UIHost.Dump());
            Scene.Click("ListAtlasPanel/ButtonWenBo");
            Assert.DoesNotContain("list ListHorizontal", UIHost.Dump());

            var list = List("ListAtlasPanel/ListVertical");
            var header = Ctrl(list.scrollPane.header, "c1");
            // A downward pull on the vertical list sets its header controller to page 2 at once.
            // It goes to 3 while the refresh completes and back to 0 when the header is released,
            // with the first row still in place.
            UIHost.Pull(list, true);
            Assert.Equal(2, header.selectedIndex);
            Scene.Until(() => header.selectedIndex == 3);
            Scene.Until(() => header.selectedIndex == 0);
            Assert.Equal("故宫珍宝", Scene.Text("ListAtlasPanel/ListVertical/0/name"));

            var footer = Ctrl(list.scrollPane.footer, "c1");
            // An upward pull on the same list shows a loading footer in the dump. It is gone once
            // the footer controller returns to page 0.
            UIHost.Pull(list, false);
            Assert.Contains("footer loading", UIHost.Dump());
            Scene.Until(() => footer.selectedIndex == 0);
            Assert.DoesNotContain("footer", UIHost.Dump());

            // A refresh the server refuses lets go of the header of either list.
            Scene.Store.AppSecret = "OTHER_SECRET";
            // The store's secret is restored in finally, so a failed assertion here cannot leave
            // later tests with a server that refuses every request.
            try
            {
                UIHost.Pull(list, true);
                Scene.Until(() => header.selectedIndex == 0);
                Scene.Click("ListAtlasPanel/ButtonNatural");
                var listH = List("ListAtlasPanel/ListHorizontal");
                var headerH = Ctrl(listH.scrollPane.header, "c1");
                UIHost.Pull(listH, true);
                // With the refusal, the horizontal list's header goes from 2 straight back to 0,
                // while the vertical list passed through page 3 on its successful refresh.
                Assert.Equal(2, headerH.selectedIndex);
                Scene.Until(() => headerH.selectedIndex == 0);
            }
            finally
            {
                Scene.Store.AppSecret = "YOUR_APP_SECRET";
            }
        }

        [Fact]
        public void SearchFindsAlbumsOfBothTabs()
        {
            Scene.Start("app", Scene.NoUpdate);
            Scene.Until(() => List("ListAtlasPanel/ListVertical").numItems == 2);
            Scene.Click("ListAtlasPanel/ButtonFind");
            // Search is opened only after the second tab's list has loaded too, so both tabs'
            // albums are there to be found.
            Scene.Until(() => List("ListAtlasPanel/ListHorizontal").numItems == 2);
            Scene.Type("ListAtlasPanel/InputFind", "青铜");
            // The first term matches an album of the first tab, and the second term matches only
            // one album, which is from the other tab.
            Assert.Equal("A002", Scene.Text("ListAtlasPanel/ListFind/0/title"));
            Scene.Type("ListAtlasPanel/InputFind", "太阳");
            Assert.Equal(1, List("ListAtlasPanel/ListFind").numItems);
            // In search rows the child named title holds the album number and the one named num
            // holds its name.
            Assert.Equal("太阳系", Scene.Text("ListAtlasPanel/ListFind/0/num"));
            Scene.Click("ListAtlasPanel/ListFind/0");
            Scene.Until(() => Scene.Text("ListAtlasDetailsPanel/Name") == "太阳系");
            Assert.Equal("A004", Scene.Text("ListAtlasDetailsPanel/NumBering"));
        }

        [Fact]
        public void AlbumDetailShowsCardsTextAndCardDetail()
        {
            Scene.Start("app", Scene.NoUpdate);
            OpenAlbum(0, "A001", 3);
            Assert.True(Scene.Visible("ListAtlasDetailsPanel/ButtonFavorites"));
            Assert.False(Scene.Visible("ListAtlasDetailsPanel/ButtonYiFavorites"));
            // The detail panel shows the heat count of the first album as 3.
            Assert.Equal("3", Scene.Text("ListAtlasDetailsPanel/HeatInt"));
            // Card 0 shows its number and no lock, card 1 is locked and hides its number, and only
            // card 2 shows the isDownTips marker.
            Assert.True(Scene.Visible("ListAtlasDetailsPanel/LishMap/0/ARImageNum"));
            Assert.Equal("C001", Scene.Text("ListAtlasDetailsPanel/LishMap/0/ARImageNum"));
            Assert.False(Scene.Visible("ListAtlasDetailsPanel/LishMap/0/locking"));
            Assert.False(Scene.Visible("ListAtlasDetailsPanel/LishMap/1/ARImageNum"));
            Assert.True(Scene.Visible("ListAtlasDetailsPanel/LishMap/1/locking"));
            Assert.False(Scene.Visible("ListAtlasDetailsPanel/LishMap/1/isDownTips"));
            Assert.True(Scene.Visible("ListAtlasDetailsPanel/LishMap/2/isDownTips"));

            // ButtonMore opens the text detail group, whose first list row repeats the Details
            // text. ButtonHideTextDetail closes it again before a card is opened.
            Scene.Click("ListAtlasDetailsPanel/ButtonMore");
            Assert.True(Scene.Visible("ListAtlasDetailsPanel/GroupTextDetail"));
            Assert.Equal("故宫珍宝", Scene.Text("ListAtlasDetailsPanel/DetailName"));
            Assert.Equal(Scene.Text("ListAtlasDetailsPanel/Details"), Scene.Text("ListAtlasDetailsPanel/ListTextDetail/0/title"));
            Scene.Click("ListAtlasDetailsPanel/ButtonHideTextDetail");

            Scene.Click("ListAtlasDetailsPanel/LishMap/0");
            Scene.Until(() => Scene.Visible("ListAtlasDetailsPanel/ButtonVR"));
            var icon = (GLoader)Scene.Find("ListAtlasDetailsPanel/ARCadrDetail/0/icon");
            Assert.Equal("铜鎏金龙", Scene.Text("ListAtlasDetailsPanel/ARCadrDetail/0/title"));
            // Task.Run runs the request on a pool thread without the main thread's synchronization
            // context. Its continuations therefore need no Frame, which this blocked thread could
            // not run. The suffix is removed from the icon's url to fetch the resource itself.
            var res = Task.Run(() => ArApiProvider.Instance.App.ResourceByLinkAsync(icon.url.Replace("!w800", ""))).GetAwaiter().GetResult();
            // The icon keeps the resource's aspect ratio. For a 1600 by 1200 resource shown 800
            // wide, the height must be 800 / 1600 * 1200 = 600, within 0.01.
            Assert.Equal(icon.width / (float)res.width * res.height, icon.height, 0.01);
            Assert.True(Scene.Visible("ListAtlasDetailsPanel/ButtonImageDown"));
            Scene.Click("ListAtlasDetailsPanel/ButtonVR");
            Scene.Until(() => Scene.Find("ShowModelPanel") != null);
        }

        [Fact]
        public void FavouriteNeedsSignInAndBuyOpensLink()
        {
            const string phone = "13800071001";
            Scene.Start("app", Scene.NoUpdate);
            OpenAlbum(0, "A001", 3);
            Scene.Click("ListAtlasDetailsPanel/ButtonShopping");
            // Buying works without signing in and opens the album's shop link.
            Scene.Until(() => Application.OpenedUrls.Contains("https://links.example/shop/A001"));
            // While signed out, the favourite button leads through the sign-in prompt to login, so
            // it is clicked once more after LogIn.
            Scene.Click("ListAtlasDetailsPanel/ButtonFavorites");
            Scene.Click("LoginTips/ButtonYes");
            Scene.LogIn(phone);

            Scene.Click("ListAtlasDetailsPanel/ButtonFavorites");
            Scene.Until(() => Scene.Visible("ListAtlasDetailsPanel/ButtonYiFavorites"));
            Assert.False(Scene.Visible("ListAtlasDetailsPanel/ButtonFavorites"));
            // Marking the favourite is checked against the member's record in the store, and
            // unmarking it removes the album from that record again.
            Assert.Contains("A001", Scene.Store.Members[phone].Favourites);
            Scene.Click("ListAtlasDetailsPanel/ButtonYiFavorites");
            Scene.Until(() => Scene.Visible("ListAtlasDetailsPanel/ButtonFavorites"));
            Assert.DoesNotContain("A001", Scene.Store.Members[phone].Favourites);
        }

        [Fact]
        public void SignInCodeCountdownChecksAndLogin()
        {
            const string phone = "13800071002";
            Scene.Start("app", Scene.NoUpdate);
            Scene.Click("ListAtlasPanel/ButtonMy");
            Scene.Click("MyPagePanel/ButtonAvatar");
            Scene.Click("LoginTips/ButtonYes");
            // Asking for a code with no phone typed only shows a tip and sends nothing.
            Scene.Click("LoginPanel/BtnCaptcha");
            Assert.Equal("请输入手机号", Scene.Text("LoginPanel/LoginTips"));
            // Each tip's own timer clears the tips three seconds later, whatever shows by then.
            Scene.Until(() => Scene.Text("LoginPanel/LoginTips") == "");

            Scene.Type("LoginPanel/PhoneNumber", phone);
            Scene.Click("LoginPanel/BtnCaptcha");
            Scene.Until(() => Scene.Text("LoginPanel/LoginTips") == "发送成功");
            // After a successful send, the code button's title counts down, starting at 60
            // seconds.
            Assert.Equal("60秒", ((GButton)Scene.Find("LoginPanel/BtnCaptcha")).title);
            // The code is read from the store's record of sent codes, so the test can type the
            // real one.
            var code = Scene.Store.SmsCodes[phone];

            Scene.Click("LoginPanel/BtnLogin");
            Assert.Equal("请输入手机号！获取验证码", Scene.Text("LoginPanel/LoginTips"));
            // Dropping the first digit turns the 11-digit phone into 10 digits, which is refused
            // with the same tip as an empty field.
            Scene.Type("LoginPanel/PhoneNumber", phone.Substring(1));
            Scene.Type("LoginPanel/Captcha", code);
            // Waiting for the tips to clear makes sure the tip asserted after the next click is a
            // new one and not the leftover from before.
            Scene.Until(() => Scene.Text("LoginPanel/LoginTips") == "");
            Scene.Click("LoginPanel/BtnLogin");
            Assert.Equal("请输入手机号！获取验证码", Scene.Text("LoginPanel/LoginTips"));
            Scene.Type("LoginPanel/PhoneNumber", phone);
            Scene.Type("LoginPanel/Captcha", code);
            // With the right phone and code but ButtonCheck not yet clicked, login only plays the
            // CheckAnimation transition. Three seconds later the store still has no member for the
            // phone.
            Scene.Click("LoginPanel/BtnLogin");
            Assert.True(((GComponent)Scene.Find("LoginPanel")).GetTransition("CheckAnimation").playing);
            PlayerLoop.Run(3);
            Assert.False(Scene.Store.Members.ContainsKey(phone));

            Scene.Click("LoginPanel/ButtonCheck");
            // The wrong code is chosen to differ from the real one: 654321 if the real code is
            // 123456, otherwise 123456.
            Scene.Type("LoginPanel/Captcha", code == "123456" ? "654321" : "123456");
            Scene.Click("LoginPanel/BtnLogin");
            Scene.Until(() => Scene.Shows("验证码错误，请重新输入"));
            // The wait is given 30 as its second argument, since the code button returns to its
            // enabled retry title only after its countdown runs out.
            Scene.Until(() => ((GButton)Scene.Find("LoginPanel/BtnCaptcha")).title == "重新获取", 30);
            Assert.True(Scene.Find("LoginPanel/BtnCaptcha").enabled);

            // The real code, typed after the failed attempt and the finished countdown, still
            // signs in and closes the login panel.
            Scene.Type("LoginPanel/Captcha", code);
            Scene.Click("LoginPanel/BtnLogin");
            Scene.Until(() => Scene.Find("LoginPanel") == null);
            Scene.Until(() => Scene.Text("MyPagePanel/PhoneNumber") == phone);
        }

        [Fact]
        public void ActivationOfALockedAlbum()
        {
            const string phone = "13800071003";
            Scene.Start("app", Scene.NoUpdate);
            OpenAlbum(0, "A001", 3);
            // While signed out, a locked card opens the sign-in prompt; closing it must remove the
            // prompt before the lock button is tried.
            Scene.Click("ListAtlasDetailsPanel/LishMap/1");
            Scene.Click("LoginTips/ButtonClose");
            Scene.Until(() => Scene.Find("LoginTips") == null);
            Scene.Click("ListAtlasDetailsPanel/ButtonLocking");
            Scene.Click("LoginTips/ButtonYes");
            Scene.LogIn(phone);

            // Signed in, the lock button opens the provider panel for the album, and confirming an
            // empty code gives a tip without any request.
            Scene.Click("ListAtlasDetailsPanel/ButtonLocking");
            Scene.Until(() => Scene.Text("ProviderPanel/BigImageName") == "故宫珍宝");
            Scene.Click("ProviderPanel/ButtonProderNum");
            Scene.Click("ProviderPanel/ButtonYes");
            Assert.Equal("请输入授权码！", Scene.Text("ProviderPanel/MessageTips"));
            Scene.Click("ProviderPanel/ButtonCloseProvider");
            Scene.Until(() => Scene.Find("ProviderPanel") == null);
            // After the panel is closed, the locked card itself reopens the provider panel, since
            // the member is now signed in.
            Scene.Click("ListAtlasDetailsPanel/LishMap/1");
            Scene.Click("ProviderPanel/ButtonProderNum");

            Scene.Type("ProviderPanel/ProviderNums", "NO-SUCH-CODE");
            Scene.Click("ProviderPanel/ButtonYes");
            Scene.Click("ProviderPanel/ButtonYesTips");
            Scene.Until(() => Scene.Text("ProviderPanel/MessageTips") == "激活码无效");
            // An unknown code leaves the member's activated list empty.
            Assert.Empty(Scene.Store.Members[phone].Activated);

            // A fresh code from a new GUID is registered for A001 only for this test and removed
            // in finally. This keeps the store's code table as it was for other tests.
            var code = "H7-" + Guid.NewGuid().ToString("N");
            Scene.Store.ActivationCodes[code] = "A001";
            try
            {
                Scene.Type("ProviderPanel/ProviderNums", code);
                Scene.Click("ProviderPanel/ButtonYes");
                Scene.Click("ProviderPanel/ButtonYesTips");
                Scene.Until(() => Ctrl((GComponent)Scene.Find("ProviderPanel"), "CtrProvider").selectedPage == "GroupProviderOK");
                Assert.Contains("成功激活", Scene.Text("ProviderPanel/TipsOK"));
                Assert.Contains("A001", Scene.Store.Members[phone].Activated);
                Scene.Click("ProviderPanel/ButtonAtlasOK");
            }
            finally
            {
                Scene.Store.ActivationCodes.TryRemove(code, out _);
            }
            // After activation all three cards stay listed and cards 1 and 2 lose their locks. The
            // lock and shopping buttons are hidden for an activated album.
            Scene.Until(() => List("ListAtlasDetailsPanel/LishMap").numItems == 3
                && !Scene.Visible("ListAtlasDetailsPanel/LishMap/1/locking") && !Scene.Visible("ListAtlasDetailsPanel/LishMap/2/locking"));
            Assert.False(Scene.Visible("ListAtlasDetailsPanel/ButtonLocking"));
            Assert.False(Scene.Visible("ListAtlasDetailsPanel/ButtonShopping"));
        }

        [Fact]
        public void MyPageCarouselsOpenAlbumsAndReviewFlag()
        {
            const string phone = "13800071004";
            Scene.Start("app", Scene.NoUpdate);
            SignInFromMyPage(phone);
            // A newly signed-in member has no records, so My page shows its empty marker.
            Assert.True(Scene.Visible("MyPagePanel/NoContent"));
            // The records are added straight into the store after sign-in. The tabs clicked below
            // must fetch them from the server to show them.
            var m = Scene.Store.Members[phone];
            m.History.AddRange(new[] { "C004", "C001" });
            m.Favourites.AddRange(new[] { "A001", "A003" });
            m.Activated.Add("A002");

            Scene.Click("MyPagePanel/ButtonScanRecord");
            Scene.Until(() => Loaded("MyPagePanel/ListScanRecord", 2));
            // The history shows its records in the order added, C004 first. The counter reads
            // position over total, 1/2, and the name and details belong to the first record.
            Assert.Equal("C004", Scene.Text("MyPagePanel/ListScanRecord/0/num"));
            Assert.Equal("方尊高清图。", Scene.Text("MyPagePanel/ListScanRecord/0/title"));
            Assert.Equal("1/2", Scene.Text("MyPagePanel/ListConut"));
            Assert.Equal("四羊方尊", Scene.Text("MyPagePanel/Name"));
            Assert.Equal("方尊高清图。", Scene.Text("MyPagePanel/Detais"));

            Scene.Click("MyPagePanel/ButtonMyAtlas");
            // The activated list holds only A002, so the counter reads 1/1.
            Scene.Until(() => Loaded("MyPagePanel/ListMyAtlas", 1));
            Assert.Equal("青铜时代", Scene.Text("MyPagePanel/Name"));
            Assert.Equal("1/1", Scene.Text("MyPagePanel/ListConut"));
            Assert.Equal("商周青铜器选。", Scene.Text("MyPagePanel/Detais"));

            Scene.Click("MyPagePanel/ButtonMyFavorites");
            Scene.Until(() => Loaded("MyPagePanel/ListFavorite", 2));
            Assert.Equal("1/2", Scene.Text("MyPagePanel/ListConut"));
            Assert.Equal("故宫珍宝", Scene.Text("MyPagePanel/Name"));
            // Row 1 of the favourites is A003, the second one added. Its detail panel opens with
            // the favourite already marked and its own heat count.
            Scene.Click("MyPagePanel/ListFavorite/1");
            Scene.Until(() => Scene.Text("ListAtlasDetailsPanel/Name") == "恐龙世界" && Scene.Visible("ListAtlasDetailsPanel/ButtonYiFavorites"));
            Assert.Equal("A003", Scene.Text("ListAtlasDetailsPanel/NumBering"));
            Assert.Equal("2", Scene.Text("ListAtlasDetailsPanel/HeatInt"));
            Assert.Equal(Scene.Text("ListAtlasDetailsPanel/Details"), Scene.Text("ListAtlasDetailsPanel/ListTextDetail/0/title"));
            Scene.Click("ListAtlasDetailsPanel/ButtonBack");

            // A favourite's status that cannot be fetched (no server there) keeps the member signed in.
            Constants.API_BASE_URL = "http://127.0.0.1:9";
            // ArApiProvider.ResetLogin(null) is called after each change of the base URL, here and
            // when the URL is restored below.
            ArApiProvider.ResetLogin(null);
            Scene.Click("MyPagePanel/ListFavorite/1");
            // RunUntil with a condition that is never true runs frames for two real seconds and
            // returns false. This gives the failing request time to finish.
            PlayerLoop.RunUntil(() => false, 2);
            Assert.Null(Scene.Find("LoginPanel"));
            // The cached member still carries the phone, so the failed fetch did not sign the
            // member out.
            Assert.Equal(phone, ArApiProvider.memberByCache().member.phone);
            Constants.API_BASE_URL = WingScene.Server.BaseUrl;
            ArApiProvider.ResetLogin(null);
            Scene.Click("ListAtlasDetailsPanel/ButtonBack");

            Assert.True(Scene.Find("MyPagePanel/ButtonHelp").visible);
            // Review is reset in finally so later tests see the help button again.
            Scene.Store.Review = true;
            try
            {
                // Going to the catalogue and back to My page makes the page show again, and the
                // help button must be hidden once the review flag is on.
                Scene.Click("MyPagePanel/ButtonCatalogue");
                Scene.Click("ListAtlasPanel/ButtonMy");
                Scene.Until(() => !Scene.Find("MyPagePanel/ButtonHelp").visible);
            }
            finally
            {
                Scene.Store.Review = false;
            }
        }

        [Fact]
        public void SettingsSoundCacheVersionAndLinks()
        {
            Scene.Start("app", Scene.NoUpdate);
            Scene.Click("ListAtlasPanel/ButtonMy");
            // A long press on the settings button turns the on-screen log on.
            WingScene.Execute("press MyPagePanel/ButtonSetUp 11", TextWriter.Null);
            // Opening settings after the long press shows the on-screen log in the dump, and the
            // version text is read from the settings page.
            Scene.Click("MyPagePanel/ButtonSetUp");
            Assert.Contains("[TalkingData]", UIHost.Dump());
            Assert.Equal("版本9.9.9", Scene.Text("MyPagePanel/ButtonVersion"));
            Assert.Equal("静音", ((GButton)Scene.Find("MyPagePanel/ButtonTurnOnSound")).title);
            // Each click toggles the sound: the title changes and GRoot's volume goes to 0, then
            // back to 1.
            Scene.Click("MyPagePanel/ButtonTurnOnSound");
            Assert.Equal("开启音效", ((GButton)Scene.Find("MyPagePanel/ButtonTurnOnSound")).title);
            Assert.Equal(0, GRoot.inst.soundVolume);
            Scene.Click("MyPagePanel/ButtonTurnOnSound");
            Assert.Equal("静音", ((GButton)Scene.Find("MyPagePanel/ButtonTurnOnSound")).title);
            Assert.Equal(1, GRoot.inst.soundVolume);

            // A bundle file is written so clearing has something to delete. The whole folder is
            // gone right after the click, while the downloading panel is still up; the tip shows
            // once that panel has closed.
            var bundles = Path.Combine(Application.persistentDataPath, "AssetBundle");
            Directory.CreateDirectory(bundles);
            File.WriteAllText(Path.Combine(bundles, "C001.assetbundle"), "{}");
            Scene.Click("MyPagePanel/ButtonClearBuffer");
            Assert.False(Directory.Exists(bundles));
            Assert.NotNull(Scene.Find("DownloadingPanel"));
            Scene.Until(() => Scene.Visible("MyPagePanel/CleraBufferTips") && Scene.Find("DownloadingPanel") == null);

            Scene.Click("MyPagePanel/ButtonPrivacyTips");
            Scene.Click("MyPagePanel/ButtonHelp");
            // Assert.Equal compares in order, so the privacy link must have been opened before the
            // help link and no other link opened.
            Assert.Equal(new[] { "https://links.example/q1", "https://links.example/q0" }, Application.OpenedUrls);
            Scene.Click("MyPagePanel/ButtonBack");
            // Back leaves the settings page, returning the Setup controller to its Default page.
            Assert.Equal("Default", Ctrl((GComponent)Scene.Find("MyPagePanel"), "Setup").selectedPage);
        }

        [Fact]
        public void SignOutEndsSignedOut()
        {
            const string phone = "13800071005";
            Scene.Start("app", Scene.NoUpdate);
            SignInFromMyPage(phone);
            Scene.Click("MyPagePanel/ButtonSetUp");
            Scene.Click("MyPagePanel/ButtonSignOut");
            Scene.Click("TipsPanel/yesButton");
            // After confirming sign-out, My page shows the signed-out text and the login panel
            // opens by itself.
            Scene.Until(() => Scene.Text("MyPagePanel/PhoneNumber") == "未登录" && Scene.Find("LoginPanel") != null);
            Assert.False(Scene.Visible("MyPagePanel/ButtonSignOut"));
            // As in the card detail test, the call runs through Task.Run. Once signed out, the
            // profile request fails with the server's sign-in message.
            var e = Assert.ThrowsAny<Exception>(() => Task.Run(() => ArApiProvider.Instance.Account.ProfileAsync()).GetAwaiter().GetResult());
            Assert.Equal("请登录后操作", e.Message);
            // Skipping login and tapping the avatar brings back the sign-in prompt, so the
            // signed-out state holds.
            Scene.Click("LoginPanel/ButtonSkip");
            Scene.Click("MyPagePanel/ButtonAvatar");
            Scene.Until(() => Scene.Find("LoginTips") != null);
        }

        [Fact]
        public void NoNetworkNoticeClosesItself()
        {
            Scene.Start("app", Scene.NoUpdate, "UNITY_OFFLINE=1");
            Scene.Click("ListAtlasPanel/ButtonMy");
            Scene.Until(() => Scene.Find("NoNetworkPanel") != null);
            // Time.time is game time, which grows by 1/60 per frame, so the notice must close
            // after 180 to 240 frames.
            var shown = Time.time;
            Scene.Until(() => Scene.Find("NoNetworkPanel") == null);
            Assert.InRange(Time.time - shown, 3f, 4f);
        }
    }
}
