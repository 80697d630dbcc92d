/*
 * Wraps album endpoints: fetching one album, listing with filters, liking, unliking, checking like
 * status and activating an album with a code. It also builds the card and AR resource wrappers
 * from the same factory, so all three share one client and its headers. Each call resets the
 * timestamp, signs the exact path it sends, performs the request and checks the envelope through
 * CheckResponse. Paths containing {num} are filled in before signing, so the signature covers the
 * concrete album number.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Potato.Ar.Api.Sdk.Common;
using Potato.Ar.Api.Sdk.Models;
using Potato.Ar.Api.Sdk.Requests;
using Potato.Ar.Api.Sdk.Responses;
using Potato.Ar.Api.Sdk.Restful;
using UnityEngine;

namespace Potato.Ar.Api.Sdk.Album
{
    /// <summary>
    /// 画册相关
    /// </summary>
    public class AlbumApi : ApiBase
    {
        //激活这本画册，激活后用户可查看全部画册资源
        private const string PATH_ACTIVE = "/api/ar/active";

        // 提交画册的点赞或取消操作
        private const string PATH_FAV = "/api/ar/album/setting/fav/{num}";

        // 画册数据
        private const string PATH_GET = "/api/ar/album/{num}";

        // 画册列表
        private const string PATH_LIST = "/api/ar/album/list";

        private readonly IPotatoArApiFactory _apiFactory;

        // 云端API客户端
        private readonly RestClient _apiClient;

        public AlbumApi(IPotatoArApiFactory apiClientFactory) {
            _apiFactory = apiClientFactory;
            _apiClient = apiClientFactory.CreateClient();

            // The sub-APIs get the same factory, so CreateClient hands them this same client
            // instance and they share headers with this class.
            ArCard = new ArCardApi(apiClientFactory);
            Ar = new ArApi(apiClientFactory);
        }

        /// <summary>
        ///     卡片操作
        /// </summary>
        public ArCardApi ArCard { get; }

        /// <summary>
        ///     AR资源操作类
        /// </summary>
        public ArApi Ar { get; }

        /// <summary>
        ///     获取画册信息
        /// </summary>
        public async Task<ArAlbum> GetAsync(string num) {
            // Substitution comes before signing because the server sees the filled path: for num
            // "A1" the signed path is "/api/ar/album/A1".
            var api = PATH_GET.Replace("{num}", num);
            _apiFactory.ResetNowTs();
            _apiFactory.ApiSign(api);
            var res = CheckResponse(await _apiClient.Get<EnvelopeResponse<ArAlbumDataInfo>>(api));
            // A missing data block gives null rather than an exception.
            return res.data == null ? null : res.data.info;
        }

        /// <summary>
        ///     获取画册列表
        /// </summary>
        /// <returns></returns>
        public async Task<List<ArAlbum>> ListAsync(bool? recommend, string cateName, string orderBy = "order",
            int page = 1, int pageSize = 1000) {
            // recommend is nullable so that filter can be left unset; orderBy defaults to "order"
            // and the page size to 1000.
            _apiFactory.ResetNowTs();
            _apiFactory.ApiSign(PATH_LIST);
            var res = CheckResponse(
                await _apiClient.Get<EnvelopeResponse<ArAlbumDataPager>>(PATH_LIST,
                    new CommonRequest {cateName = cateName, recommend = recommend, orderBy = orderBy, page = page, pageSize = pageSize}));
            return res.data == null ? null : res.data.pager.dataList;
        }

        /// <summary>
        ///     赞这本画册，登录账户才能调用
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public async Task<bool> FavAsync(string num) {
            var api = PATH_FAV.Replace("{num}", num);
            _apiFactory.ResetNowTs();
            _apiFactory.ApiSign(api);
            // A PUT on the fav path adds a like, a DELETE on the same path removes it and a GET
            // reads the status; all three sign the same filled path.
            CheckResponse(await _apiClient.Put<EnvelopeResponse<string>>(api));
            return true;
        }

        /// <summary>
        ///     取消赞这本画册，登录账户才能调用
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public async Task<bool> FavRemoveAsync(string num) {
            var api = PATH_FAV.Replace("{num}", num);
            _apiFactory.ResetNowTs();
            _apiFactory.ApiSign(api);
            CheckResponse(await _apiClient.Delete<EnvelopeResponse<string>>(api));
            return true;
        }

        /// <summary>
        ///     判断用户是否已赞这本画册，登录账户才能调用
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public async Task<bool> FavStatusAsync(string num) {
            var api = PATH_FAV.Replace("{num}", num);
            _apiFactory.ResetNowTs();
            _apiFactory.ApiSign(api);
            var res = CheckResponse(await _apiClient.Get<EnvelopeResponse<BoolDataInfo>>(api));
            // A missing data block counts as not liked rather than as an error.
            return res.data != null && res.data.info;
        }

        /// <summary>
        ///     读取识别码后的激活操作
        ///     激活后用户可查看这本画册全部画册资源
        /// </summary>
        /// <param name="albumNum"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public async Task<bool> ActiveAsync(string albumNum, string code) {
            _apiFactory.ResetNowTs();
            _apiFactory.ApiSign(PATH_ACTIVE);
            var res = await _apiClient.Post<EnvelopeResponse<string>>(PATH_ACTIVE,
                new ActiveAlbumRequest {
                    albumNum = albumNum,
                    codeNum = code,
                    deviceInfo = JsonUtility.ToJson(new ClientDeviceInfo())
                });
            CheckResponse(res);
            // Reached only if CheckResponse did not throw, so true means the server accepted the
            // activation.
            return true;
        }
    }
}
