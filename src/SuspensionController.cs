/*
 * Singleton that tracks app pause and resume, tells registered ISuspendable objects when the app
 * suspends and resumes, and decides whether to restart the game afterwards. Nothing is processed
 * until PostLoadInit marks loading complete. On pause it records the UTC timestamp, notifies
 * suspendables and subscribes to the server-time event. On resume it tries a time sync on the next
 * frame. Either the arriving server time or a failed sync leads to ProcessResumeInternal, which
 * notifies suspendables and may restart the game.
 */
using System;
using System.Collections.Generic;

using UnityEngine;



    public class SuspensionController : SingletonMonoBehaviour<SuspensionController>, IPostLoadInitializer
    {
        public bool BlockRestart
        {
            get { return m_BlockRestart; }
            set { m_BlockRestart = value; }
        }

        /// <summary>
        /// Compared with the suspend duration (the timestamp difference divided by 1000); at the
        /// default of 0, any measurable full suspend restarts the game.
        /// </summary>
        [SerializeField]
        private float m_RestartThreshold = 0;

        long m_SuspendTimestamp = 0L;

        List<ISuspendable> m_Suspendables = null;


        /// <summary>
        /// Set by ForceRestartOnNextResume; it requests a restart on the next resume whatever the
        /// duration, and is cleared each time a resume is processed.
        /// </summary>
        bool ForceRestartOnResume = false;


        bool m_GameLoadComplete = false;
        /// <summary>
        /// Set whenever the app gains focus and cleared after each resume; only a full suspend can
        /// restart the game on duration alone.
        /// </summary>
        bool m_FullSuspend = false;
        /// <summary>
        /// Suppresses the RestartGame call, but suspendables are still told that a restart was
        /// requested.
        /// </summary>
        bool m_BlockRestart = false;


        /// <summary>
        /// Ignores null and duplicate registrations; the list is created on the first registration.
        /// </summary>
        public void Register(ISuspendable lSuspendable)
        {
            if (lSuspendable == null )
            {
                return;
            }

            if( m_Suspendables == null )
            {
                m_Suspendables = new List<ISuspendable>();
            }

            if( !m_Suspendables.Contains(lSuspendable))
            {
                m_Suspendables.Add(lSuspendable);
            }
        }

        public void Unregister(ISuspendable lSuspendable)
        {
            if( lSuspendable == null || m_Suspendables == null )
            {
                return;
            }

            m_Suspendables.Remove(lSuspendable);
        }

        public void ForceRestartOnNextResume()
        {
            ForceRestartOnResume = true;
        }



        private void OnApplicationPause(bool lPaused)
        {
            OnApplicationPauseInternal(lPaused);
        }

        private void OnApplicationPauseInternal(bool lPaused)
        {
            Debug.Log("[SuspensionController]::OnApplicationPause - lPaused = " + lPaused);

            InternalProcess(lPaused);
        }


        private void OnApplicationFocus(bool lFocused)
        {
            OnApplicationFocusInternal(lFocused);
        }

        private void OnApplicationFocusInternal(bool lFocused)
        {
            Debug.Log("[SuspensionController]::OnApplicationFocus - lFocused = " + lFocused);

            if( lFocused == true)
            {
                m_FullSuspend = true;
            }
        }


        private void InternalProcess(bool lPaused)
        {
            if( SingletonMonoBehaviour<GameController>.Instance == null || m_GameLoadComplete == false)
            {
                return;
            }


            if ( lPaused )
            {
                m_SuspendTimestamp = SingletonMonoBehaviour<GameController>.Instance.UtcNowTimestamp;


                if ( m_Suspendables != null )
                {
                    Debug.Log("[SuspensionController]::InternalProcess - Notifying suspendables. m_FullSuspend = " + m_FullSuspend);

                    for (int i = 0; i < m_Suspendables.Count; i++ )
                    {
                        m_Suspendables[i].OnSuspend(m_FullSuspend);
                    }
                }


                // Removing the handler before adding it keeps repeated pauses from subscribing it
                // more than once.
                GSTime.OnServerTimeUpdated -= Event_OnServerTimeUpdated;
                GSTime.OnServerTimeUpdated += Event_OnServerTimeUpdated;
            }
            else
            {
                // The coroutine delays the sync by one frame before calling TrySync.
                StartCoroutine(SyncNextFrame());
            }
        }


        System.Collections.IEnumerator SyncNextFrame()
        {
            yield return null;

            bool syncSuccess = SingletonMonoBehaviour<GameController>.Instance.GameSparksTime.TrySync();

            if ( !syncSuccess )
            {
                FailedResume();
            }

        }


        void Event_OnServerTimeUpdated(GSTime lTime)
        {
            // For example, a timestamp difference of 45000 gives 45, which restarts the game if
            // the suspend was full and the threshold is 30.
            var suspendTime = ((float)(SingletonMonoBehaviour<GameController>.Instance.UtcNowTimestamp - m_SuspendTimestamp) / 1000.0f );
            var willRestart = ForceRestartOnResume || ( m_FullSuspend && suspendTime > m_RestartThreshold);

            Debug.Log(string.Format("Event_OnServerTimeUpdated called: suspend time = {0}  will restart = {1}", suspendTime, willRestart));
            ProcessResumeInternal(suspendTime, willRestart);

            // Unsubscribes after handling, so each pause leads to at most one resume from this
            // event.
            GSTime.OnServerTimeUpdated -= Event_OnServerTimeUpdated;
        }


        private void FailedResume()
        {
            Debug.LogWarning("Resume failed, considering failed to connect to server.");

            GSTime.OnServerTimeUpdated -= Event_OnServerTimeUpdated;

            // A failed sync is treated as a zero-length suspend that always requests a restart.
            ProcessResumeInternal(0, true);
        }


        /// <summary>
        /// Suspendables see m_FullSuspend before it is cleared; the restart runs only after all of
        /// them have been notified, and only if BlockRestart is false.
        /// </summary>
        private void ProcessResumeInternal(float lSuspendTime, bool lWillRestart)
        {
            ForceRestartOnResume = false;

            if (m_Suspendables != null)
            {
                for (int i = 0; i < m_Suspendables.Count; i++)
                {
                    m_Suspendables[i].OnResume(m_FullSuspend, lSuspendTime, lWillRestart);
                }
            }

            m_FullSuspend = false;

            if (lWillRestart == true && BlockRestart == false)
            {
                SingletonMonoBehaviour<GameController>.Instance.RestartGame(false);
            }
        }


        public void PostLoadInit()
        {
            m_GameLoadComplete = true;
        }



        public override void Awake()
        {
            base.Awake();


            // Adds two entries through MoonBug.AddFunction whose actions run the pause path with
            // true and with false.
            MoonBug.AddFunction(-1, "App Suspend", () =>
            {
                OnApplicationPauseInternal(true);
            });

            MoonBug.AddFunction(-1, "App Resume", () =>
            {
                OnApplicationPauseInternal(false);
            });
        }
    }
