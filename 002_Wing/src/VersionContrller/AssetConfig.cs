/*
 * Plain data classes: an AssetConfig names a platform and lists AssetItem entries, each pairing a
 * hash name with a local path.
 */
using System.Collections.Generic;
using VersionContrller;

//AssetConfig 类目（一个string类型和一个List类型的字段：多个文件）
namespace VersionContrller
{
    public class AssetConfig
    {
        public string Platfrom = "";
        public List<AssetItem> Assets = new List<AssetItem>();

    }
    public class AssetItem
    {
        public string HashName = "";
        public string LocalPath = "";
    }
}
