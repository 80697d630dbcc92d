/*
 * Wraps the account endpoints of the remote service: login, profile read, phone binding, logout
 * and the member's album lists. Each call runs the same steps on the client shared through the
 * factory: refresh the timestamp header, sign the request path into the signature header, send the
 * request, then pass the envelope to CheckResponse. A failed envelope becomes a PotatoException.
 * The favourite and bought album methods only choose a relation string and delegate to
 * MyAlbumsAsync. The headers live on one client, so the timestamp must be reset before each call
 * is signed.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Potato.Ar.Api.Sdk.Common;
using Potato.Ar.Api.Sdk.Models;
using Potato.Ar.Api.Sdk.Requests;
using Potato.Ar.Api.Sdk.Responses;
using Potato.Ar.Api.Sdk.Restful;

namespace Potato.Ar.Api.Sdk.Account
{
    /// <summary>
    /// 账户相关API
    /// </summary>
    public class AccountApi : ApiBase
    {
        /// <summary>
        /// The path constants are also the input to the signature, so each must match exactly the
        /// path sent.
        /// </summary>
        private const string PATH_LOGIN = "/api/member/login";

        // 获取账户信息（登录后使用）
        private const string PATH_PROFILE = "/api/member/profile";

        // 注销（登录后使用）
        private const string PATH_LOGOUT = "/api/member/logout";

        // 账户绑定手机号码（登录后使用）
        private const string PATH_BIND_PHONE = "/api/member/profile";

        // 画册列表（登录后使用）
        private const string PATH_MY_ALBUMS = "/api/ar/my/albums";

        /// <summary>
        /// Kept so each call can refresh the timestamp and signature headers on the client below,
        /// which the factory hands out.
        /// </summary>
        private readonly IPotatoArApiFactory _apiFactory;

        // 云端API客户端
        private readonly RestClient _apiClient;

        public AccountApi(IPotatoArApiFactory apiClientFactory) {
            _apiFactory = apiClientFactory;
            _apiClient = apiClientFactory.CreateClient();
        }

        /// <summary>
        ///     账户登录
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        /// <exception cref="PotatoException"></exception>
        public async Task<AccountInfo> LoginAsync(string phone, string code) {
            // The timestamp comes first because ApiSign hashes the current timestamp; signing
            // before this would pair a new signature with the previous call's timestamp.
            _apiFactory.ResetNowTs();
            _apiFactory.ApiSign(PATH_LOGIN);
            var res = await _apiClient.Post<EnvelopeResponse<AccountInfo>>(PATH_LOGIN,
                new UserLoginRequest {phone = phone, code = code});
            // A successful envelope with no data gives null here rather than an exception.
            return CheckResponse(res).data;
        }

        /// <summary>
        ///     绑定手机号码
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        /// <exception cref="PotatoException"></exception>
        public async Task<bool> BindPhoneAsync(string phone, string code) {
            _apiFactory.ResetNowTs();
            _apiFactory.ApiSign(PATH_BIND_PHONE);
            var res = await _apiClient.Post<EnvelopeResponse<string>>(PATH_BIND_PHONE,
                new BindPhoneRequest {receive = phone, verifyCode = code});
            CheckResponse(res);
            // The result is always true; failure shows only as the exception thrown by
            // CheckResponse.
            return true;
        }

        /// <summary>
        ///     获取账户信息
        /// </summary>
        /// <returns></returns>
        /// <exception cref="PotatoException"></exception>
        public async Task<AccountInfo> ProfileAsync() {
            _apiFactory.ResetNowTs();
            _apiFactory.ApiSign(PATH_PROFILE);
            var res = await _apiClient.Get<EnvelopeResponse<AccountInfo>>(PATH_PROFILE);
            return CheckResponse(res).data;
        }

        /// <summary>
        ///     账户注销
        /// </summary>
        /// <returns></returns>
        /// <exception cref="PotatoException"></exception>
        public async Task<bool> LogoutAsync() {
            _apiFactory.ResetNowTs();
            _apiFactory.ApiSign(PATH_LOGOUT);
            CheckResponse(await _apiClient.Post<EnvelopeResponse<string>>(PATH_LOGOUT));
            return true;
        }

        /// <summary>
        ///     我的画册API,收藏的画册，仅登录成功后可以调用本API
        /// </summary>
        /// <returns></returns>
        public async Task<List<ArAlbum>> MyFavAlbumsAsync(int page = 1, int pageSize = 1000) {
            // The relation string picks favourite albums; page starts at 1 and up to 1000 entries
            // are asked for by default.
            return await MyAlbumsAsync("MEMBER_FAV_ALBUM", page, pageSize);
        }

        /// <summary>
        ///     我的画册API,购买的画册，包括激活的画册，仅登录成功后可以调用本API
        /// </summary>
        /// <returns></returns>
        public async Task<List<ArAlbum>> MyBuyAlbumsAsync(int page = 1, int pageSize = 1000) {
            return await MyAlbumsAsync("MEMBER_BUY_ALBUM", page, pageSize);
        }

        /// <summary>
        ///     我的画册API,仅登录成功后可以调用本API
        /// </summary>
        /// <returns></returns>
        public async Task<List<ArAlbum>> MyAlbumsAsync(string typeRelation = "MEMBER_FAV_ALBUM", int page = 1,
            int pageSize = 1000) {
            _apiFactory.ResetNowTs();
            _apiFactory.ApiSign(PATH_MY_ALBUMS);
            var res =
                CheckResponse(
                    await _apiClient.Get<EnvelopeResponse<ArAlbumDataPager>>(PATH_MY_ALBUMS,
                        new MyAlbumRequest {typeRelation = typeRelation, page = page, pageSize = pageSize}));
            // An absent data block gives null, not an empty list, so callers must check for null.
            return res.data == null ? null : res.data.pager.dataList;
        }
    }
}
