/*
 * Lists the kinds of AR resource; each member's EnumMember value gives the exact string a
 * serializer that honours the attribute writes.
 */
using System;
using System.Runtime.Serialization;

namespace Potato.Ar.Api.Sdk.Models.Enums
{
    /// <summary>
    ///     AR资源类型枚举
    /// </summary>
    [System.Serializable]
    public enum ResourceCate
    {
        [EnumMember(Value = "IMAGE")] IMAGE,
        [EnumMember(Value = "VIDEO")] VIDEO,
        [EnumMember(Value = "TRANSPARENCY_VIDEO")] TRANSPARENCY_VIDEO,
        [EnumMember(Value = "AR_MODEL")] AR_MODEL,
        [EnumMember(Value = "AUDIO")] AUDIO,
        [EnumMember(Value = "ATTACHMENT")] ATTACHMENT,
        [EnumMember(Value = "SEQUENCE_FRAME")] SEQUENCE_FRAME
    }
}
