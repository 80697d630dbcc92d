namespace Potato.Ar.Api.Sdk.Common
{
    /// <summary>
    ///     PotatoArApiFactory构造器类
    /// </summary>
    public class PotatoArApiBuilder
    {
        protected internal PotatoArApiBuilder() { }

        private string _appKey;
        private string _appSecret;
        private string _authToken;
        private string _clientInfo;
        private string _baseUrl;

        /// <summary>
        ///     设置分配给客户端应用可用的App Key
        /// </summary>
        /// <param name="appKey"></param>
        /// <returns>A reference to this updated PotatoArApiBuilder</returns>
        public PotatoArApiBuilder WithApiKey(string appKey) {
            _appKey = appKey;
            return this;
        }

        /// <summary>
        ///     设置分配给客户端应用的App Secret
        /// </summary>
        /// <param name="appSecret"></param>
        /// <returns>A reference to this updated PotatoArApiBuilder</returns>
        public PotatoArApiBuilder WithSecretKey(string appSecret) {
            _appSecret = appSecret;
            return this;
        }

        /// <summary>
        ///     设置登录后授权字符串
        /// </summary>
        /// <param name="authToken"></param>
        /// <returns>A reference to this updated PotatoArApiBuilder</returns>
        public PotatoArApiBuilder WithAuthToken(string authToken) {
            _authToken = authToken;
            return this;
        }

        /// <summary>
        ///     设置客户端的信息，为JSON字符串，继续会放入http头(X-CLIENT-INFO)中请求server
        ///     JSON格式如下:
        ///     {
        ///     "deviceSystemVersion": "DeviceSystemVersion", //设备操作系统与版本号
        ///     "deviceBrand": "DeviceBrand", //设备品牌
        ///     "deviceModel": "DeviceModel", //设备型号
        ///     "longitude"  : 0.0, // 登录时的设备所在经度 
        ///     "latitude"   : 0.0  // 登录时的设备所在纬度
        ///     }
        /// </summary>
        /// <param name="clientInfo"></param>
        /// <returns>A reference to this updated PotatoArApiBuilder</returns>
        public PotatoArApiBuilder WithClientInfo(string clientInfo) {
            _clientInfo = clientInfo;
            return this;
        }
        
		/// <summary>
        ///     设置服务端的地址，需要以http或https开头
        /// </summary>
        /// <param name="baseUrl"></param>
        /// <returns>A reference to this updated PotatoArApiBuilder</returns>
        public PotatoArApiBuilder WithBaseUrl(string baseUrl) {
            _baseUrl = baseUrl;
            return this;
        }
        
        /// <summary>
        ///     Builds operational PotatoArApiFactory from provided values or defaults.
        /// </summary>
        /// <returns>A new PotatoArApiFactory, customized by the settings of this PotatoArApiBuilder</returns>
        public PotatoArApiFactory Build() {
            return new PotatoArApiFactory(_appKey, _appSecret, _authToken, _clientInfo, _baseUrl);
        }
    }
}
