using System;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;

/// <summary>
/// Only one callback is pending at a time in m_FindMatchCallback. Every path that answers it clears
/// it afterwards, so a caller is answered at most once.
/// </summary>
public class GSMatchmaking : MonoBehaviour
{
	public static Func<MatchmakingResponse, bool> OnMatchmakingResponse;

    public delegate void MatchRequestCallback(GSRealtimeChannel lResult, string lError);
    MatchRequestCallback m_FindMatchCallback;
    private List<GSMatchmakingWhitelistItem> m_ErrorWhitelist = new List<GSMatchmakingWhitelistItem>();

    /// <summary>
    ///  Add an error you don't want to be logged when they're returned by the matchmaking cloudcode
    /// </summary>
    /// <param name="lWhitelistItem">Item to add</param>
	public void AddItemToWhitelist(GSMatchmakingWhitelistItem lWhitelistItem)
    {
        // Null items and items already listed by Equals are skipped.
        if (lWhitelistItem != null && !m_ErrorWhitelist.Contains(lWhitelistItem))
        {
            m_ErrorWhitelist.Add(lWhitelistItem);
        }
    }

    /// <summary>
    ///  remove an error from the whitelist
    /// </summary>
    /// <param name="lWhitelistItem">Item to remove</param>
    public bool RemoveItemToWhitelist(GSMatchmakingWhitelistItem lWhitelistItem)
    {
        return m_ErrorWhitelist.Remove(lWhitelistItem);
    }

