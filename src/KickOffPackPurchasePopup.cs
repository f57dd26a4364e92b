/*
 * Purchase popup for a single store item whose short code is serialized. Its screen name is the
 * panel object's name, or empty when no panel is set. Before the base show it marks the source as
 * "store", looks up the item and spawns the optional banner.
 */
using UnityEngine;

public class KickOffPackPurchasePopup : BasePurchasePopup
{
	[SerializeField]
	private string m_ItemShortCode;

	[SerializeField]
	private UIPanel m_Screen;

	[SerializeField]
	private DoPrefab m_BannerPrefab;

	protected override string m_ScreenName
	{
		get
		{
			if (m_Screen != null)
			{
				return m_Screen.gameObject.name;
			}
			return string.Empty;
		}
	}

	public override void ShowMenu()
	{
		m_PurchaseSource = "store";
		m_StoreItem = FenmevoGSStoreManager.Instance.FindItem(m_ItemShortCode);
		if (m_BannerPrefab != null)
		{
			GameObject lBanner = m_BannerPrefab.Init();
			if (lBanner != null)
			{
				UIButton lBannerButton = lBanner.GetComponentInChildren<UIButton>(true);
				if (lBannerButton != null)
				{
					// The first UIButton under the banner, active or inactive, is hidden.
					lBannerButton.gameObject.SetActive(false);
				}
			}
		}
		base.ShowMenu();
	}
}
