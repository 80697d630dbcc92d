/*
 * Holds one shared component T: Instance takes the T already in the scene, or creates a
 * GameObject named after T with the component, and keeps it across scene loads.
 */
using UnityEngine;

namespace Wing.Tools
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_pInstance;

        public static T Instance
        {
            get
            {
                if (s_pInstance == null)
                {
                    s_pInstance = FindObjectOfType<T>();
                    if (s_pInstance == null)
                    {
                        s_pInstance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                    DontDestroyOnLoad(s_pInstance.gameObject);
                }
                return s_pInstance;
            }
        }
    }
}
