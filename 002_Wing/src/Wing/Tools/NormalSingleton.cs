/*
 * Holds one shared T, created with new T() when the class is first used. Initial is an empty hook
 * that subclasses may override.
 */
namespace Wing.Tools
{
    public class NormalSingleton<T> where T : new() //泛型
    {
        //构造器（成功定义泛型）
        protected static T s_pInstance = new T();
        public static T Instance
        {
            get { return s_pInstance; }
        }
        public virtual void Initial()
        { }
    }
}
