/*
 * Runs one authentication at a time. It tries the serialized modules in array order and hands the
 * request to the first one that reports itself available. That module's callback stores a
 * successful response and pushes it onto the GameSparksManager found in the scene. It then clears
 * the in-progress flag and passes the result to the caller's handler. A call made while a request
 * is running is ignored, and its handler is never invoked.
 */
using System;
using UnityEngine;

namespace Fenmevo.Authentication
{
    public class AuthenticationManager : SingletonMonoBehaviour<AuthenticationManager>
    {
        public void Authenticate(object lAuthData, Action<object> lResultHandler)
        {
            if (m_AuthInProgress == false)
            {
                m_AuthResultHandler = lResultHandler;
                m_AuthData = lAuthData;

                m_AuthInProgress = true;
                AttemptAuthentication();
            }
        }

        /// <summary>
        /// Array order is priority: with two modules where index 0 reports unavailable, index 0 is
        /// logged and index 1 receives the request.
        /// </summary>
        private void AttemptAuthentication()
        {
            for (int i = 0; i < m_AuthModules.Length; ++i)
            {
                if (m_AuthModules[i].IsAvailable())
                {
                    m_AuthModules[i].Authenticate(m_AuthData, HandleAuthenticationResponse);
                    return;
                }

                Debug.Log("AuthenticationManager Module Unavailable: " + i + " - " + m_AuthModules[i].name);
            }

            Debug.LogError("Failed to find any working authentication mechanism");
            // With no module available the caller still gets an answer, null, and the in-progress
            // flag is cleared first.
            m_AuthInProgress = false;
            m_AuthResultHandler.Invoke(null);
        }

        private void HandleAuthenticationResponse(bool lSuccess, object lResultData)
        {
            if (lSuccess == true)
            {
                GameSparksManager gs = FindObjectOfType<GameSparksManager>();
                // A successful result must be a GameSparks AuthenticationResponse, or this cast
                // throws.
                gs.authenticationData = (global::GameSparks.Api.Responses.AuthenticationResponse)lResultData;

                m_AuthData = lResultData;
            }

            // On failure m_AuthData still holds the caller's request data; only a success replaces
            // it with the response.
            m_AuthInProgress = false;
            m_AuthResultHandler.Invoke(lResultData);
            m_AuthResultHandler = null;
        }

        [SerializeField] private BaseAuthModule[] m_AuthModules;

        private object m_AuthData;
        private bool m_AuthInProgress;
        private Action<object> m_AuthResultHandler;
    }
}
