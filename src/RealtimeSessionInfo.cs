/*
 * Holds the connection details for a realtime match: host, port, access token, match ID and the
 * players with their peer IDs. It is built either from explicit values, copying the given player
 * list, or from a matchmaking MatchFoundMessage whose participants become RTPlayer entries.
 */
using System.Collections.Generic;
using GameSparks.Api.Messages;

public class RealtimeSessionInfo
{
	public string host { get; private set; }
	public string accessToken { get; private set; }
	public int port { get; private set; }
	public string matchID { get; private set; }

	public List<RTPlayer> playerList { get; private set; }

	public class RTPlayer
	{
		public string displayName { get; private set; }
		public string id { get; private set; }
		public int peerId { get; private set; }

		public bool isOnline;

		public RTPlayer(string lDisplayName, string lGameSparksId, int lPeerId)
		{
			displayName = lDisplayName;
			id = lGameSparksId;
			peerId = lPeerId;
		}
	}

	public RealtimeSessionInfo(string lHost, int lPort, string lAccessToken, string lMatchID, List<RTPlayer> lPlayerList)
	{
		host = lHost;
		accessToken = lAccessToken;
		port = lPort;
		matchID = lMatchID;

		// Copies the list so later changes to the caller's list do not affect this session; a null
		// list throws.
		playerList = new List<RTPlayer>(lPlayerList);
	}

	public RealtimeSessionInfo(MatchFoundMessage lMessage)
	{
		port = (int)lMessage.Port;
		host = lMessage.Host;
		accessToken = lMessage.AccessToken;
		matchID = lMessage.MatchId;

		playerList = new List<RTPlayer>();

		foreach(MatchFoundMessage._Participant currMember in lMessage.Participants)
		{
			playerList.Add(new RTPlayer(currMember.DisplayName, currMember.Id, (int)currMember.PeerId));
		}
	}
}
