using UnityEngine;

namespace SelbeRix.Utils
{
    /// <summary>
    /// The one T in the scene, made on a new GameObject when there is none.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    T[] found = FindObjectsOfType<T>();
                    _instance = found.Length > 0 ? found[0] : new GameObject(typeof(T).Name).AddComponent<T>();
                }

                return _instance;
            }
        }
    }
}
