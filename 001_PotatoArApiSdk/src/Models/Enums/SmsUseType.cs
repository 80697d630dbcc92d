namespace Potato.Ar.Api.Sdk.Models.Enums
{
    /// <summary>
    ///     短信发送用途枚举
    /// </summary>
    [System.Serializable]
    public enum SmsUseType
    {
        /// <summary>
        ///     注册成功通知短信
        /// </summary>
        REGISTER_SUCCESS_NOTICE,

        /// <summary>
        ///     登录验证码短信
        /// </summary>
        LOGIN_VERIFY,

        /// <summary>
        ///     注册验证码短信
        /// </summary>
        REGISTER_VERIFY,

        /// <summary>
        ///     重置密码验证码短信
        /// </summary>
        RESET_PASSWORD_VERIFY,

        /// <summary>
        ///     重置手机号码验证码短信
        /// </summary>
        RESET_PHONE_VERIFY,

        /// <summary>
        ///     通用验证短信
        /// </summary>
        COMMON_VERIFY
    }
}
