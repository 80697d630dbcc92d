/*
 * Global tunables for the web cache, kept in static fields so every reader sees the same values
 * and a change takes effect everywhere.
 */
using System.Text;

namespace Wing.Tools.UWebCache
{
    public class CacherSettings
    {
        public CacherSettings() {           //构造方法
        }


        ////////////////////////
        // 基本设置项
        ////////////////////////
        //是否显示调试信息
        public static bool ShowDebugInfo = false;

        //默认的编码类型
        public static Encoding DefaultEncoding = Encoding.UTF8;



        ////////////////////////
        // 内存缓存设置
        ////////////////////////
        //内存自动回收时间
        public static float MemoryAutoGCTime = 10f;

        //内存缓存的最大尺寸 
        public static long MaxMemoryCacheSize = 15 * 1024 * 1024;

        ////////////////////////
        // 磁盘缓存设置
        ////////////////////////
        //磁盘自动回收时间
        //距离上一次时间
        public static float DiskAutoGCTime = 590f;

        //磁盘缓存的最大尺寸
        public static long MaxDiskCacheSize = 50 * 1024 * 1024;

    }

}
