/*
 * Fills the star rating detail popup from the team controller each time it opens: ShowMenu gathers
 * the active and out-of-position cards, passes them to the player tables and overall stats
 * widgets, sets the position warning, and only then shows the screen. Click handlers close the
 * popup and open or close the help screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class StarRatingDetailPopup : UIPopup
{
	[SerializeField]
	[Tooltip("Tween controller for this screen.")]
	private TweenGroupController m_TweenController;

	[SerializeField]
	[Tooltip("Player table objects in the popup.")]
	private PlayerTable[] m_PlayerTables;

	[SerializeField]
	[Tooltip("Overall stats information game object.")]
	private OverallStats[] m_OverallStats;

	[SerializeField]
	[Tooltip("Position warning group which displays when a player is out of position.")]
	private GameObject m_PositionWarningGroup;

    [SerializeField]
    [Tooltip("Help info screen")]
    private GameObject m_HelpInfoScreen;

	/// <summary>
	/// Replaced on every ShowMenu by the controller's active card list; the empty list from Awake
	/// only covers use before the first opening.
	/// </summary>
	private List<Card> m_ActiveTeam;

	private List<Card> m_OutOfPositionPlayers;

	protected override string m_ScreenName{ get { return "StarRatingDetailInner"; } }

	public override void Awake ()
	{
		m_ActiveTeam = new List<Card>();
		m_OutOfPositionPlayers = new List<Card>();
		base.Awake ();
	}

	public override void ShowMenu ()
	{
		// Data is refreshed before base.ShowMenu so the popup opens with current values.
		GetCardLists();
		UpdatePlayerTables();
		UpdateOverallStats();
		UpdatePositionWarningGroup();
		base.ShowMenu ();
	}

	private void GetCardLists()
	{
		m_ActiveTeam = SingletonMonoBehaviour<TeamManagementController>.Instance.ActiveCards;
		// Emptied before being handed to the controller, so entries from an earlier opening cannot
		// remain if the controller only appends.
		m_OutOfPositionPlayers.Clear();
		SingletonMonoBehaviour<TeamManagementController>.Instance.RetrieveOutOfPositionCardsFromActiveTeam(ref m_OutOfPositionPlayers);
	}

	private void UpdateOverallStats()
	{
		for (int i = 0; i < m_OverallStats.Length; i++)
		{
			m_OverallStats[i].UpdateInformation(m_ActiveTeam, m_OutOfPositionPlayers);
		}
	}

	private void UpdatePlayerTables()
	{
		// Tables are matched to cards by index, so m_PlayerTables needs at least as many entries
		// as the active team; extra tables keep their old contents.
		for (int i = 0; i < m_ActiveTeam.Count; i++)
		{
			Card card = m_ActiveTeam[i];
			bool isOutOfPosition = m_OutOfPositionPlayers.Contains(card);
			m_PlayerTables[i].UpdateInformation(m_ActiveTeam[i], isOutOfPosition);
		}
	}

	private void UpdatePositionWarningGroup()
	{
		if (m_PositionWarningGroup != null)
		{
            // The group is shown only when IsAPlayerOutOfPosition returns true.
            m_PositionWarningGroup.SetActive(SingletonMonoBehaviour<TeamManagementController>.Instance.IsAPlayerOutOfPosition());
		}
	}

	private void Event_OnOkayButtonClick()
	{
		HideMenu();
	}

    private void ButtonEvent_OnHelpOpenClick()
    {
        m_HelpInfoScreen.gameObject.SetActive(true);
    }

    private void ButtonEvent_OnHelpCloseClick()
    {
        m_HelpInfoScreen.gameObject.SetActive(false);
    }
}
