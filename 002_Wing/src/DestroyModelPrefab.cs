/*
 * Clears the shared current-model reference and name, destroys this object, then unloads unused
 * assets and forces a collection.
 */
using UnityEngine;
using BrileVel;

public class DestroyModelPrefab : MonoBehaviour
{
    /// <summary>
    /// 销毁删除当前模型
    /// </summary>
    public void DestroyGameObject()
    {
        Configuration.Current.TrackerObject = null;
        PlatformUtils.ModelName = string.Empty;

        Destroy(gameObject);

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
