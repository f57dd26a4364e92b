using BriviRix.Multiplayer;

/// <summary>
/// The league screen a match is searched from. While it shows, it answers the matchmaking messages
/// itself and starts the match once one is found.
/// </summary>
public class LeagueMenu : UIScreen
{
	protected override string m_ScreenName { get { return "LeagueMenuInner"; } }

	public bool WillRespondToOnMessageChange { get { return IsScreenActive; } }

	public override void ShowMenu()
	{
		base.ShowMenu();

		LobbyManager.OnMatchmakingMessageChanged -= MatchmakingEvent_OnMessageChange;
		LobbyManager.OnMatchmakingMessageChanged += MatchmakingEvent_OnMessageChange;
	}

	public override void HideMenu()
	{
		LobbyManager.OnMatchmakingMessageChanged -= MatchmakingEvent_OnMessageChange;

		base.HideMenu();
	}

	private void MatchmakingEvent_OnMessageChange(LobbyManager.eMatchmakingMsg lMessage)
	{
		if (lMessage == LobbyManager.eMatchmakingMsg.InMatch)
		{
			SingletonMonoBehaviour<GameController>.Instance.StartMatch(FindObjectOfType<LobbyManager>());
		}
	}
}
