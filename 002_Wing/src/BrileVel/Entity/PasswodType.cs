/*
 * Names how a password is supplied; Normal is zero, so an unset value means no password is needed.
 */
namespace BrileVel.Entity
{
    /// <summary>
    /// 输入密码的类型 普通密码 通用密码 特定APP的密钥
    /// </summary>
    public enum PasswodType
    {
        Normal = 0,//不是加密文件   不需要密码
        Common = 1,//通用密码 
        Appset = 2,//启动合集APP时 会读取应用程序外部存储 里面的密码的 
    }
}
