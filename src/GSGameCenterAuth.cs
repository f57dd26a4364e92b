/*
 * Forwards Game Center sign-in results to a GameSparks connect request. Authenticate on this build
 * only logs an error. The static callbacks, marked for native invocation, receive either signature
 * data, which is sent in a GameCenterConnectRequest, or a failure reason. The static m_Callback is
 * shared between them and cleared before it is invoked. On success the response is also stored on
 * the scene's GameSparksManager.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using AOT;
using System;
using UnityEngine;

public class GSGameCenterAuth : MonoBehaviour
{
    public void Authenticate(bool lSwitchIfPossible, Action<AuthenticationResponse> lCallback)
    {
        Debug.LogError("[GSGameCenterAuth] GameCenter connection not available on this platform.");
    }

    static Action<AuthenticationResponse> m_Callback;
    static bool m_SwitchIfPossible;
    static bool m_IgnoreResponse;

    static bool m_FirstAuth = true;

    /// <summary>
    /// Static and attributed because native code calls it through an OnSucceeded delegate, which
    /// under AOT must target a static method.
    /// </summary>
    [MonoPInvokeCallback (typeof(Online.GameCenterSignature.OnSucceeded))]
    static void OnAuthSucceeded ( string lPublicKeyUrl,
                                 ulong lTimestamp,
                                 string lSignature,
                                 string lSalt,
                                 string lPlayerID,
                                 string lAlias,
                                 string lBundleID)
    {
        new GameCenterConnectRequest()
                .SetDisplayName(lAlias)
                .SetExternalPlayerId(lPlayerID)
                .SetSwitchIfPossible(m_SwitchIfPossible)
                .SetSalt(lSalt)
                .SetSignature(lSignature)
                .SetPublicKeyUrl(lPublicKeyUrl)
                .SetTimestamp((long)lTimestamp)
                .Send((response) =>
                {
                    if (!response.HasErrors)
                    {
                        Debug.Log("[GSGameCenterAuth] Succeeded authorization to gamecenter.");
                        GameSparksManager lManager = FindObjectOfType<GameSparksManager>();
                        lManager.authenticationData = response;

                        if (m_Callback != null)
                        {
                            // Copied and cleared before the call, so a callback that starts a new
                            // authentication can set m_Callback without it being wiped afterwards.
                            Action<AuthenticationResponse> lCallbackCopy = m_Callback;
                            m_Callback = null;

                            lCallbackCopy(response);
                        }
                    }
                    else
                    {
                        Debug.LogWarning(string.Format("[GSGameCenterAuth] Error Authenticating With Social: {0}", response.Errors.JSON.ToString()));
                        if(m_Callback != null)
                        {
                            Action<AuthenticationResponse> lCallbackCopy = m_Callback;
                            m_Callback = null;

                            // A GameSparks error reaches the caller as a null response.
                            lCallbackCopy(null);
                        }
                    }
                });
    }

    [MonoPInvokeCallback (typeof(Online.GameCenterSignature.OnFailed))]
    static void OnAuthFailed ( string lReason )
    {
        Debug.Log("[GSGameCenter] AuthFailed to authenticate with gamecenter:" + lReason);

        // A failure before any GameSparks request also reports null to the stored callback,
        // clearing it first.
        Action<AuthenticationResponse> lCallbackCopy = m_Callback;
        m_Callback = null;

        lCallbackCopy(null);
    }
}
