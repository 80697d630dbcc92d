/*
 * Groups app-level calls: SMS verification codes, the AR app update check, the review-version
 * flag, and resource lookup by link or number. The convenience methods delegate to SendSmsAsync
 * and ResourceAsync. Like the other calls, these reset the shared factory timestamp, sign the
 * route, send the request and pass the envelope through CheckResponse. SMS methods return true
 * once the request completes; a non-success HTTP status surfaces as a ResponseException thrown
 * from RestClient, not as false.
 */
using System.Threading.Tasks;
using Potato.Ar.Api.Sdk.Common;
using Potato.Ar.Api.Sdk.Models.Enums;
using Potato.Ar.Api.Sdk.Requests;
using Potato.Ar.Api.Sdk.Responses;
using Potato.Ar.Api.Sdk.Restful;


namespace Potato.Ar.Api.Sdk.App
{
    public class AppApi : ApiBase
    {
        private readonly IPotatoArApiFactory _apiFactory;
        private readonly RestClient _apiClient;
        
        private const string PATH_SEND_SMS = "/api/app/sms/send";
        private const string PATH_CHECK_UPDATE_ARAPP = "/api/app/checkUpdate/arApp";
        private const string PATH_IMAGE_INFO = "{0}?imageInfo";
        private const string PATH_RESOURCE_INFO = "/api/app/res/info";
        private const string PATH_CHECK_REVIEW_VERSION = "/api/app/version/review";
        
        public AppApi(IPotatoArApiFactory apiClientFactory)
        {
            _apiFactory = apiClientFactory;
            _apiClient = apiClientFactory.CreateClient();
        }
        
        /// <summary>
        /// 发送登录验证码
        /// </summary>
        /// <param name="phone"></param>
        /// <returns></returns>
        public async Task<bool> SendLoginSmsAsync(string phone)
        {
            // The result of SendSmsAsync is discarded; true is returned whenever the awaited call
            // finishes without throwing.
            await SendSmsAsync(phone, SmsUseType.LOGIN_VERIFY);
            return true;
        }
        
        /// <summary>
        /// 发送修改手机号码的验证码
        /// </summary>
        /// <param name="phone"></param>
        /// <returns></returns>
        public async Task<bool> SendResetPhoneSmsAsync(string phone)
        {
            await SendSmsAsync(phone, SmsUseType.RESET_PHONE_VERIFY);
            return true;
        }
        
        /// <summary>
        /// 发送验证码
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="useType"></param>
        /// <returns></returns>
        public async Task<bool> SendSmsAsync(string phone, SmsUseType useType = SmsUseType.LOGIN_VERIFY)
        {
            _apiFactory.ResetNowTs();
            _apiFactory.ApiSign(PATH_SEND_SMS);
            var response =
                await _apiClient.Post<EnvelopeResponse<string>>(PATH_SEND_SMS,
                    new SendSmsRequest {receive = phone, useType = useType.ToString()});
            
            this.CheckResponse(response);

            return true;
        }
        
        /// <summary>
        /// 检查更新
        /// </summary>
        /// <returns></returns>
        public async Task<Models.AppUpdateInfo> checkArAppUpdate()
        {
            _apiFactory.ResetNowTs();
            _apiFactory.ApiSign(PATH_CHECK_UPDATE_ARAPP);
            var response =
                await _apiClient.Get<EnvelopeResponse<Models.AppUpdateDataInfo>>(PATH_CHECK_UPDATE_ARAPP);
            
            // The value returned by CheckResponse is ignored here, and data is read from the
            // original response.
            this.CheckResponse(response);
            return response.data == null ? null : response.data.info;
        }
        
        public async Task<bool> reviewVersion()
        {
            _apiFactory.ResetNowTs();
            _apiFactory.ApiSign(PATH_CHECK_REVIEW_VERSION);
            var response =
                await _apiClient.Get<EnvelopeResponse<Models.BoolDataInfo>>(PATH_CHECK_REVIEW_VERSION);
            
            this.CheckResponse(response);
            // Treats a missing data object as true: null data gives true, otherwise the server's
            // info flag is returned as is.
            return response.data == null||response.data.info;
        }
        
        /// <summary>
        /// 通过资源链接获取资源信息
        /// </summary>
        /// <param name="link"></param>
        /// <returns></returns>
        public async Task<Models.ArResource> ResourceByLinkAsync(string link)
        {
            // Passes an empty num; since an empty string is not null, the query carries num with
            // an empty value alongside link.
            return await ResourceAsync(link, "");
        }
        
        /// <summary>
        /// 通过资源NUM获取资源地址
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public async Task<Models.ArResource> ResourceByNumAsync(string num)
        {
            // Mirrors ResourceByLinkAsync, sending an empty link next to the number.
            return await ResourceAsync("", num);
        }
        
        
        /// <summary>
        /// 通过查询资源link获取资源
        /// </summary>
        /// <param name="link"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public async Task<Models.ArResource> ResourceAsync(string link,string num)
        {
            _apiFactory.ResetNowTs();
            _apiFactory.ApiSign(PATH_RESOURCE_INFO);
            var response = await _apiClient.Get<EnvelopeResponse<Models.ResourceDataInfo>>(PATH_RESOURCE_INFO,
                new ResourceInfoRequest {num = num, link = link});
            
            var result = this.CheckResponse(response);
            return result.data == null ? null : result.data.info;
        }
    }
}
