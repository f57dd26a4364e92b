/*
 * A match is found in two asynchronous steps: a tournament access request, then a connection to
 * the realtime channel named by the returned lobby identifier. The caller receives a
 * FuzzNetRealtimeMatch on success, or a null match with a message. Before each step continues, it
 * compares a cancel flag and the request id it captured against the current values, so a response
 * from an abandoned or superseded search is dropped. A channel that opens for such a search is
 * closed. LeaveActiveMatch raises the cancel flag and closes the current channel, and FindMatch
 * calls it first, so only one match is held at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using EvneDor;
using EvneDor.RealtimeChannel.RealtimeChannelManager;
using EvneDor.RealtimeChannel.RealtimeChannel;
using EvneDor.MatchmakingV2.Tournament;
using EvneDor.RealtimeChannel.Server.Channel;

public class FuzzNetMatchmaker : IMatchmaker
{
    private FuzzNetRealtimeMatch m_ActiveMatch;
    /// <summary>
    /// Set by LeaveActiveMatch and cleared at the start of each FindMatch.
    /// </summary>
    private bool m_Cancelled;
    /// <summary>
    /// Incremented per FindMatch, and each callback keeps its own copy; if calls 1 and 2 are made,
    /// a late response for call 1 sees 1 != 2 and is ignored.
    /// </summary>
    private int m_RequestId;

    public IMultiplayerMatch ActiveMatch
    {
        get { return m_ActiveMatch; }
    }

    public FuzzNetMatchmaker()
    {
    }

    public void FindMatch(string lMatchType, Matchmaking.FindMatchDelegate lCallback)
    {
        // This sets m_Cancelled, which the next line clears again, so it is the request id check
        // that discards responses to earlier calls.
        LeaveActiveMatch();

        m_Cancelled = false;
        int lRequestId = ++m_RequestId;

        TournamentAccessRequest lAccessRequest = new TournamentAccessRequest();
        lAccessRequest.TournamentConfig = lMatchType;
        lAccessRequest.UserId = AnonymousIdentifierManager.AnonymousIdentifier;

        /* Handle response */
        lAccessRequest.fuzznetRequestCompleteCallback = delegate(FuzzNetRequest lRequest)
        {
            if (m_Cancelled || lRequestId != m_RequestId)
            {
                Debug.LogWarning("[FuzzNetMatchmaker] Tournament join request returned, but cancel flag raised, ignoring response.");
                return;
            }

            if (lRequest.fuzznetError != null)
            {
                Debug.LogError("[FuzzNetMatchmaker] TournamentAccessRequest Error: " + lRequest.fuzznetError.message);
                lCallback(null, lRequest.fuzznetError.message);
                return;
            }

            TournamentAccessResponse lResponse = lRequest.fuzznetResponse as TournamentAccessResponse;
            if (lResponse == null)
            {
                Debug.LogError("[FuzzNetMatchmaker] Failed to cast response to type TournamentAccessResponse");
                lCallback(null, "Invalid server response.");
                return;
            }

            /* Connect to channel */
            RealtimeChannelManager.Instance.GetChannelConnection(lResponse.LobbyIdentifier,
                delegate(RealtimeChannel lChannel)
                {
                    /* Failed connection */
                    if (lChannel == null)
                    {
                        // This check runs before the cancel check, so a failed connection still
                        // reports to the caller even if the search was cancelled meanwhile.
                        lCallback(null, "Failed to connect to channel.");
                        return;
                    }

                    if (m_Cancelled || lRequestId != m_RequestId)
                    {
                        Debug.LogWarning("[FuzzNetMatchmaker] Channel join response returned, but cancel flag raised, ignoring and closing connection.");
                        // Closing here keeps a channel from a stale search from staying open with
                        // nothing holding it.
                        RealtimeChannelManager.Instance.CloseChannel(lChannel);
                        return;
                    }

                    /* Construct multiplayer match */
                    m_ActiveMatch = new FuzzNetRealtimeMatch(lChannel);

                    /* Success */
                    lCallback(m_ActiveMatch, null);
                }
            );
        };

        AuthenticatedFuzzNetter lFuzzNetter = FuzzNetterManager.Instance.GetFuzzNetter(null);
        if (lFuzzNetter != null)
        {
            lFuzzNetter.Send(lAccessRequest);
        }
        else
        {
            Debug.LogError("[FuzzNetMatchmaker] Failed to obtain fuzznetter.");
            // With no fuzznetter, the caller gets both a null match and a null error message.
            lCallback(null, null);
        }
    }

    public void LeaveActiveMatch()
    {
        /* Cancel pending requests */
        m_Cancelled = true;

        /* Close rt connection */
        if (m_ActiveMatch != null)
        {
            // The channel is closed before the reference is dropped, because afterwards nothing
            // here can reach it.
            RealtimeChannelManager.Instance.CloseChannel(m_ActiveMatch.Channel);
            m_ActiveMatch = null;
        }
    }
}

