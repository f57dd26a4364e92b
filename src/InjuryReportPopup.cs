/*
 * Lists invalid cards as entries in a scrollable grid, remembers the first one, and can jump to
 * that card's info screen on the main menu. Entries are created on each show and destroyed on
 * hide.
 */
using System.Collections.Generic;
using BriviRix;
using UnityEngine;

public class InjuryReportPopup : UIPopup
{
	[SerializeField]
	private UIGrid m_ReportGrid;

	[SerializeField]
	private InjuryInfomration m_InjuryBasePrefab;

	[SerializeField]
	private UIScrollView m_ReportScrollView;

	[SerializeField]
	private UILabel m_FirstInjuryLabel;

	[SerializeField]
	private TweenGroupController m_TweenGroupController;

	private Card m_FirstPlayerCard;

	protected override string m_ScreenName
	{
		get
		{
			return "InjuryReportInner";
		}
	}

	public override void Awake()
	{
		base.Awake();
	}

	public void ShowMenu(List<Card> lInvalidCards)
	{
		// Reset on each show. After the loop it holds lInvalidCards[0], or null if the list is
		// empty.
		m_FirstPlayerCard = null;
		m_FirstInjuryLabel.gameObject.SetActive(false);
		m_TweenGroupController.PlayTweenGroupForward(0, false, true);
		for (int i = 0; i < lInvalidCards.Count; i++)
		{
			InjuryInfomration injuryInfomration = Object.Instantiate(m_InjuryBasePrefab);
			Generic.ObjectAttach(injuryInfomration.transform, m_ReportGrid.transform);
			injuryInfomration.Init(lInvalidCards[i]);
			if (m_FirstPlayerCard == null)
			{
				m_FirstPlayerCard = lInvalidCards[i];
			}
			// Connecting the drag to the report scroll view lets a drag on an entry scroll the
			// list.
			injuryInfomration.GetComponent<UIDragScrollView>().scrollView = m_ReportScrollView;
		}
		m_ReportGrid.repositionNow = true;
		m_ReportGrid.Reposition();
		base.ShowMenu();
	}

	public override void HideMenu()
	{
		base.HideMenu();
		// Clearing the grid after hiding means the next show starts empty instead of stacking
		// entries.
		Generic.DestroyChildren(m_ReportGrid.transform);
	}

	public void DirectToCardInfoScreen()
	{
		MainMenu lMainMenu = UI.Instance.GetScreen<MainMenu>();
		// Passing true finds the team panel even when it is inactive.
		SwipePanelTeam lTeamPanel = lMainMenu.GetComponentInChildren<SwipePanelTeam>(true);
		if (m_FirstPlayerCard != null)
		{
			for (int i = 0; i < lTeamPanel.TeamDisplay.PlayerDisplays.Length; i++)
			{
				// Cards are matched by ID. If no display matches, no info screen opens, but the
				// popup still hides.
				if (lTeamPanel.TeamDisplay.PlayerDisplays[i].GetCard.ID == m_FirstPlayerCard.ID)
				{
					UI.Instance.GetScreen<CardInfoScreen>().ShowMenu(lTeamPanel.TeamDisplay.PlayerDisplays[i]);
					break;
				}
			}
		}
		HideMenu();
	}
}
