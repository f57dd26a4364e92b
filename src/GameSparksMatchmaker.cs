/*
 * Matches are requested from the GameSparks matchmaking module with the player's trophy count, and
 * the resulting realtime channel is wrapped in a GSRealtimeMatch. While a match is active, its
 * channel is also the sync channel of the time module. m_ActiveRequestMatchType is non-null only
 * while a search awaits its response, which lets LeaveActiveMatch cancel that search.
 * MatchmakingPlayer holds nothing but a client id.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameSparksMatchmaker : IMatchmaker
{
	private GSMatchmaking			m_GameSparksMatchmaking;
	private GSRealtimeMatch			m_ActiveMatch;
	private GSTime					m_GameSparksTime;
	private string					m_ActiveRequestMatchType;

	private const string MATCH_SHORT_KEY = "StandardMatch";

	public IMultiplayerMatch ActiveMatch
	{
		get { return m_ActiveMatch; }
	}

	public GameSparksMatchmaker()
	{
		// The manager is looked up in the scene at construction time; only the matchmaking module
		// is null-checked later, in FindMatch.
		GameSparksManager lGameSparksManager = GameObject.FindObjectOfType<GameSparksManager>();
		m_GameSparksTime = lGameSparksManager.GetModule<GSTime>();
		m_GameSparksMatchmaking = lGameSparksManager.GetModule<GSMatchmaking>();
	}

    public void FindMatch(string lMatchType, Matchmaking.FindMatchDelegate lCallback)
    {
    	if (m_GameSparksMatchmaking == null)
		{
			Debug.LogError("[GameSparkMatchmaker] Unable to find match as GameSparksManager.Instance is null.");
			lCallback(null, "GameSparksManager.Instance is null");
			return;
		}

		// Marks a search as pending; the response callback clears it on both success and failure.
		m_ActiveRequestMatchType = lMatchType;

		//Specify your trophy value - This MUST be pulled
		//from a players wallet balance as it communicates server side to retrieve
		//bracket values
		int playerTrophies = SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.TROPHY).CurrentAmount;

		//Query the server for available matches
		m_GameSparksMatchmaking.FindMatch(MATCH_SHORT_KEY, delegate(GSRealtimeChannel lChannel, string lError)
		{
			if (lChannel == null)
			{
				lCallback(null, lError);
			}
			else
			{
				// Set channnel for score syncing
				m_GameSparksTime.SetSyncChannel(lChannel);

				/* Construct multiplayer match */
				m_ActiveMatch = new GSRealtimeMatch(lChannel);

				/* Success */
				lCallback(m_ActiveMatch, null);
			}

			m_ActiveRequestMatchType = null;
		}, playerTrophies, lMatchType, null, null);
    }

    public void LeaveActiveMatch()
    {
    	Debug.Log("GameSparksMatchmaker LeaveActiveMatch called");
    	// The search is cancelled only while one is pending; after a response, only the active
    	// match is torn down.
    	if (!string.IsNullOrEmpty(m_ActiveRequestMatchType))
    	{
    		Debug.Log("GameSparksMatchmaker calling CancelFindMatch");
    		m_GameSparksMatchmaking.CancelFindMatch(MATCH_SHORT_KEY, m_ActiveRequestMatchType);
    		m_ActiveRequestMatchType = null;
    	}

    	if (m_ActiveMatch != null)
    	{
    		// The sync channel is cleared before disconnecting, so the time module is not left
    		// holding a channel that is closing.
    		m_GameSparksTime.SetSyncChannel(null);
			m_ActiveMatch.Channel.Disconnect(true);
			m_ActiveMatch = null;
    	}
    }
}

public class GSRealtimeMatch : IMultiplayerMatch
{
	public GSRealtimeChannel Channel
	{
		get;
		private set;
	}

	public event Matchmaking.MessageDelegate OnMessageReceived;

	public string Identifier
	{
		get
		{
			return this.Channel == null ? null : this.Channel.sessionInfo.matchID;
		}
	}

	public bool Ready
	{
		get
		{
			return this.Channel == null ? false : this.Channel.isReady;
		}
	}

	public List<string> ConnectedClientIDs
	{
		get;
		private set;
	}

	public GSRealtimeMatch(GSRealtimeChannel lChannel)
	{
		ConnectedClientIDs = new List<string>();
		Channel = lChannel;
		// Client ids are read once from the session's player list at construction and are not
		// updated later in this class.
		for (int i = 0; i < Channel.sessionInfo.playerList.Count; i++)
		{
			ConnectedClientIDs.Add(Channel.sessionInfo.playerList[i].id);
		}
		/* Set channel callbacks */
		Channel.SetUnhandledPacketHandler(MessageRecieved);
	}

	private void OnPeerDisconnect(int lPeerId)
	{
	}

	public void SendData(object lData)
	{
		// Only RTData values are sent; anything else is dropped with an empty error log entry.
		if (lData is GameSparks.RT.RTData)
		{
			Channel.SendData(100, lData as GameSparks.RT.RTData, null);
		}
		else
		{
			Debug.LogError(string.Empty);
		}
	}

	private void MessageRecieved(GameSparks.RT.RTPacket lPacket)
	{
		if (OnMessageReceived != null) {
			// Packets the channel does not handle itself reach subscribers as raw RTPacket
			// objects.
			OnMessageReceived (lPacket);
		}
	}
}


public class MatchmakingPlayer
{
	public string ClientID
	{
		get;
		private set;
	}

	public MatchmakingPlayer(string lClientID)
	{
		ClientID = lClientID;
	}
}
