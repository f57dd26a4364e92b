/*
 * Banner offering a team purchase or upgrade. CanDisplay and Setup both call GetTeamUpgradeDetails
 * for m_InternalTeamName, storing the club data and current team short code in fields. The banner
 * is allowed only while the team is not complete. Setup titles it Upgrade or Full Squad and shows
 * the price once it arrives, and Event_BannerShow opens the premium team popup for that club.
 */
using UnityEngine;
using GameSparks.Api.Responses;

public class BannerAdsTeam : BannerAdsBase
{
    [SerializeField]
    private UILabel m_Title;
    [SerializeField]
    private UILabel m_Price;
    [SerializeField]
    protected string m_InternalTeamName;

    private GSStore.StoreItem m_StoreItem;
    private string m_CurrentTeamShortCode;
    private ClubData m_ClubData;

    public override bool CanDisplay()
    {
        bool lIsUpgrade = false;
        bool lTeamComplete = false;

        BigDataUtils.GetTeamUpgradeDetails(m_InternalTeamName, out m_ClubData, out m_CurrentTeamShortCode, out lIsUpgrade, out lTeamComplete);

        return !lTeamComplete;
    }

    public override void Setup()
    {
        bool lIsUpgrade = false;
        bool lTeamComplete = false;

        BigDataUtils.GetTeamUpgradeDetails(m_InternalTeamName, out m_ClubData, out m_CurrentTeamShortCode, out lIsUpgrade, out lTeamComplete);

        m_StoreItem = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FindItem(m_CurrentTeamShortCode);
        if (m_StoreItem != null)
        {
            string lType;
            if (lIsUpgrade)
            {
                lType = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Upgrade);
            }
            else
            {
                lType = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.FullSquad);
            }

            if (m_Title != null)
                m_Title.text = lType;

            // The price label stays hidden until DisplayCost's callback supplies the text, so an
            // old price is never shown in between.
            m_Price.gameObject.SetActive(false);
            m_StoreItem.DisplayCost((lDisplayCost) => { m_Price.text = lDisplayCost; m_Price.gameObject.SetActive(true);});
        }
    }

    public void Event_BannerShow()
    {
        // Nothing opens unless club data and a short code were obtained; the store item is looked
        // up again when the banner is clicked.
        if (m_ClubData != null && !string.IsNullOrEmpty(m_CurrentTeamShortCode))
            SingletonMonoBehaviour<UI>.Instance.GetScreen<PremiumTeamPurchasePopup>().ShowMenu(m_ClubData.ID, "banner", SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FindItem(m_CurrentTeamShortCode));
    }
}
