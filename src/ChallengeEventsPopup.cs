/*
 * Bulletin for challenge event changes: it queues itself when events are new and the player has
 * reached a league, holds the completion callback until it closes, and its OK button moves the
 * main menu to the event panel.
 */
using UnityEngine;

public class ChallengeEventsPopup : BulletinPopup
{
	System.Action	m_Callback = null;

	protected override string m_ScreenName { get { return "ChallengeEventlInner"; } }

	public override void Awake()
	{
		ChallengeEventsManager.OnChallengeEventsChanged += OnChallengeEventsChanged;
	}

	public override void ShowMenu()
	{
		base.ShowMenu();
	}

	public override void HideMenu()
	{
		base.HideMenu();

		if (m_Callback != null)
			m_Callback();
	}

	private void OnChallengeEventsChanged( bool lNew, System.Action lCompleteCallback )
	{
		// Cleared first so that a change which queues nothing leaves no earlier callback to run on
		// hide.
		m_Callback = null;

		if (lNew && SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.HighestLeagueReached > 0)
		{
			m_Callback = lCompleteCallback;
			SingletonMonoBehaviour<BulletinManager>.Instance.QueueBulletin( "ChallengeEventsStarted" );
		}
	}

	public void Event_OkButton()
	{
		HideMenu();

		// Go to Event tab
		MainMenu mainMenu = SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>();
		mainMenu.SwipeMenu.CenterOnPanel(mainMenu.GetMenuPanel("EventPanel"));
	}
}
