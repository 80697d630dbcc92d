// The SDK's jobs (001_PotatoArApiSdk) against the AR back end stand-in started in-process.
using System;
using System.Linq;
using System.Threading.Tasks;
using ArServer;
using Potato.Ar.Api.Sdk;
using Potato.Ar.Api.Sdk.Common;
using Potato.Ar.Api.Sdk.Models.Enums;
using Potato.Ar.Api.Sdk.Restful;
using Xunit;

namespace Wing.Tests
{
    /// <summary>
    /// One ServerHost serves every test in this class through the xUnit class fixture, and nothing
    /// here resets its Store between tests, so each test that signs in uses a different phone
    /// number.
    /// </summary>
    public class SdkTests : IClassFixture<SdkTests.Server>
    {
        public sealed class Server : IDisposable
        {
            /// <summary>
            /// xUnit starts this once, before the class's first test; Dispose stops it after the
            /// last.
            /// </summary>
            public readonly ServerHost Host = ServerHost.Start();
            public void Dispose() => Host.Dispose();
        }

        readonly ServerHost server;

        public SdkTests(Server s)
        {
            server = s.Host;
        }

        /// <summary>
        /// Builds a new client on each call, aimed at the fixture's BaseUrl. A null token gives a
        /// client that is not signed in, and the secret parameter lets a test sign requests with a
        /// wrong key.
        /// </summary>
        PotatoArApi Api(string token = null, string secret = "YOUR_APP_SECRET", string clientInfo = null) =>
            new PotatoArApi(PotatoArApi.Builder.WithApiKey("YOUR_APP_KEY").WithSecretKey(secret).WithAuthToken(token)
                .WithClientInfo(clientInfo).WithBaseUrl(server.BaseUrl).Build());

        /// <summary>
        /// Follows the SMS sign-in path but takes the code straight from the server's
        /// Store.SmsCodes. It then returns a fresh client carrying the issued token, which the
        /// caller uses for the rest of the test.
        /// </summary>
        async Task<PotatoArApi> SignIn(string phone)
        {
            Assert.True(await Api().App.SendLoginSmsAsync(phone));
            var info = await Api().Account.LoginAsync(phone, server.Store.SmsCodes[phone]);
            Assert.Equal(phone, info.member.phone);
            return Api(info.token.token);
        }

        /// <summary>
        /// Yields the message of whatever exception the call throws, derived types included. The
        /// test fails if the call completes normally.
        /// </summary>
        static async Task<string> Error<T>(Func<Task<T>> call) => (await Assert.ThrowsAnyAsync<Exception>(call)).Message;

        [Fact]
        public async Task CatalogueAlbumsAndCards()
        {
            var api = Api();
            Assert.Equal(new[] { "A001", "A002" }, (await api.Album.ListAsync(null, "文博")).Select(a => a.num));
            Assert.Equal("A001", Assert.Single(await api.Album.ListAsync(true, null)).num);
            Assert.Equal("A004", Assert.Single(await api.Album.ListAsync(null, null, "order", 2, 3)).num);

            Assert.Equal("C001", (await api.Album.GetAsync("A001")).detail[0].num);
            Assert.Equal("C006", (await api.ArCard.GetAsync("C006")).num);
        }

        [Fact]
        public async Task AppUpdateReviewAndResourceInfo()
        {
            // The clientInfo JSON reports version 1.0.0, below the server's 1.1.0, so an update is
            // expected. Scene.NoUpdate sets 9.9.9 for the opposite case.
            var update = await Api(clientInfo: "{\"appVersion\":\"1.0.0\"}").App.checkArAppUpdate();
            Assert.True(update.shouldUpdate);
            Assert.Equal("1.1.0", update.newVersion);
            Assert.False(await Api().App.reviewVersion());

            var card = await Api().ArCard.GetAsync("C002");
            var res = await Api().App.ResourceByLinkAsync(card.cover);
            Assert.True(res.width > 0 && res.height > 0);
            // Looking the resource up by its num must give the same width as looking it up by
            // link.
            Assert.Equal(res.width, (await Api().App.ResourceByNumAsync(res.num)).width);
        }

