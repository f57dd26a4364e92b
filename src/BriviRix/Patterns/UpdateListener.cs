/*
 * Lets code that is not a component receive Unity's per-frame and application lifecycle calls.
 * Create builds a hidden GameObject that survives scene loads, attaches this component and stores
 * the given callbacks. Each Unity message then calls its callback if one was supplied and does
 * nothing otherwise. The coroutine methods forward to the base component, so callers can run
 * coroutines on this long-lived object.
 */
using ZenveVio;
using System;
using System.Collections;
using UnityEngine;

namespace BriviRix.Patterns
{
    public class UpdateListener : MonoBehaviour
    {
        private Action m_OnAwake;
        private Action m_OnStart;
        private Action m_OnUpdate;
        private Action m_OnLateUpdate;
        private Action m_OnFixedUpdate;
        private Action m_OnApplicationQuit;
        private Action<bool> m_OnApplicationFocus;
        private Action<bool> m_OnApplicationPause;

        public static UpdateListener Create(Action lOnAwake,
                                      Action lOnStart,
                                      Action lOnUpdate,
                                      Action lOnLateUpdate,
                                      Action lOnFixedUpdate,
                                      Action lOnApplicationQuit,
                                      Action<bool> lOnApplicationFocus,
                                      Action<bool> lOnApplicationPause)
        {
            // The object is kept across scene loads, hidden from the hierarchy and not saved with
            // the scene.
            GameObject lUpdateGO = new GameObject("Holder");
            DontDestroyOnLoad(lUpdateGO);
            lUpdateGO.hideFlags = HideFlags.HideAndDontSave;
            // Deactivating the object before AddComponent delays Awake until the object is
            // activated again. Otherwise Awake would run inside AddComponent while m_OnAwake is
            // still null, and the awake callback would be missed.
            lUpdateGO.SetActive(false);

            UpdateListener lNewListener = lUpdateGO.AddComponent<UpdateListener>();
            lNewListener.m_OnAwake = lOnAwake;
            lNewListener.m_OnStart = lOnStart;
            lNewListener.m_OnUpdate = lOnUpdate;
            lNewListener.m_OnLateUpdate = lOnLateUpdate;
            lNewListener.m_OnFixedUpdate = lOnFixedUpdate;
            lNewListener.m_OnApplicationQuit = lOnApplicationQuit;
            lNewListener.m_OnApplicationFocus = lOnApplicationFocus;
            lNewListener.m_OnApplicationPause = lOnApplicationPause;

            // Activating the object here runs Awake with the callbacks already in place. Start
            // follows before the first Update.
            lUpdateGO.SetActive(true);

            return lNewListener;
        }

        /// <summary>
        /// These shorthand overloads pass null for every callback they do not take, so those
        /// messages are ignored.
        /// </summary>
        public static UpdateListener Create(Action lOnAwake, Action lOnUpdate)
        {
            return Create(lOnAwake, null, lOnUpdate, null, null, null, null, null);
        }

        public static UpdateListener Create(Action lOnUpdate)
        {
            return Create(null, null, lOnUpdate, null, null, null, null, null);
        }

        private void Awake()
        {
            if (m_OnAwake == null)
                return;
            m_OnAwake();
        }

        private void Start()
        {
            if (m_OnStart == null)
                return;
            m_OnStart();
        }

        private void Update()
        {
            if (m_OnUpdate == null)
                return;
            m_OnUpdate();
        }

        private void LateUpdate()
        {
            if (m_OnLateUpdate == null)
                return;
            m_OnLateUpdate();
        }
        private void FixedUpdate()
        {
            if (m_OnFixedUpdate == null)
                return;
            m_OnFixedUpdate();
        }

        void OnApplicationQuit()
        {
            if (m_OnApplicationQuit == null)
                return;
            m_OnApplicationQuit();
        }

        void OnApplicationFocus(bool focus)
        {
            if (m_OnApplicationFocus == null)
                return;
            m_OnApplicationFocus(focus);
        }

        void OnApplicationPause(bool pause)
        {
            if (m_OnApplicationPause == null)
                return;
            m_OnApplicationPause(pause);
        }

        void OnDestroy()
        {
            // Any destruction of this object is reported through an error log.
            Debug.LogError("Destroying singleton update listener, replacing with new instance.");
        }

        /// <summary>
        /// These methods hide the base versions with plain forwards, so callers can start and stop
        /// coroutines on this object. The coroutines stop if the object is destroyed or
        /// deactivated.
        /// </summary>
        public new Coroutine StartCoroutine(IEnumerator lEnumerator)
        {
            return base.StartCoroutine(lEnumerator);
        }

        public new void StopCoroutine(Coroutine lCoroutine)
        {
            base.StopCoroutine(lCoroutine);
        }

        public new void StopAllCoroutines()
        {
            base.StopAllCoroutines();
        }
    }
}
