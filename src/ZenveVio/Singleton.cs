/*
 * Lazily provides one ScriptableObject instance per type T. The instance is loaded from a
 * Resources asset named after the type, and a fresh in-memory object is created if no such asset
 * exists.
 */
using UnityEngine;

namespace ZenveVio {
    public abstract class Singleton<T> : SingletonBase where T : Singleton<T> {
        private static T m_Instance;


        //  Public.

        public static T Instance {
            get {
                // Unity's bool conversion treats a destroyed object as null, so a destroyed
                // instance is loaded again on the next access.
                if (!m_Instance) LoadAsset();

                return m_Instance;
            }
        }


        //  Internal.

        private static void LoadAsset() {
            m_Instance = Resources.Load<T>(typeof(T).Name);

            // Unable to locate asset.
            if (!m_Instance) {
                Debug.LogError(string.Format("Singleton<{0}>: Could not find singleton project asset, creating new instance.", typeof(T).Name));

                m_Instance = CreateInstance<T>();
            }

            // Inject default values.
            m_Instance.Initialize();
        }


        //  Protected.

        protected Singleton() { }
    }
}
