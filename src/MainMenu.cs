using System.Collections.Generic;
using BriviRix.Multiplayer;
using UnityEngine;

/// <summary>
/// The front end: a swipe menu of panels (each named "SwipeMenu_" and its navigation button's
/// name) under a navigation bar, from which matches are started.
/// </summary>
public class MainMenu : UIScreen
{
	private const string PANEL_PREFIX = "SwipeMenu_";

	/// <summary>
	/// Set once the swipe menu first settles on a panel; focus changes before that are the menu
	/// opening.
	/// </summary>
	public static bool InitialFocusComplete { get; private set; }

	[SerializeField]
	private UISwipeMenu m_SwipeMenu;

	[SerializeField]
	private TweenGroupController m_TweenGroupController;

	[SerializeField]
	private GameObject m_NavBar;

	[SerializeField]
	private string m_DefaultPanel = "MatchPanel";

	private UISwipeMenuPanel m_ReturnPanel;

	private bool m_StoreLoaded;

	protected override string m_ScreenName { get { return "MainMenuInner"; } }

	public UISwipeMenu SwipeMenu { get { return m_SwipeMenu; } }
	public TweenGroupController TweenGroupController { get { return m_TweenGroupController; } }
	public SwipePanelMatch MatchPanel { get { return GetComponentInChildren<SwipePanelMatch>(true); } }
	public SwipePanelTeam TeamPanel { get { return GetComponentInChildren<SwipePanelTeam>(true); } }
	public SwipePanelStore StorePanel { get { return GetComponentInChildren<SwipePanelStore>(true); } }

	public override void Awake()
	{
		base.Awake();

		m_SwipeMenu.OnFocusChangeComplete += OnFocusChangeComplete;
	}

	/// <summary>
	/// Opens on the panel set to return to, else stays on the panel it was on, else opens on the
	/// default panel. The first time, the store panel loads its groups.
	/// </summary>
	public override void ShowMenu()
	{
		base.ShowMenu();

		// The first show follows the game's load: the store panel builds its groups from the loaded store.
		if (!m_StoreLoaded)
		{
			m_StoreLoaded = true;
			StorePanel.InitialiseStorePanel(true);
		}

		UISwipeMenuPanel lPanel = m_ReturnPanel;
		m_ReturnPanel = null;

		if (lPanel == null && m_SwipeMenu.TargetPanel == null)
		{
			lPanel = GetMenuPanel(m_DefaultPanel);
		}

		if (lPanel != null)
		{
			m_SwipeMenu.CenterOnPanel(lPanel);
		}
	}

	/// <summary>
	/// Back from a match; with a new pack in the inventory the match panel shows it landing.
	/// </summary>
	public void ShowMenuReturn(bool lDisplayPackOpenScreen)
	{
		if (lDisplayPackOpenScreen)
		{
			m_ReturnPanel = GetMenuPanel(m_DefaultPanel);
		}

		ShowMenu();

		if (lDisplayPackOpenScreen)
		{
			MatchPanel.RefreshAllPackInventoryDisplays();
		}
	}

	public void SetReturnPanel(UISwipeMenuPanel lPanel)
	{
		m_ReturnPanel = lPanel;
	}

	public UISwipeMenuPanel GetMenuPanel(string lName)
	{
		return m_SwipeMenu.GetPanelFromName(PANEL_PREFIX + lName);
	}

	/// <summary>
	/// Hides the menu's window under a full screen (card info) without closing the menu.
	/// </summary>
	public void DisplayMenu(bool lDisplay)
	{
		Window.SetActive(lDisplay);
	}

	public void DisplayNavBar(bool lDisplay)
	{
		m_NavBar.SetActive(lDisplay);
	}

	/// <summary>
	/// A team with an injured player does not play: the injury report shows them instead.
	/// </summary>
	public bool CheckStartMatch()
	{
		List<Card> lInjured = SingletonMonoBehaviour<TeamManagementController>.Instance.ActiveCards.FindAll((lCard) => lCard.HasInjury);

		if (lInjured.Count > 0)
		{
			SingletonMonoBehaviour<UI>.Instance.GetScreen<InjuryReportPopup>().ShowMenu(lInjured);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Searches for a match in the current league (for a challenge event, or against a friend) and
	/// enters the match state, which plays it once it is found.
	/// </summary>
	public void StartMatch(string lChallengeEventId, string lFriendInstanceId)
	{
		LobbyManager lLobbyManager = FindObjectOfType<LobbyManager>();

		lLobbyManager.FindMatch(LeagueConfigUtility.GetCurrentLeague(), lChallengeEventId, lFriendInstanceId);
		SingletonMonoBehaviour<GameController>.Instance.StartMatch(lLobbyManager);
	}

	private void OnFocusChangeComplete(UISwipeMenuPanel lPanel)
	{
		InitialFocusComplete = true;
	}
}
