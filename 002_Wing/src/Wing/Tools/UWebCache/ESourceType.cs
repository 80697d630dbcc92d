/*
 * Records where cached web content came from; members number from 0, so None is the default.
 */
namespace Wing.Tools.UWebCache
{
    public enum ESourceType
    {
        None,
        Origin,
        Disk,
        Memory,
    }
}
