/*
 * Matchmaking contracts: an IMatchmaker finds or leaves a match and reports the result or an error
 * through FindMatchDelegate, while an IMultiplayerMatch sends data and raises OnMessageReceived
 * for incoming messages; Matchmaking only holds the delegate types.
 */
using System.Collections.Generic;

using UnityEngine;

public interface IMatchmaker
{
	void FindMatch (string lMatchType, Matchmaking.FindMatchDelegate lCallback);
	
	void LeaveActiveMatch ();
	
	IMultiplayerMatch ActiveMatch { get; }
}

public interface IMultiplayerMatch
{
	event Matchmaking.MessageDelegate OnMessageReceived;
	
	string Identifier { get; }
	
	bool Ready { get; }
	
	List<string> ConnectedClientIDs { get; }
	
	void SendData (object lData);
}

public static class Matchmaking
{
	public delegate void FindMatchDelegate (IMultiplayerMatch lChannel, string lError);
	public delegate void MessageDelegate (object lMessage);
}
