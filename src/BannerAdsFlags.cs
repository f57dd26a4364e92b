/*
 * Banner whose Event_BannerShow opens the CountryUpsell screen's menu.
 */
using UnityEngine;

public class BannerAdsFlags : BannerAdsBase
{
    public void Event_BannerShow()
    {
        SingletonMonoBehaviour<UI>.Instance.GetScreen<CountryUpsell>().ShowMenu();
    }
}
