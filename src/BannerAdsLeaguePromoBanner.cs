/*
 * Promotion banner for the current league's pack. The store item code is built by formatting
 * m_ItemShortCode with the one-based league index, and CanDisplay allows the banner only when that
 * item exists. Setup fills the title, price, coin reward and pack title, and Update counts down to
 * AvailableUntil. Event_PopupShow opens the LeaguePromoPurchasePopup menu.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using UnityEngine;

public class BannerAdsLeaguePromoBanner : BannerAdsBase
{
    [SerializeField]
    private UILabel m_CoinReward;
    [SerializeField]
    private UILabel m_PackTitle;
    [SerializeField]
    private UILabel m_Price;
    [SerializeField]
    private UILabel m_Time;
    [SerializeField]
    private UILabel m_MainTitle;
    [SerializeField]
    private string m_ItemShortCode;

    private GSStore.StoreItem m_StoreItem;

    public DateTime AvailableUntil { get; set; }

    public override bool CanDisplay()
    {
        // The item is resolved again on every call, so the result follows whichever league is
        // current.
        InitStoreItem();
        return m_StoreItem != null;
    }

    public override void Setup()
    {
        // Setup also runs from OnEnable, so the item is resolved here too instead of relying on an
        // earlier CanDisplay call.
        InitStoreItem();

        LeagueConfig lLeagueConfig = LeagueConfigUtility.GetCurrentLeague();
        if (lLeagueConfig != null)
        {
            m_MainTitle.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.PromotionPackBannerTitle, new string[] { lLeagueConfig.LocalisedName });
        }

        m_Price.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Buy);
        if (m_StoreItem != null)
        {
            m_StoreItem.DisplayCost((lDisplayCost) => { m_Price.text = lDisplayCost; });

            foreach (ListVirtualGoodsResponse._VirtualGood._BundledGood lBundledGood in m_StoreItem.BundledGoods)
            {
                switch (lBundledGood.ShortCode)
                {
                    case "Coin":
                    {
                            m_CoinReward.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.CoinBannerValue, new string[] { lBundledGood.Qty.ToString() });
                            break;
                        }
                }
            }

            BoosterPack lBoosterPack = null;
            // Only the first pack returned for the item's bundled goods is used; if none is
            // returned, the pack title is left unchanged.
            foreach (KeyValuePair<string, BoosterPack> lKVP in RewardPackUtility.GetPacksFromStoreItemBundledItems(m_StoreItem))
            {
                lBoosterPack = lKVP.Value;
                break;
            }

            if(lBoosterPack != null)
            {
                m_PackTitle.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(lBoosterPack.PackTitle);
            }
        }
    }

    /*===============================================================
        UNITY CALLBACKS
    ===============================================================*/

    private void Update()
    {
        // The label updates only while time remains; once AvailableUntil has passed it keeps its
        // last value.
        if (this.AvailableUntil > SingletonMonoBehaviour<GameController>.Instance.UtcNow)
        {
            m_Time.text = UI.GetPrettyTimeString(this.AvailableUntil - SingletonMonoBehaviour<GameController>.Instance.UtcNow);
        }
    }

    public void Event_PopupShow()
    {
        SingletonMonoBehaviour<UI>.Instance.GetScreen<LeaguePromoPurchasePopup>().ShowMenu();
    }

    private void InitStoreItem()
    {
        // For example, if m_ItemShortCode contains {0} and the league index is 0, the placeholder
        // becomes 1.
        string lItemShortCode = string.Format(m_ItemShortCode, LeagueConfigUtility.GetCurrentLeagueIndex() + 1);
        m_StoreItem = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FindItem(lItemShortCode);
    }
}
