/*
 * Asks the GameSparks time object to resync with the server, then waits, polled through Execute,
 * until the server-time event fires or the timeout elapses. Setup subscribes to
 * GSTime.OnServerTimeUpdated before starting the sync and returns whether the sync started.
 * Execute adds each frame's time and returns true when the command is done. Each callback runs at
 * most once, and every exit path unsubscribes the handler.
 */
using GameSparks.Core;
using System;
using UnityEngine;



    public class ResyncTimeCommand : ICommand
    {
        public Action<GSTime> OnSuccess;
        public Action OnTimeout;

        private float m_MaxTimeoutSecs;
        private float m_CurrentTimeoutSecs;
        private bool m_HasResynced;


        public ResyncTimeCommand( float lMaxTimeoutSecs, Action<GSTime> lOnSuccessCallback, Action lOnTimeoutCallback)
        {
            m_MaxTimeoutSecs = lMaxTimeoutSecs;
            OnSuccess = lOnSuccessCallback;
            OnTimeout = lOnTimeoutCallback;
        }


        public bool Setup()
        {
            // Removing the handler before adding it keeps a repeated Setup from subscribing it
            // twice.
            GSTime.OnServerTimeUpdated -= NotifySuccess;
            GSTime.OnServerTimeUpdated += NotifySuccess;

            return SingletonMonoBehaviour<GameController>.Instance.GameSparksTime.TrySync();
        }

        public void Cancel()
        {
            GSTime.OnServerTimeUpdated -= NotifySuccess;
            
        }

        public bool Execute()
        {
            // Ends at once, calling neither callback, if the game controller is gone.
            if (SingletonMonoBehaviour<GameController>.Instance == null )
            {
                GSTime.OnServerTimeUpdated -= NotifySuccess;
                return true;
            }


            m_CurrentTimeoutSecs += Time.deltaTime;
            if(m_CurrentTimeoutSecs >= m_MaxTimeoutSecs)
            {
                NotifyTimeout();

                return true;
            }


            // m_HasResynced is set by the event handler, so the command completes on the first
            // Execute after the server time arrives.
            return m_HasResynced;
        }


        
        private void NotifySuccess(GSTime lGSTime)
        {
            GSTime.OnServerTimeUpdated -= NotifySuccess;
            m_HasResynced = true;

            if (OnSuccess != null)
            {
                OnSuccess(lGSTime);
                OnSuccess = null;
            }
        }

        private void NotifyTimeout()
        {
            GSTime.OnServerTimeUpdated -= NotifySuccess;
            if (OnTimeout != null)
            {
                OnTimeout();
                OnTimeout = null;
            }
        }




     
    }
