/*
 * Names the two mobile operating system platforms a device may report.
 */
using System;

namespace Potato.Ar.Api.Sdk.Models.Enums
{
    /// <summary>
    ///     移动设备操作系统平台类型枚举
    /// </summary>
    [System.Serializable]
    public enum DeviceModelSystem
    {
        ANDROID,
        IOS
    }
}
