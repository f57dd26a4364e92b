/*
 * Banner for the store bundle named by m_ItemShortCode. Setup fills the price label. It then
 * follows the first bundled good with quantity one to a second store item and fills the coin and
 * cash labels from that item's own bundled goods. Event_BannerShow opens the
 * KickOffPackPurchasePopup menu.
 */
using UnityEngine;
using GameSparks.Api.Responses;

public class BannerAdsKickOffPack : BannerAdsBase
{
    [SerializeField]
    private UILabel m_CoinReward;
    [SerializeField]
    private UILabel m_CashReward;
    [SerializeField]
    private UILabel m_Price;
    [SerializeField]
    private string m_ItemShortCode;

    public override void Setup()
    {     
        GSStore.StoreItem lKickOffPackItem = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FindItem(m_ItemShortCode);

        // The localised Buy text is shown first and is replaced by the display cost when
        // DisplayCost invokes its callback; if the item is not found, the Buy text stays.
        m_Price.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Buy);
        if (lKickOffPackItem != null)
            lKickOffPackItem.DisplayCost((lDisplayCost) => { m_Price.text = lDisplayCost; });

        string lKickOffPackCompositeItemShortCode = string.Empty;
        // Only the first bundled good whose quantity is exactly 1 is used; a null quantity fails
        // the comparison, and with no match the reward labels are left unchanged.
        if (lKickOffPackItem != null)
        foreach (ListVirtualGoodsResponse._VirtualGood._BundledGood lBundledItem in lKickOffPackItem.BundledGoods)
        {
            int? lQuantity = lBundledItem.Qty;
            if (lQuantity == 1 && lQuantity.HasValue)
            {
                lKickOffPackCompositeItemShortCode = lBundledItem.ShortCode;
                break;
            }
        }

        if (!string.IsNullOrEmpty(lKickOffPackCompositeItemShortCode))
        {
            GSStore.StoreItem lKickoffPackCompositeItem = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FindItem(lKickOffPackCompositeItemShortCode);
            if (lKickoffPackCompositeItem != null)
            {
                // Bundled goods whose short codes are not Coin or Cash are ignored.
                foreach (ListVirtualGoodsResponse._VirtualGood._BundledGood lBundledItem in lKickoffPackCompositeItem.BundledGoods)
                {
                    switch (lBundledItem.ShortCode)
                    {
                        case "Coin":
                            {
                                m_CoinReward.text = lBundledItem.Qty.ToString();
                                break;
                            }
                        case "Cash":
                            {
                                m_CashReward.text = lBundledItem.Qty.ToString();
                                break;
                            }
                    }
                }
            }
        }
    }

    public void Event_BannerShow()
    {
        SingletonMonoBehaviour<UI>.Instance.GetScreen<KickOffPackPurchasePopup>().ShowMenu();
    }
}
