/*
 * Purchase popup for country kits in two modes. Individual mode is opened from a country button
 * and shows the kit badge; Banner mode is opened from the CountryUpsell screen. The mode and
 * caller are remembered, so that after the base success handling the right party is told. In
 * Banner mode the upsell refreshes; in Individual mode listeners get the team change and the
 * button marks itself purchased.
 */
using UnityEngine;
using GameSparks.Core;

public class CountryPurchasePopup : BasePurchasePopup
{
    /// <summary>
    /// Raised after an individual purchase succeeds, with the button's club data and kit.
    /// </summary>
    public static System.Action<ClubData, string> OnActiveTeamChangeButtonSelect;
    [SerializeField]
    GameObject m_IndividualScreen = null;
    [SerializeField]
    GameObject m_BannerScreen = null;
    [SerializeField]
    private UISprite m_TeamBadgeSprite = null;

    private string m_lCountryCode = null;

    
    private UICountryButton m_UICountryButton;
    enum eScreen
    {
        Banner,
        Individual
    }

    eScreen m_ScreenType;

    CountryUpsell m_UpsellScreen;
    //----------------------------------------------------------
    protected override string m_ScreenName { get { return "CountryPurchasePopupInner"; } }

    //----------------------------------------------------------
    public override void ShowMenu()
    {
        base.ShowMenu();
    }

    //----------------------------------------------------------
    public void ShowMenuIndividual(GSStore.StoreItem lItem, UICountryButton lUICountryButton)
    {
        m_ScreenType = eScreen.Individual;
        m_StoreItem = lItem;
        m_UICountryButton = lUICountryButton;

        // The badge sprite uses the second underscore-separated part of the short code. For
        // example, "kit_brazil" gives "icon_kit_brazil". A code with no underscore makes the index
        // throw IndexOutOfRangeException.
        string spriteID = string.Format("icon_kit_{0}", m_StoreItem.ShortCode.Split('_')[1]);

        if (m_TeamBadgeSprite != null)
                m_TeamBadgeSprite.spriteName = spriteID;
        m_BannerScreen.SetActive( false );
        m_IndividualScreen.SetActive( true );

        ShowMenu();      
    }

    //----------------------------------------------------------
    public void ShowMenuBanner(GSStore.StoreItem lItem, CountryUpsell lCountryUpsell)
    {
        m_ScreenType = eScreen.Banner;
        m_StoreItem = lItem;
        m_UpsellScreen = lCountryUpsell;
        m_IndividualScreen.SetActive( false );
        m_BannerScreen.SetActive( true );
        ShowMenu();
    }

    protected override void PurchaseSuccessCallback(string lItemID, GSData lAdditionalData)
    {
        // Base handling runs first; then the caller recorded by the most recent Show call is
        // notified.
        base.PurchaseSuccessCallback(lItemID, lAdditionalData);
        switch ( m_ScreenType )
        {
            case eScreen.Banner:
                m_UpsellScreen.Purchased();
                break;
            case eScreen.Individual:
                if ( OnActiveTeamChangeButtonSelect != null)
                    OnActiveTeamChangeButtonSelect(m_UICountryButton.ClubData, m_UICountryButton.Kit);
                
                if ( m_UICountryButton != null )
                    m_UICountryButton.Purchased();
                break;
        }
    }
}
