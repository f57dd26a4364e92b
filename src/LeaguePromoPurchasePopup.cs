/*
 * Purchase popup for a league promo item, with the same banner handling as the kick-off pack. The
 * serialized short code is a format pattern filled with the one-based league number. On success it
 * marks the promo as bought, saves player data, and opens pack opening for each bundled pack that
 * has a matching chest reward.
 */
using System.Collections.Generic;
using GameSparks.Core;
using ServerData;
using UnityEngine;

public class LeaguePromoPurchasePopup : BasePurchasePopup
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
		// For example, the pattern "promo_{0}" at league index 2 becomes "promo_3".
		string lItemShortCode = string.Format(m_ItemShortCode, LeagueConfigUtility.GetCurrentLeagueIndex() + 1);
		m_StoreItem = FenmevoGSStoreManager.Instance.FindItem(lItemShortCode);
		if (m_BannerPrefab != null)
		{
			GameObject lBanner = m_BannerPrefab.Init();
			if (lBanner != null)
			{
				UIButton lBannerButton = lBanner.GetComponentInChildren<UIButton>(true);
				if (lBannerButton != null)
				{
					lBannerButton.gameObject.SetActive(false);
				}
			}
		}
		base.ShowMenu();
	}

	protected override void PurchaseSuccessCallback(string lItemID, GSData lAdditionalData)
	{
		base.PurchaseSuccessCallback(lItemID, lAdditionalData);
		// The purchase flag is saved before any pack is shown.
		ServerDataController.Instance.PlayerData.Data.LeaguePromoPurchased = true;
		ServerDataController.Instance.Save<PlayerDataV2>(ServerDataController.Instance.PlayerData);
		PackOpeningScreen screen = UI.Instance.GetScreen<PackOpeningScreen>();
		if (screen != null)
		{
			List<GSData> chestRewards = null;
			if (lAdditionalData != null && lAdditionalData.ContainsKey("ChestRewards"))
			{
				chestRewards = lAdditionalData.GetGSDataList("ChestRewards");
			}
			if (chestRewards != null)
			{
				// Each bundled pack takes the first reward whose Type equals the pack's key. Packs
				// with no matching reward are not shown.
				foreach (KeyValuePair<string, BoosterPack> pack in RewardPackUtility.GetPacksFromStoreItemBundledItems(m_StoreItem))
				{
					GSData reward = null;
					foreach (GSData item in chestRewards)
					{
						if (pack.Key == item.GetString("Type"))
						{
							reward = item;
							break;
						}
					}
					if (reward != null)
					{
						// Each matched reward must contain Coin and Cash, because reading Value
						// from a missing nullable int throws.
						pack.Value.SoftCurrencyRewardValue = reward.GetInt("Coin").Value;
						pack.Value.HardCurrencyRewardValue = reward.GetInt("Cash").Value;
						screen.ShowWithPack(pack.Value, null, null);
					}
				}
			}
			// The popup hides only when the pack opening screen exists; otherwise it stays open.
			HideMenu();
		}
	}
}
