/*
 * Reads AR card data: a card by number, the caller's scan history, and the albums a scanned card
 * can activate. Each call resets the factory timestamp, signs a route, issues a GET through the
 * factory's client, runs CheckResponse, then unwraps data, returning null when data is absent.
 * Query parameters come from request objects and are appended by RestClient after signing, so only
 * the bare route reaches ApiSign.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Potato.Ar.Api.Sdk.Common;
using Potato.Ar.Api.Sdk.Models;
using Potato.Ar.Api.Sdk.Models.Enums;
using Potato.Ar.Api.Sdk.Requests;
using Potato.Ar.Api.Sdk.Responses;
using Potato.Ar.Api.Sdk.Restful;

namespace Potato.Ar.Api.Sdk.Album
{
    public class ArCardApi : ApiBase
    {
        private readonly IPotatoArApiFactory _apiFactory;
        private readonly RestClient _apiClient;
        
        private const string PATH_GET = "/api/ar/card/{num}";
        private const string PATH_SCAN_HISTORY = "/api/ar/history/scan";
        private const string PATH_CAN_ACTIVE_ALBUMS_BY_CARD = "/api/ar/canActiveAlbums";

        public ArCardApi(IPotatoArApiFactory apiClientFactory)
        {
            _apiFactory = apiClientFactory;
            _apiClient = apiClientFactory.CreateClient();
        }
        
        /// <summary>
        /// AR卡片信息
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public async Task<Models.ArCard> GetAsync(string num)
        {
            _apiFactory.ResetNowTs();
            // Signs the route with the number already substituted, the same string requested on
            // the next line; the two replacements must produce identical text.
            _apiFactory.ApiSign(PATH_GET.Replace("{num}",num));
            var response =
                await _apiClient.Get<EnvelopeResponse<Models.ArCardDataInfo>>(PATH_GET.Replace("{num}", num));
            
            var result= this.CheckResponse(response);
            return result.data == null ?null: result.data.info;
        }

        /// <summary>
        /// AR卡片扫描历史记录
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<List<Models.ArCard>> ScanHistoryAsync(int page = 1, int pageSize = 1000)
        {
            _apiFactory.ResetNowTs();
            _apiFactory.ApiSign(PATH_SCAN_HISTORY);
            // With the defaults, the query carries page=1 and pageSize=1000.
            var response = await _apiClient.Get<EnvelopeResponse<Models.ArCardDataPager>>(PATH_SCAN_HISTORY,
                new pageRequest {page = page, pageSize = pageSize});

            var result = this.CheckResponse(response);
            // History sits two levels down: data is an ArCardDataPager, whose pager is an
            // ArCardPager holding dataList.
            return result.data == null ? null : result.data.pager.dataList;
        }

        /// <summary>
        /// 扫码AR卡之后，能激活的图册
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public async Task<List<Models.ArAlbum>> CanActiveAlbumsByCardAsync(string num)
        {
            _apiFactory.ResetNowTs();
            _apiFactory.ApiSign(PATH_CAN_ACTIVE_ALBUMS_BY_CARD);
            var response = await _apiClient.Get<EnvelopeResponse<Models.ArAlbumListInfo>>(PATH_CAN_ACTIVE_ALBUMS_BY_CARD,
                new CommonRequest { num = num });

            var result = this.CheckResponse(response);
            return result.data == null ? null : result.data.list;
        }
    }
}
