/*
 * Wraps two AR lookup endpoints: matching an uploaded image to a card, and listing the albums an
 * activation code can unlock. Each method resets the shared factory's timestamp and signs the
 * exact route string it is about to request. It then sends that route through the client the
 * factory created and passes the envelope to CheckResponse before unwrapping data. A missing data
 * object yields null rather than an empty result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Potato.Ar.Api.Sdk.Models;
using Potato.Ar.Api.Sdk.Models.Enums;
using Potato.Ar.Api.Sdk.Requests;
using Potato.Ar.Api.Sdk.Responses;
using Potato.Ar.Api.Sdk.Restful;
using Potato.Ar.Api.Sdk.Common;


namespace Potato.Ar.Api.Sdk.Album
{
    public class ArApi : ApiBase
    {
        private readonly IPotatoArApiFactory _apiFactory;
        /// <summary>
        /// Obtained once from the factory in the constructor and reused by every call on this
        /// instance.
        /// </summary>
        private readonly RestClient _apiClient;
        
        private const string PATH_IMAGE_SEARCH = "/api/ar/search";
        /// <summary>
        /// The code is spliced in by plain string replacement with no escaping, and the resulting
        /// string is both the signed route and the requested route.
        /// </summary>
        private const string PATH_CAN_ACTIVE_GET = "/api/ar/code/{code}";

        public ArApi(IPotatoArApiFactory apiClientFactory)
        {
            _apiFactory = apiClientFactory;
            _apiClient = apiClientFactory.CreateClient();
        }
        
        /// <summary>
        /// 远程图像搜索
        /// </summary>
        /// <param name="imageBase64"></param>
        /// <param name="modelSystem"></param>
        /// <param name="history"></param>
        /// <returns></returns>
        public async Task<Models.ArCard> ImageSearchAsync(string imageBase64, DeviceModelSystem modelSystem,
            bool history = false)
        {
            _apiFactory.ResetNowTs();
            _apiFactory.ApiSign(PATH_IMAGE_SEARCH);
            // The image travels in the JSON body rather than the query, and the device system enum
            // is sent as its member name via ToString.
            var response = await _apiClient.Post<EnvelopeResponse<Models.ArCardDataInfo>>(PATH_IMAGE_SEARCH,
                new Requests.ImageSearchRequest
                {
                    base64 = imageBase64,
                    deviceModelSystem = modelSystem.ToString(),
                    history = history
                });

            var result = this.CheckResponse(response);
            // The card sits at data.info, so the response is shaped as data.info inside the
            // envelope.
            return result.data == null ? null : result.data.info;
        }

        /// <summary>
        /// 通过激活码查询能激活的图册
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public async Task<List<Models.ArAlbum>> CanActiveAsync(string code)
        {
            // The same substituted path is signed and requested, so both uses must stay identical.
            string path = PATH_CAN_ACTIVE_GET.Replace("{code}", code);
            _apiFactory.ResetNowTs();
            _apiFactory.ApiSign(path);
            var response = this.CheckResponse(
                await _apiClient.Get<EnvelopeResponse<Models.ArAlbumListInfo>>(path));

            return response.data == null ? null : response.data.list;
        }
    }
}
