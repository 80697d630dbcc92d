/*
 * Chooses between updating by comparing version configs and repairing; comparison is the zero
 * default.
 */
namespace VersionContrller
{
    /// <summary>
    /// 更新模式：版本更新，版本修复
    /// </summary>
    public enum UpdateMode
    {
        CompareVersionConfig = 0,//比较更新
        Repair = 1,//修复
    }
}