/// <summary>
/// Wraps a realtime channel and keeps the list of client ids from the initial list and later
/// connect and disconnect events.
/// </summary>
public class FuzzNetRealtimeMatch : IMultiplayerMatch
{
    public RealtimeChannel Channel
    {
        get;
        private set;
    }

    public event Matchmaking.MessageDelegate OnMessageReceived;

    public string Identifier
    {
        get
        {
            // A null channel yields a null identifier, and Ready below yields false.
            return this.Channel == null ? null : this.Channel.Info.ChannelIdentifier;
        }
    }

    public bool Ready
    {
        get
        {
            return this.Channel == null ? false : this.Channel.Stable;
        }
    }

    public List<string> ConnectedClientIDs
    {
        get;
        private set;
    }

    public FuzzNetRealtimeMatch(RealtimeChannel lChannel)
    {
        // The list exists before any handler is attached, so the event handlers never see it as
        // null.
        ConnectedClientIDs = new List<string>();
        Channel = lChannel;
        Channel.OnReceiveInitialClientList += OnReceiveInitialClientList;
        Channel.OnOtherClientConnect += OnClientConnected;
        Channel.OnOtherClientDisconnect += OnClientDisconnected;
        Channel.OnMessageReceived += OnChannelMessageReceived;
        Channel.OnErrorReceived += OnErrorReceived;
    }

    public void SendData(object lData)
    {
        // Only EvneDorSerialisable values can go through the channel. Anything else is
        // logged and dropped.
        if (lData is EvneDorSerialisable)
        {
            Channel.SendData(lData as EvneDorSerialisable);
        }
        else
        {
            Debug.LogError("[FuzzNetRealtimeMatch] Unable to send object through channel that is noit of type EvneDorSerialisable");
        }
    }

    private void OnErrorReceived(FuzzNetError lError)
    {
        Debug.LogError("[FuzzNetRealtimeMatch] Channel Error: " + lError.message);
    }

    private void OnChannelMessageReceived(ClientMessageContainer lMessage)
    {
        // The null check covers the case where nothing has subscribed yet.
        if (OnMessageReceived != null)
        {
            OnMessageReceived(lMessage);
        }
    }

    /* Lobby management */
    private void OnReceiveInitialClientList(string[] lClientIds)
    {
        // Appends rather than replaces, so ids added by earlier connect events stay, and a second
        // initial list would add duplicates.
        for (int i = 0; i < lClientIds.Length; i++)
        {
            ConnectedClientIDs.Add(lClientIds[i]);
        }
    }

    private void OnClientConnected(ClientListChange lClientChange)
    {
        ConnectedClientIDs.Add(lClientChange.ClientIdentifier);
    }

    private void OnClientDisconnected(ClientListChange lClientChange)
    {
        // Removes only the first matching id.
        ConnectedClientIDs.Remove(lClientChange.ClientIdentifier);
    }
}
