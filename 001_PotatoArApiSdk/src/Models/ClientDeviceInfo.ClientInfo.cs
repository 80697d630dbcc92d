/*
 * Part of ClientDeviceInfo that holds the client device's system version and brand, and its
 * position at login, as public fields.
 */
namespace Potato.Ar.Api.Sdk.Models
{
    /// <summary>
    /// 移动设备信息
    /// </summary>
    public partial class ClientDeviceInfo
    {
        #region 客户端信息

        public string deviceSystemVersion;
        public string deviceBrand;
        public double longitude; // 登录时的设备所在经度 
        public double latitude; // 登录时的设备所在纬度

        #endregion
    }
}
