using BriviRix.Multiplayer;
using UnityEngine;

/// <summary>
/// Shown while matchmaking or rejoining a match, with a message that can change as it waits. It says
/// the match is being rejoined until told otherwise, and goes once the lobby reports the match begun,
/// failed or given up.
/// </summary>
public class LookingForOpponentScreen : UIScreen
{
	[SerializeField]
	private UILabel m_MessageLabel;

	protected override string m_ScreenName { get { return "LookingForOpponentInner"; } }

	public override void ShowMenu()
	{
		base.ShowMenu();
		SwitchMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.RejoiningMatch));
		LobbyManager.OnMatchmakingMessageChanged -= Event_OnMatchmakingMessageChanged;
		LobbyManager.OnMatchmakingMessageChanged += Event_OnMatchmakingMessageChanged;
	}

	public override void HideMenu()
	{
		LobbyManager.OnMatchmakingMessageChanged -= Event_OnMatchmakingMessageChanged;
		base.HideMenu();
	}

	public void SwitchMessage(string lMessage)
	{
		m_MessageLabel.text = lMessage;
	}

	private void Event_OnMatchmakingMessageChanged(LobbyManager.eMatchmakingMsg lMessage)
	{
		if (lMessage != LobbyManager.eMatchmakingMsg.Searching && lMessage != LobbyManager.eMatchmakingMsg.WaitingForMatchData && lMessage != LobbyManager.eMatchmakingMsg.HasPlayerDetails)
		{
			HideMenu();
		}
	}
}
