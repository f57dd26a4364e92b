/*
 * Builds the country purchase grid from the WorldCup store front each time the component is
 * enabled, and destroys those buttons when it is disabled. Items are sorted by description. When
 * the game config supplies an override entry for the current day, items whose short codes end with
 * that day's suffixes move into a separate priority grid shown above the main grid. Each unowned
 * item's button opens the country purchase popup. UpdateButtons later switches buttons to
 * purchased after the inventory changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CountryPurchaseContentController : UIComponent
{
	// UI
	[SerializeField] private GameObject m_UITeamPurchasedButtonPrefab;
	[SerializeField] private UIScrollView m_ItemsScrollView;
	/// <summary>
	/// Vertical gap added under the priority rows when the content grid is pushed down below them.
	/// </summary>
	[SerializeField] private int m_TitleOffset;

	[SerializeField] private UIGrid m_PriorityGrid;
	[SerializeField] private Transform m_PriorityTransform;

	[SerializeField] private UIGrid m_ContentGrid;
	[SerializeField] private Transform m_ContentTransform;

	[SerializeField] private GameObject m_WaitMessage;

	[SerializeField] private TweenedPopupMarker m_TweenedPopupMarker;
		
	/// <summary>
	/// Whole days since the override start date. It is recomputed on each rebuild and used as the
	/// index into m_DailyOverride.
	/// </summary>
	[SerializeField] private int m_Day;

	// cache the supported club
	private List<UIPurchasedButton> m_CountryButtonList;

	// team button hilight
	public static Action<ClubData> OnActiveTeamChangeButtonSelect;

	/// <summary>
	/// One entry per day counted from m_DailyOverrideDate, each a space-separated list of
	/// short-code suffixes; null until OnGameConfig receives a config.
	/// </summary>
	private string[] m_DailyOverride;
	private DateTime m_DailyOverrideDate;

	//========================================================================================================
	// EVENTS

	void OnEnable()
	{
		RepopulateGrid();
	}

	void OnDisable()
	{
		ClearContentGrid();
	}

	//========================================================================================================
	// FUNCTIONS

	#region FUNCTIONS

	protected override void OnSetup(SwipePanelBase lSwipePanel)
	{
		base.OnSetup(lSwipePanel);
	}

	public void OnGameConfig(GameConfig lGameConfig)
	{
		if (lGameConfig != null)
		{
			// StartDay is read as milliseconds since the Unix epoch. If this is never called, the
			// date stays default(DateTime), so the null override array alone keeps the priority
			// section empty.
			m_DailyOverrideDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(lGameConfig.StoreFlags.StartDay);
			m_DailyOverride = lGameConfig.StoreFlags.Days;
		}
	}

	public void RepopulateGrid()
	{
		CreateCountryButtons();

		if (m_PriorityGrid != null)
		{
			m_PriorityGrid.repositionNow = true;
		}

		if (m_ContentGrid != null)
		{
			m_ContentGrid.repositionNow = true;
		}
			
		if(m_ItemsScrollView != null)
		{
			m_ItemsScrollView.RestrictWithinBounds(true);
		}
	}

	private void CreateCountryButtons()
	{
		if (m_CountryButtonList == null)
		{
			m_CountryButtonList = new List<UIPurchasedButton>();
		}

		// The items go into a new list, so the sort and the removals below do not change the store
		// front's own item list.
		List<GSStore.StoreItem> sortedItems = new List<GSStore.StoreItem>(SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.GetStoreFront("WorldCup").Items);

		sortedItems.Sort((GSStore.StoreItem lItemLHS, GSStore.StoreItem lItemRHS) =>
		{
			return lItemLHS.Description.CompareTo(lItemRHS.Description);
		});

		List<GSStore.StoreItem> priorityItems = new List<GSStore.StoreItem>();

		if (SingletonMonoBehaviour<GameController>.Instance.UtcNow >= m_DailyOverrideDate)
		{
			// TimeSpan.Days truncates, so the index steps up at each full 24 hours after the
			// start.
			m_Day = SingletonMonoBehaviour<GameController>.Instance.UtcNow.Subtract(m_DailyOverrideDate).Days;

			if (m_DailyOverride != null && (m_Day >= 0 && m_Day < m_DailyOverride.Length) && !(string.IsNullOrEmpty(m_DailyOverride[m_Day])))
			{
				// Example: an entry "ab cd" gives two suffixes. For each suffix, the first
				// remaining item whose short code ends with it is moved to the priority list, so
				// one suffix pulls at most one item.
				string[] shortCodeSuffixes = m_DailyOverride[m_Day].Split(' ');

				for (int i = 0; i < shortCodeSuffixes.Length; i++)
				{
					for (int j = 0; j < sortedItems.Count; j++)
					{
						if (sortedItems[j].ShortCode.EndsWith(shortCodeSuffixes[i]))
						{
							priorityItems.Add(sortedItems[j]);
							sortedItems.RemoveAt(j);
							// Breaking right after RemoveAt stops the loop from reading indices
							// that have just shifted.
							break;
						}
					}
				}
			}
		}

		if (priorityItems.Count > 0)
		{
			m_PriorityTransform.gameObject.SetActive(true);
			DisplayList(priorityItems, m_PriorityGrid.gameObject);

			Vector3 position = Vector3.zero;
			// Assumes four columns in the priority grid. Example: 5 items, cellHeight 100 and
			// m_TitleOffset 40 give ceil(5/4) = 2 rows, so y = -(200 + 40) = -240.
			position.y = -((m_PriorityGrid.cellHeight * Mathf.CeilToInt((float)priorityItems.Count / 4.0f)) + m_TitleOffset);
			m_ContentTransform.localPosition = position;
		}
		else
		{
			m_PriorityTransform.gameObject.SetActive(false);
			m_ContentTransform.localPosition = Vector3.zero;
		}

		DisplayList(sortedItems, m_ContentGrid.gameObject);
	}
		
	private void DisplayList(List<GSStore.StoreItem> lSortedItems, GameObject lGrid)
	{
		// Every button in both grids is given the club with ID 1 as its club data.
		ClubData clubData = BigDataUtils.RetrieveClubData(1);
		
		for (int i = 0; i < lSortedItems.Count; i++)
		{
			GSStore.StoreItem item = lSortedItems[i];
			GameObject buttonObject = NGUITools.AddChild(lGrid, m_UITeamPurchasedButtonPrefab);
			UICountryButton button = buttonObject.GetComponent<UICountryButton>();

			int itemCount = SingletonMonoBehaviour<GSInventoryManager>.Instance.CheckItem(item);
			// Owned items are shown selected with no cost and get no press handler, so only
			// unowned items can open the popup.
			if(itemCount > 0)
			{
				button.SetUpPurchase(item, true, clubData);
			}
			else
			{
				button.SetUpPurchase(item, false, clubData);
				button.OnPressed += Event_OnTeamPurchaseButtonPressed;
			}
			
			// Buttons from both grids go into this one list, so ClearContentGrid and UpdateButtons
			// reach all of them.
			m_CountryButtonList.Add(button);
		}
	}

	private void Event_OnTeamPurchaseButtonPressed(UIPurchasedButton lButton)
	{
		UICountryButton button = (UICountryButton)lButton;

		// Presses on selected buttons are ignored; this includes owned items, because
		// SetUpPurchase selects them.
		if(button != null && !button.IsSelected)
		{
			SingletonMonoBehaviour<UI>.Instance.GetScreen<CountryPurchasePopup>().ShowMenuIndividual(button.Item, button);
		}
	}

	private void ClearContentGrid()
	{
		if (m_CountryButtonList != null)
		{
			for (int i = 0; i < m_CountryButtonList.Count; i++)
			{
				// Buttons leave the grids only through this list, so a button missing from it
				// would survive a disable.
				Destroy(m_CountryButtonList[i].gameObject);
			}

			m_CountryButtonList.Clear();
		}
	}
		
	public void UpdateButtons()
	{
		if (m_CountryButtonList != null)
		{
			for (int i = 0; i < m_CountryButtonList.Count; i++)
			{
				UICountryButton button = (UICountryButton)m_CountryButtonList[i];
				int itemCount = SingletonMonoBehaviour<GSInventoryManager>.Instance.CheckItem(button.Item);

				// Buttons whose item is still unowned are left unchanged; Purchased marks the
				// others owned and removes their press handlers.
				if(itemCount > 0)
				{
					button.Purchased();
				}
			}
		}
	}

	#endregion
}
