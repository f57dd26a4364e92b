/*
 * Fills a popup for the team chosen by m_TeamID with its badge, name, club atlas and store price
 * before showing it. The buy button closes it and centres the main menu on the store panel.
 */
using UnityEngine;

public class NewTeamBulletin : BulletinPopup
{
	[SerializeField]
	private TweenGroupController	m_TweenGroupController	= null;

	[SerializeField]
    private int 					m_TeamID 		= 0;             
	[SerializeField]
    private UISprite 				m_TeamSprite 	= null;
	[SerializeField]
    private UISprite 				m_TeamBadge 	= null;
	[SerializeField]
    private UILabel 				m_TeamName 		= null;
	[SerializeField]
	private UILabel 				m_PriceLabel	= null;

    private ClubData				m_ClubData		= null;
	private GSStore.StoreItem		m_StoreItem		= null;

	protected override string m_ScreenName { get { return "NewTeamPopupInner"; } }

	public override void ShowMenu()
	{
		// Content is filled in before base.ShowMenu runs.
		SetUpScreen();

		base.ShowMenu();
	}

	public void ButtonEvent_BuyNow()
	{
		HideMenu();

		// Go to store
		MainMenu mainMenu = SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>();
		mainMenu.SwipeMenu.CenterOnPanel(mainMenu.GetMenuPanel("StorePanel"));
	}

    private void SetUpScreen()
    {

        // With no club data for the ID, the widgets keep whatever they showed before.
        m_ClubData = BigDataUtils.RetrieveClubData(m_TeamID);
        if (m_ClubData != null)
        {
            m_TeamBadge.spriteName = UIBadgeDisplay.GetBadgeAssetName(m_ClubData.LogoName);
            m_TeamName.text = m_ClubData.FullName;
            BriviRix.Team team = ZenveVio.Singleton<BriviRix.TeamLookupController>.Instance[m_TeamID];
            // Without a lookup entry, the sprite keeps its current atlas.
            if (team != null)
            {
                m_TeamSprite.atlas = team.ClubAtlas;
            }

        	m_StoreItem = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FindItem(m_ClubData.AssetBundleName);
        	// The price is blanked, then set by the callback once DisplayCost supplies the text.
        	m_PriceLabel.text = string.Empty;
        	m_StoreItem.DisplayCost( delegate(string lDisplayCost) { m_PriceLabel.text = lDisplayCost; } );
        }
    }
}
