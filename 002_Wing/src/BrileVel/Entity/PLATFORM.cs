/*
 * Names the two device platforms with explicit values 1 and 2; zero matches neither.
 */
namespace BrileVel.Entity
{
    public enum PLATFORM
    {
        Android = 1,//安卓
        IPhone = 2,//苹果
    }
}
