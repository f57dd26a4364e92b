/*
 * Shows the reward size of a fixed storefront on an advert button, and records a metric when the
 * advert completes successfully.
 */
using BrivaRo.Metrics;

using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class UIFreeCurrencyShield : UIAdvertShield
{
    /// <summary>
    /// RefreshContents looks up the storefront by this id.
    /// </summary>
    [UnityEngine.SerializeField] private string m_StorefrontId;
    [UnityEngine.SerializeField] private UILabel m_RewardQuantity;

    protected override void RefreshContents()
    {
        base.RefreshContents();
        var storefront = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.GetStoreFront(m_StorefrontId);
        if (storefront != null)
        {
            // Only the first bundled good of the first item is read. If there is none, or the
            // storefront is missing, the label keeps its text.
            var results = storefront.Items[0].BundledGoods.GetEnumerator();
            if (results.MoveNext())
            {
                m_RewardQuantity.text = results.Current.Qty.Value.ToString();
            }
        }
    }

    protected override void AdvertCallback(bool lSuccess, int lFreePackId, int lSoftCurrencyReward, int lHardCurrencyReward, GSData lScriptData = null)
    {
        base.AdvertCallback(lSuccess, lFreePackId, lSoftCurrencyReward, lHardCurrencyReward, lScriptData);
        // Base handling runs first; the metric is logged only on success.
        if (lSuccess)
        {
            SingletonMonoBehaviour<FenmevoMetrics>.Instance.LogAdvertWatchedForReward(m_AdvertId, new Dictionary<string, object>
            {
                {"Reward", "FreeCurrency" }
            });
        }
    }

}
