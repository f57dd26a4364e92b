/*
 * Scene-level singleton whose Instance is the first object to run Awake. Later copies log an error
 * and destroy their GameObject, and Instance stays null until some Awake has run.
 */
using UnityEngine;

namespace ZenveVio {
    public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T> {
        private static T s_Instance;


        //  Static.

        public static T Instance => s_Instance;


        //  Special.

        protected virtual void Awake() {
            if (s_Instance == null) s_Instance = this as T;
            else {
                Debug.LogError(string.Format("Singleton<{0}>: Awake invoked but singleton instance already exists.", GetType().Name));

                Destroy(gameObject);
            }
        }
        /// <summary>
        /// Only the registered instance clears the slot, so a destroyed duplicate leaves it intact.
        /// </summary>
        protected virtual void OnDestroy() { if (s_Instance == this) s_Instance = null; }
    }
}
