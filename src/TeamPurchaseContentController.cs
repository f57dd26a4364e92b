/*
 * Lists the player's owned clubs in a team grid, with owned WorldCup country items in a second
 * grid positioned below it. Both kinds of button share one list, one press handler and one
 * highlight. On enable, the component subscribes to active club changes, builds the sorted club
 * list once, fills both grids and highlights the current club and kit. A press highlights the
 * button, swaps the scroll view for a wait message, raises the static
 * OnActiveTeamChangeButtonSelect with the club and kit, and restores the view after 1.5 seconds.
 * On disable, it unsubscribes and destroys every button.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TeamPurchaseContentController : UIComponent
{
	#region VARIABLES
	
	// UI
	[SerializeField] private float m_ColumnCount = 3f;
	/// <summary>
	/// Gap between the team rows and the country grid. m_ColumnCount sets how many team buttons
	/// make up one row in that calculation.
	/// </summary>
	[SerializeField] private float m_TitleOffset = 60f;
	[SerializeField] private GameObject m_UITeamPurchasedButtonPrefab;
	[SerializeField] private GameObject m_UICountryPurchasedButtonPrefab;
	[SerializeField] private UIScrollView m_ItemsScrollView;

	[SerializeField] private UIGrid m_TeamGrid;
	[SerializeField] private Transform m_TeamGridTransform;

    [SerializeField] private UIGrid m_CountryGrid;
    [SerializeField] private Transform m_CountryGridTransform;

    [SerializeField] private UILabel m_WaitMessage;

    [SerializeField] private GameObject m_CloseButton;

    // cache the supported club
    private List<UIPurchasedButton> m_TeamPurchaseButtonList;
	/// <summary>
	/// Built on the first enable and kept across later enables, sorted by internal name.
	/// </summary>
	private List<ClubData> m_ClubDataStore;
	private UIPurchasedButton m_LastButton;
    /// <summary>
    /// The club with ID 1. Every country button uses it as its club data.
    /// </summary>
    private ClubData m_GenericTeam;

	// team button hilight
    public static Action<ClubData, string> OnActiveTeamChangeButtonSelect;

	// change club values
    private const string SUFFIX_UPGRADE     = "_upgrade";

	#endregion
	//===================================================================
	#region EVENTS

	void OnEnable()
	{
		// Subscribed only while enabled; OnDisable removes the same handler.
		InventoryEvents.Instance.OnActiveClubChange += Event_UpdateActiveClubButton;

		if (m_TeamPurchaseButtonList == null)
		{
			m_TeamPurchaseButtonList = new List<UIPurchasedButton>();
		}

		if (m_ClubDataStore == null)
		{
			CreateClubDataList();
		}

		RepopulateGrid();
		CloseButton(true);
	}

	void OnDisable()
	{
		InventoryEvents.Instance.OnActiveClubChange -= Event_UpdateActiveClubButton;
		ClearContentGrid();
	}

	#endregion
	//===================================================================
	#region FUNCTIONS
	
	private void CreateClubDataList()
	{
		m_ClubDataStore = new List<ClubData>();
		ItemDataStore<ClubData> clubDataStore = BigDataController.RetrieveDataStore<ClubData>(ItemDatabaseDefines.CLUBS_DATA_STORE_NAME);

		foreach(KeyValuePair<int, ClubData> pair in clubDataStore)
		{
			m_ClubDataStore.Add(pair.Value);

			// The ID 1 club is also stored as the generic team.
			if (pair.Value.ID == 1)
			{
				m_GenericTeam = pair.Value;
			}
		}

		m_ClubDataStore.Sort(delegate (ClubData clubDataLHS, ClubData clubDataRHS)
		{
			return clubDataLHS.InternalName.CompareTo(clubDataRHS.InternalName);
		});
	}

	public void RepopulateGrid()
	{
		PopulateTeams();

		Vector3 position = Vector3.zero;
		// Runs after PopulateTeams, when the list holds only team buttons, so the count gives the
		// team rows. Example: 7 teams, 3 columns and cellHeight 100 give ceil(7/3) = 3 rows, so y
		// = -(300 + 60) = -360.
		position.y = -((m_TeamGrid.cellHeight * Mathf.CeilToInt((float)m_TeamPurchaseButtonList.Count / m_ColumnCount)) + m_TitleOffset);
		m_CountryGridTransform.localPosition = position;

		PopulateCountries();

		if (m_ItemsScrollView != null)
		{
			m_ItemsScrollView.RestrictWithinBounds(true);
		}

		// Runs last, so the highlight search covers both team and country buttons.
		SetupActiveClubButton();
	}

	private void PopulateTeams()
	{
		for (int i = 0; i < m_ClubDataStore.Count; ++i)
		{
			ClubData clubData = m_ClubDataStore[i];

			if (clubData != null)
			{
				// The club with ID 1 is always listed, with no store or inventory check.
				if (clubData.ID == 1)
				{
					PurchasedTeam(clubData);
				}
				else
				{
					GSStore.StoreItem item = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FindItem(clubData.AssetBundleName);

					if (item != null)
					{
						if (SingletonMonoBehaviour<GSInventoryManager>.Instance.CheckItemOwned(item.ShortCode))
						{
							PurchasedTeam(clubData);
						}
						else
						{
							// When the base item exists but is not owned, owning the "_upgrade"
							// item also lists the club. A club with no base store item is skipped.
							item = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FindItem(clubData.AssetBundleName + SUFFIX_UPGRADE);

							if (item != null && SingletonMonoBehaviour<GSInventoryManager>.Instance.CheckItemOwned(item.ShortCode))
							{
								PurchasedTeam(clubData);
							}
						}
					}
				}
			}
		}

		m_TeamGridTransform.gameObject.SetActive(true);

		// reset the component because it likes to freeze
		if (m_TeamGrid != null)
		{
			m_TeamGrid.repositionNow = true;
		}
	}

	private void PurchasedTeam(ClubData lClubData)
	{
		GameObject buttonObject = NGUITools.AddChild(m_TeamGrid.gameObject, m_UITeamPurchasedButtonPrefab);

		if (buttonObject != null)
		{
			buttonObject.name = lClubData.FullName;
			UITeamPurchasedButton button = buttonObject.GetComponent<UITeamPurchasedButton>();

			if (button != null)
			{
				button.Setup(lClubData, true);
				button.OnPressed += Event_OnTeamPurchaseButtonPressed;
				m_TeamPurchaseButtonList.Add(button);
			}
		}
	}

	private void PopulateCountries()
	{
        bool countriesActive = false;

        GSStore.StoreFront countryFront = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.GetStoreFront("WorldCup");

		foreach (GSStore.StoreItem item in countryFront.Items)
		{
			int itemCount = SingletonMonoBehaviour<GSInventoryManager>.Instance.CheckItem(item);

			// Only country items the inventory holds at least one of get a button.
			if(itemCount > 0)
			{
				GameObject buttonObject = NGUITools.AddChild(m_CountryGrid.gameObject, m_UICountryPurchasedButtonPrefab);

				if (buttonObject != null)
				{
					UICountryButton button = buttonObject.GetComponent<UICountryButton>();

					if(button)
					{
                        // Country buttons carry the generic team as club data and their country
                        // code as kit.
                        button.SetUpSelection(item, m_GenericTeam);
						button.OnPressed += Event_OnTeamPurchaseButtonPressed;
						m_TeamPurchaseButtonList.Add(button);
                        countriesActive = true;
					}
				}
			}
		}

        // The country grid is hidden entirely when no country item is owned.
        if (countriesActive)
        {
            m_CountryGridTransform.gameObject.SetActive(true);

            // reset the component because it likes to freeze
            if (m_CountryGrid != null)
            {
                m_CountryGrid.repositionNow = true;
            }
        }
        else
        {
            m_CountryGridTransform.gameObject.SetActive(false);
        }
	}

	private void Event_UpdateActiveClubButton(ActiveTeamData lActiveTeamData)
	{
		SetupActiveClubButton();
	}

	private void SetupActiveClubButton()
	{
		string teamKit = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.CurrentTeamKit;

		if(string.IsNullOrEmpty(teamKit))
		{
			teamKit = string.Empty;
		}

		// Removing "Home" and "Away" lets a kit such as "xyzHome" compare as "xyz" against the
		// button kits.
		teamKit = teamKit.Replace("Home", string.Empty).Replace("Away", string.Empty);

		int currentClub = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.CurrentClubSelection;

		for (int i = 0; i < m_TeamPurchaseButtonList.Count; ++i)
		{
			// The first button with the current club ID is chosen when the kit is empty. Otherwise
			// its kit must also match, which picks one of the country buttons that share the
			// generic team.
			if(m_TeamPurchaseButtonList[i].ClubData.ID == currentClub)
			{
				if(string.IsNullOrEmpty(teamKit) || m_TeamPurchaseButtonList[i].Kit == teamKit)
				{
					ButtonHilight(m_TeamPurchaseButtonList[i]);
					break;
				}
			}
		}
	}

	private void ClearContentGrid()
	{
		// Relies on OnEnable having created the list. Both team and country buttons are destroyed
		// here.
		for(int i = 0; i < m_TeamPurchaseButtonList.Count; ++i)
		{
			Destroy(m_TeamPurchaseButtonList[i].gameObject);
		}

		m_TeamPurchaseButtonList.Clear();
	}

    private void CloseButton (bool lActive)
    {
        if (m_CloseButton != null)
        {
            m_CloseButton.SetActive(lActive);
        }
    }

    // button events
    private void Event_OnTeamPurchaseButtonPressed(UIPurchasedButton lButton)
    {
		// Presses on the already highlighted button are ignored.
		if (!lButton.IsSelected)
		{
			ShowButtonPressed(true);
			ButtonHilight(lButton);

			if (lButton is UITeamPurchasedButton)
			{
				(lButton as UITeamPurchasedButton).CheckDownload();
			}

			// Team buttons carry no kit and country buttons carry a code, which chooses between
			// the two wait messages.
			if(string.IsNullOrEmpty(lButton.Kit))
			{
				m_WaitMessage.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Changing_Team);
			}
			else
			{
				m_WaitMessage.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Changing_Country);
			}

			if (OnActiveTeamChangeButtonSelect != null)
			{
				OnActiveTeamChangeButtonSelect(lButton.ClubData, lButton.Kit);
			}

			// Invoke looks the method up by name, so renaming Event_OnTeamPurchaseButtonSelected
			// would leave the wait message showing.
			Invoke("Event_OnTeamPurchaseButtonSelected", 1.5f);
		}
    }

    private void Event_OnTeamPurchaseButtonSelected()
    {
        ShowButtonPressed(false);
    }

    private void ButtonHilight(UIPurchasedButton lButton)
    {
		if (m_LastButton != null)
		{
			m_LastButton.SetSelected(false);
		}

		m_LastButton = lButton;
		m_LastButton.SetSelected(true);
    }

    private void ShowButtonPressed(bool lButtonPressed)
    {
        // While a press is pending, the wait message replaces the scroll view and the close
        // button.
        CloseButton(!lButtonPressed);
        m_WaitMessage.gameObject.SetActive(lButtonPressed);
        m_ItemsScrollView.gameObject.SetActive(!lButtonPressed);
 	}

	#endregion
}