    /// <summary>
    /// An empty list never matches, so every error is logged.
    /// </summary>
    private bool ConfirmErrorAgainstWhitelist(string lError)
    {
        foreach (var lItem in m_ErrorWhitelist)
        {
            if (lItem.Confirm(lError))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    ///  Called to connect to a game via matchmaking
    /// </summary>
    /// <param name="lFindMatchCallback">returned to the caller when a match is found, or not found</param>
    /// <param name="lMatchType">shortcode of the matching configuration to use. Used to locate and configure
    /// the matching operation, for example configuring the match group, the match colour bonus</param>
    public void FindMatch(string lMatchType, MatchRequestCallback lFindMatchCallback, int lSkill = 0, string lMatchGroup = null, GSRequestData lMatchData = null, GSRequestData lUserData = null)
    {
        if (!GameSparks.Core.GS.Authenticated)
        {
            Debug.LogError("Unable to FindMatch if not authenticated with GameSparks first.");
            if (lFindMatchCallback != null)
            {
                lFindMatchCallback(null, "Not authenticated.");
            }
        }
        else
        {
            // This replaces a still-pending callback, and the earlier caller is never answered.
            m_FindMatchCallback = lFindMatchCallback;

            // These listeners are static and assigned rather than added, so any other handler for
            // these messages is replaced.
            MatchNotFoundMessage.Listener = OnMatchNotFound;
            MatchFoundMessage.Listener = OnMatchFound;

			Debug.Log("Attempting to find match...");

            MatchmakingRequest lRequest = new MatchmakingRequest();
			lRequest.SetMatchShortCode(lMatchType);
            lRequest.SetSkill(lSkill);
            // Optional fields are set only when given; an empty match group counts as none.
            if (lMatchData != null) {
                lRequest.SetMatchData(lMatchData);
            }

            if (lUserData != null)
            {
                lRequest.SetParticipantData(lUserData);
            }

		    if (!string.IsNullOrEmpty(lMatchGroup))
            {
                lRequest.SetMatchGroup(lMatchGroup);
            }

		    lRequest.Send((response) =>
            {
                // A null response answers nothing, and the callback stays pending.
                if (response != null)
                {
                    if (response.HasErrors)
                    {   
                        // Whitelisted errors are only kept out of the log; the callback still
                        // receives the error JSON.
                        if (!ConfirmErrorAgainstWhitelist(response.Errors.JSON))
                        {
                            Debug.LogError(response.Errors.JSON);
                        }

                        if (m_FindMatchCallback != null)
                        {
                            m_FindMatchCallback(null, response.Errors.JSON);
                            m_FindMatchCallback = null;
                        }
                    }
                    else
                    {
						// A successful response only queues the search; the result arrives later
						// through OnMatchFound or OnMatchNotFound. When the hook returns false the
						// pending callback is cleared, so those messages report nothing. With no
						// hook set the callback stays pending.
						if(OnMatchmakingResponse != null && !OnMatchmakingResponse(response)) {
							// If the check returns true, the player will stay in the callback. If false, we use the match found listeners.
							m_FindMatchCallback = null;
						}
                    }
                }
            });
        }
    }

    /// <summary>
    /// This answers synchronously and always hands back a channel. An existing child named
    /// "Channel_&lt;matchID&gt;" is reused only if it has a GSRealtimeChannel that is ready;
    /// otherwise a new one is made under the same name.
    /// </summary>
    public void ReconnectToMatch(RealtimeSessionInfo lRealtimeSessionInfo, MatchRequestCallback lReconnectToMatchCallback)
    {
        m_FindMatchCallback = lReconnectToMatchCallback;

        string lChannelName = "Channel_" + lRealtimeSessionInfo.matchID;
        Debug.Log("[GSMatchMaking] Attempting reconnect to existing " + lChannelName);

        //search for existing connection
        GSRealtimeChannel lChannel = null;
        GameObject lChannelObject = null;
        Transform lChannelTransformFound = base.transform.Find(lChannelName);
        if (lChannelTransformFound != null)
        {
            Debug.Log("[GSMatchMaking] Found existing " + lChannelName);
            lChannelObject = lChannelTransformFound.gameObject;
            lChannel = lChannelObject.GetComponent<GSRealtimeChannel>();
            if (lChannel != null)
            {
                if (lChannel.isReady)
                {
                    Debug.Log("[GSMatchMaking] Connection is ready to use on existing " + lChannelName);
                }
                else
                {
                    Debug.Log("[GSMatchMaking] Connection not ready to use on existing " + lChannelName);
                    lChannel = null;
                    lChannelObject = null;
                }
            }
            else
            {
                Debug.Log("[GSMatchMaking] No GSRealtimeChannel on existing " + lChannelName);
                lChannelObject = null;
            }
        }

        //create new connection if need be
        if (lChannelObject == null)
        {
            Debug.Log("[GSMatchMaking] Initialising new GSRealtimeChannel as could not use any existing " + lChannelName);
            lChannelObject = new GameObject(lChannelName);
            // Parenting under this transform lets a later ReconnectToMatch find the channel by
            // name with transform.Find.
            lChannelObject.transform.parent = this.transform;
            lChannel = lChannelObject.AddComponent<GSRealtimeChannel>();
            lChannel.InitializeChannel(lRealtimeSessionInfo);
        }

        //return channel
        if (m_FindMatchCallback != null)
        {
            m_FindMatchCallback(lChannel, null);
            m_FindMatchCallback = null;
        }
    }

    /// <summary>
    /// Cancels a current match request while matchmaking is still in progress
    /// </summary>
    /// <param name="lMatchType">Match Type to cancel. Leave blank if you want to cancel the match request NOT in ANY group</param>
    /// <param name="lMatchGroup">The Group the match request should be cancelled from. Leave blank if you want
    /// to cancel a match search that was initiated WITHOUT a group</param>
    /// <param name="lOnComplete">callback to determine if the cancellation was successful </param>
    public void CancelFindMatch(string lMatchType, string lMatchGroup, Action<bool> lOnComplete = null)
    {
        // Clearing the callback before sending means a match-found message arriving after the
        // cancel creates no channel and reports nothing.
        m_FindMatchCallback = null;

        new MatchmakingRequest()
            .SetAction("cancel")
            .SetMatchShortCode(lMatchType)
            .SetMatchGroup(lMatchGroup)
        .Send((response) =>
        {
            if (response.HasErrors)
            {
                Debug.LogError(response.Errors.JSON);
            }
            else
            {
                Debug.Log("Cancelled matchmaking succesfully!");
            }

            if (lOnComplete != null)
            {
                // This reports true only when the cancel request came back without errors.
                lOnComplete(response.HasErrors == false);
            }
        });
    }

    void OnMatchFound(MatchFoundMessage lMatchMessage)
    {
        Debug.Log("Match found! Creating channel connection.");
        // With no pending callback, no channel object is created.
        if (m_FindMatchCallback != null)
        {
            // The name follows the same "Channel_" + match id pattern that ReconnectToMatch
            // searches for.
            GameObject lChannelObject = new GameObject("Channel_" + lMatchMessage.MatchId);
            lChannelObject.transform.parent = this.transform;
            GSRealtimeChannel lChannel = lChannelObject.AddComponent<GSRealtimeChannel>();
            lChannel.InitializeChannel(lMatchMessage);
            m_FindMatchCallback(lChannel, null);
            m_FindMatchCallback = null;
        }
    }

    void OnMatchNotFound(MatchNotFoundMessage lMatchMessage)
    {
        Debug.Log("Match not found.");
        if (m_FindMatchCallback != null)
        {
            // Not found is reported with both arguments null, whereas a request error passes the
            // error JSON.
            m_FindMatchCallback(null, null);
            m_FindMatchCallback = null;
        }
    }
}

[Serializable]
public abstract class GSMatchmakingWhitelistItem
{
    /// <summary>
    /// Return true when the given error text should be kept out of the log.
    /// </summary>
    public abstract bool Confirm(string lErrorFromMatchmaker);
}