        [Fact]
        public async Task SignInProfileBindPhoneAndSignOut()
        {
            var api = await SignIn("13800000001");
            Assert.Equal("13800000001", (await api.Account.ProfileAsync()).member.phone);

            await api.App.SendResetPhoneSmsAsync("13800000011");
            // Binding uses the code sent to the new number by SendResetPhoneSmsAsync, not the code
            // from sign-in.
            Assert.True(await api.Account.BindPhoneAsync("13800000011", server.Store.SmsCodes["13800000011"]));
            Assert.Equal("13800000011", (await api.Account.ProfileAsync()).member.phone);

            Assert.True(await api.Account.LogoutAsync());
            // After logout the same token is refused, and Error yields the server's message.
            Assert.Equal("请登录后操作", await Error(() => api.Account.ProfileAsync()));
        }

        [Fact]
        public async Task SignInRefusals()
        {
            await Api().App.SendLoginSmsAsync("13800000002");
            Assert.Equal("验证码错误，请重新输入", await Error(() => Api().Account.LoginAsync("13800000002", "000000x")));
            // A malformed number is expected to throw PotatoException specifically, while the
            // other refusals here are checked only by their message.
            await Assert.ThrowsAsync<PotatoException>(() => Api().App.SendLoginSmsAsync("123"));
        }

        [Fact]
        public async Task Favourites()
        {
            var api = await SignIn("13800000004");
            Assert.False(await api.Album.FavStatusAsync("A002"));
            Assert.True(await api.Album.FavAsync("A002"));
            Assert.True(await api.Album.FavStatusAsync("A002"));
            Assert.Equal("A002", Assert.Single(await api.Account.MyFavAlbumsAsync()).num);
            Assert.True(await api.Album.FavRemoveAsync("A002"));
            Assert.Empty(await api.Account.MyFavAlbumsAsync());
        }

        [Fact]
        public async Task ScanAndHistory()
        {
            var api = await SignIn("13800000005");
            var card = await api.Ar.ImageSearchAsync("C004", DeviceModelSystem.ANDROID, true);
            Assert.Equal("IMAGE", card.resource.cate);
            Assert.Equal("VIDEO", (await api.Ar.ImageSearchAsync("C009", DeviceModelSystem.ANDROID)).resource.cate);
            // Two cards were scanned, but only C004, searched with the third argument true, is
            // expected in the history. C009, searched without that argument, is not.
            Assert.Equal("C004", Assert.Single(await api.ArCard.ScanHistoryAsync()).num);
        }

        [Fact]
        public async Task Activation()
        {
            var api = await SignIn("13800000006");
            Assert.Equal("A001", Assert.Single(await api.ArCard.CanActiveAlbumsByCardAsync("C002")).num);
            Assert.False((await api.Ar.ImageSearchAsync("C002", DeviceModelSystem.ANDROID)).purchased);
            Assert.Equal("激活码无效", await Error(() => api.Album.ActiveAsync("A001", "NO-SUCH-CODE")));

            // The code is written straight into the shared server Store. Before this line,
            // NO-SUCH-CODE is refused with the message checked above.
            server.Store.ActivationCodes["TEST-A001"] = "A001";
            Assert.Equal("A001", Assert.Single(await api.Ar.CanActiveAsync("TEST-A001")).num);
            Assert.True(await api.Album.ActiveAsync("A001", "TEST-A001"));
        }

        [Fact]
        public async Task ServerRefusalsBecomeResponseExceptions()
        {
            // A wrong secret makes the server reject the signature. The SDK is expected to raise
            // ResponseException carrying the server's message.
            Assert.Equal("签名错误", (await Assert.ThrowsAsync<ResponseException>(() => Api(secret: "WRONG").Album.ListAsync(null, "文博"))).Message);
        }
    }
}
