/*
 * Gives each component type T one shared instance through Instance, found in the scene or created
 * on first use.
 */
using UnityEngine;

namespace Analytics
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_Instance = null;

        private static bool s_IsDestroyed = false;

        public static T Instance
        {
            get
            {
                // Once any T is destroyed, this static flag stays set, so Instance returns null
                // from then on instead of building a new one.
                if(s_IsDestroyed)
                    return null;
                
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType(typeof(T)) as T;

                    if (s_Instance == null)
                    {
                        // If the scene has no T, a new GameObject named after T is made and kept
                        // across scene loads.
                        var instance_gameobject = new GameObject(typeof(T).Name);

                        DontDestroyOnLoad(instance_gameobject);

                        s_Instance = instance_gameobject.AddComponent(typeof(T)) as T;
                    }
                }

                return s_Instance;
            }
        }

        protected virtual void OnDestroy()
        {
            if(s_Instance)
                Destroy(s_Instance);

            s_Instance = null;
            s_IsDestroyed = true;
        }
    }
}
