/*
 * Command that resumes an existing match through the scene's LobbyManager and shows the
 * looking-for-opponent screen while it waits. The constructor starts the resume and listens for
 * matchmaking messages. Execute only reports whether a finishing message has arrived. Failure
 * messages finish the command, and InMatch also starts a match unless the league menu will respond
 * to the message itself.
 */
using UnityEngine;
using System;

using BriviRix.Multiplayer;
using BriviRix.Multiplayer.Responses;

public class ReconnectMatchCommand : ICommand 
{
	private LobbyManager	m_LobbyManager;
	private FenmevoMatchData 	m_MatchData;

	public ReconnectMatchCommand(FenmevoMatchData lMatchData)
	{

		// Removing the handler before adding it keeps this instance subscribed exactly once.
		LobbyManager.OnMatchmakingMessageChanged -= MatchmakingEvent_OnMessageChange;
		LobbyManager.OnMatchmakingMessageChanged += MatchmakingEvent_OnMessageChange;

		if (m_LookingForOpponentScreen == null) {
			m_LookingForOpponentScreen = UI.Instance.GetScreen<LookingForOpponentScreen>();
		}
		m_LookingForOpponentScreen.ShowMenu ();

		m_LobbyManager = GameObject.FindObjectOfType<BriviRix.Multiplayer.LobbyManager>();
		m_LobbyManager.ResumeMatch (lMatchData, LeagueConfigUtility.GetCurrentLeague());
	}

	private bool m_CommandFinished;
	private bool CommandFinished { 
		get {
			return m_CommandFinished;
		}
		set {
			m_CommandFinished = value;

			// The event is static, so it would keep referencing this command and keep calling it
			// after it finishes.
			if(m_CommandFinished == true)
			{
				LobbyManager.OnMatchmakingMessageChanged -= MatchmakingEvent_OnMessageChange;
			}
		}
	}

	private LookingForOpponentScreen m_LookingForOpponentScreen;

	public void Cancel()
	{
		throw new NotImplementedException ("Cannot cancel this command");
	}

	public bool Execute ()
	{
		if (CommandFinished) {
			LobbyManager.OnMatchmakingMessageChanged -= MatchmakingEvent_OnMessageChange;
		}
		return CommandFinished;
	}

	//On Message change
	private void MatchmakingEvent_OnMessageChange( LobbyManager.eMatchmakingMsg lMatchmakingState )
	{
		switch( lMatchmakingState )
		{
		case LobbyManager.eMatchmakingMsg.Failed_ResponseServerError:
		{
			Debug.Log ("[ReconnectMatchCommand]::ResumeMatch - Cannot resume match. Received Failed_ResponseServerError message");

			CommandFinished = true;
			break;
		}
		case LobbyManager.eMatchmakingMsg.Failed:
		{
			Debug.Log ("[ReconnectMatchCommand]::ResumeMatch - Cannot resume match. Received Failed message");

			CommandFinished = true;
			break;
		}
		case LobbyManager.eMatchmakingMsg.InMatch_FatalError:
		{
			Debug.Log ("[ReconnectMatchCommand]::ResumeMatch - Cannot resume match. Received Failed message");

			CommandFinished = true;
			break;
		}
		case LobbyManager.eMatchmakingMsg.InMatch:
		{
				Debug.Log ("[ReconnectMatchCommand:" + GetHashCode() + "]::ResumeMatch - Received message " + lMatchmakingState);
				LeagueMenu _LeagueMenu = UI.Instance.GetScreen<LeagueMenu> ();
				// The match is started here only when the league menu reports it will not respond
				// to the same message.
				if (_LeagueMenu.WillRespondToOnMessageChange == false) {
				 	SingletonMonoBehaviour<GameController>.Instance.StartMatch( m_LobbyManager );
				}
				CommandFinished = true;
				break;
		}
		default:
		{
			// Any other message is only logged and leaves the command running.
			Debug.Log ("[ReconnectMatchCommand]::ResumeMatch - Received message " + lMatchmakingState);

			break;
		}
		}
	}

}
