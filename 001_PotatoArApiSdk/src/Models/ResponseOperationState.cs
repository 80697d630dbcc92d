/*
 * Success or failure state of an operation, with EnumMember strings equal to the member names.
 */
using System.Runtime.Serialization;

namespace Potato.Ar.Api.Sdk.Models
{
    /// <summary>
    ///     响应结模型枚举
    /// </summary>
    [System.Serializable]
    public enum ResponseOperationState
    {
        [EnumMember(Value = "SUCCESS")] SUCCESS,
        [EnumMember(Value = "FAIL")] FAIL
    }
}
