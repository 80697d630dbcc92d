/*
 * Lists interface languages numbered from 1, so a default zero value matches no member.
 */
namespace BrileVel.Entity
{
    public enum Language
    {
        //简体
        Chinese_CN = 1,
        //繁体
        Chinese_TW,
        //英语
        English,
        //日语
        Japanese,
    }
}
