/*
 * Contract the API wrappers use to get the shared client and to set timestamp and signature
 * headers, timestamp first.
 */
namespace Potato.Ar.Api.Sdk.Common
{
    using Potato.Ar.Api.Sdk.Restful;
    
    public interface IPotatoArApiFactory
    {
        /// <summary>
        ///     创建API客户端实例
        /// </summary>
        /// <returns></returns>
        RestClient CreateClient();

        long ResetNowTs();
        string ApiSign(string urlPath);
    }
}
