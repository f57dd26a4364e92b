using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Opens booster packs into the user's inventory and wallet, keeps the last opening until its
/// screen is done, and finds the packs behind store items and the win reward cycle.
/// </summary>
public static class RewardPackUtility
{
	private const string PACK_OPENING_RESULTS_KEY = "PackOpeningResults";

	/// <summary>
	/// What one pack gave. lootCardTiers lines up with lootCards.
	/// </summary>
	[JsonObject]
	public class PackOpeningResults
	{
		public string localizedLeagueName;
		public string packTier;
		public int softCurrency;
		public int hardCurrency;
		public List<KeyValuePair<LootItem, int>> lootCards;
		public List<LootItem> lootCardTiers;
		public List<KeyValuePair<LootItem, int>> lootConsumables;
	}

	/// <summary>
	/// Rolls the pack and gives its contents: cards to the inventory at their rolled tiers,
	/// consumables to the consumable inventory. The coins and cash are the server's, already in the
	/// wallet its answer set.
	/// </summary>
	public static PackOpeningResults GetPackOpeningResults(BoosterPack lPack)
	{
		PackOpeningResults lResults = new PackOpeningResults();
		lResults.localizedLeagueName = LeagueConfigUtility.GetLeagueNameFromPackId(lPack.DatabaseId);
		lResults.packTier = lPack.PackTier;

		Dictionary<LootItem, int> lCards = lPack is StarterPack ? lPack.GetStarterCards() : lPack is TutorialUpgradePack ? lPack.GetUpgradeCards() : lPack.GetCards();
		if (lCards != null)
		{
			lResults.lootCards = new List<KeyValuePair<LootItem, int>>(lCards);
			lResults.lootCardTiers = lPack.GetCardTiers();
		}

		Dictionary<LootItem, int> lConsumables = lPack.GetConsumables();
		if (lConsumables != null)
		{
			lResults.lootConsumables = new List<KeyValuePair<LootItem, int>>(lConsumables);
		}

		lResults.softCurrency = lPack.GetSoftCurrency();
		lResults.hardCurrency = lPack.GetHardCurrency();

		ApplyResults(lResults);
		return lResults;
	}

	/// <summary>
	/// Keeps the results in the user settings so an opening cut short is shown again on the next
	/// start; null forgets them.
	/// </summary>
	public static void SavePackOpeningResults(PackOpeningResults lResults)
	{
		if (lResults == null)
		{
			SingletonMonoBehaviour<User>.Instance.DeleteKey(PACK_OPENING_RESULTS_KEY);
		}
		else
		{
			SingletonMonoBehaviour<User>.Instance.SetSetting(PACK_OPENING_RESULTS_KEY, BigDataUtils.SerialiseObject(lResults));
		}
	}

	/// <summary>
	/// The results saved by SavePackOpeningResults, or null.
	/// </summary>
	public static PackOpeningResults LoadPackOpeningResults()
	{
		string lJson;
		if (!SingletonMonoBehaviour<User>.Instance.GetSetting(PACK_OPENING_RESULTS_KEY, out lJson) || string.IsNullOrEmpty(lJson))
		{
			return null;
		}

		return BigDataUtils.DeSerialiseObject<PackOpeningResults>(lJson);
	}

	/// <summary>
	/// The pack the win reward cycle gives next, moving the cycle on. The cycle's values follow
	/// UITierValueUtility.eTier: bronze, silver, gold, champion, then the three king packs.
	/// </summary>
	public static BoosterPack GetNextBoosterPack()
	{
		PlayerData lPlayerData = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData;
		int lRewardType = BigDataUtils.CalculateRewardType();
		lPlayerData.RewardIndex.Value++;

		switch ((UITierValueUtility.eTier)lRewardType)
		{
			case UITierValueUtility.eTier.Silver: return new GreatCardPack();
			case UITierValueUtility.eTier.Gold: return new LargeCardPack();
			case UITierValueUtility.eTier.Champion: return new SpecialCardPack();
			case UITierValueUtility.eTier.KingOne: return new MagicalCardPack();
			case UITierValueUtility.eTier.KingTwo: return new KingTwoPack();
			case UITierValueUtility.eTier.KingThree: return new KingThreePack();
			default: return new StandardCardPack();
		}
	}

	/// <summary>
	/// The pack whose card pack data is named after the store item's short code, or null.
	/// </summary>
	public static BoosterPack GetPackForStoreItem(GSStore.StoreItem lItem)
	{
		return lItem == null ? null : GetPackForShortCode(lItem.ShortCode);
	}

	/// <summary>
	/// The same for an item of the EvneDor store, by its name.
	/// </summary>
	public static BoosterPack GetPackForStoreItem(EvneDor.Store.Core.StoreItem lItem)
	{
		return lItem == null ? null : GetPackForShortCode(lItem.Name);
	}

	/// <summary>
	/// The packs bundled in a store item, by the bundled good's short code.
	/// </summary>
	public static Dictionary<string, BoosterPack> GetPacksFromStoreItemBundledItems(GSStore.StoreItem lItem)
	{
		Dictionary<string, BoosterPack> lPacks = new Dictionary<string, BoosterPack>();
		if (lItem == null || lItem.BundledGoods == null)
		{
			return lPacks;
		}

		foreach (var lGood in lItem.BundledGoods)
		{
			BoosterPack lPack = GetPackForShortCode(lGood.ShortCode);
			if (lPack != null && !lPacks.ContainsKey(lGood.ShortCode))
			{
				lPacks.Add(lGood.ShortCode, lPack);
			}
		}

		return lPacks;
	}

	public static UITierValueUtility.eTier GetTierEnumForStoreItem(GSStore.StoreItem lItem)
	{
		BoosterPack lPack = GetPackForStoreItem(lItem);
		if (lPack == null)
		{
			return UITierValueUtility.eTier.Bronze;
		}

		return (UITierValueUtility.eTier)Enum.Parse(typeof(UITierValueUtility.eTier), lPack.PackTier);
	}

	private static BoosterPack GetPackForShortCode(string lShortCode)
	{
		ItemDataStore<CardPackData> lStore = BigDataController.RetrieveDataStore<CardPackData>(ItemDatabaseDefines.CARD_PACKS_DATA_STORE_NAME);
		foreach (KeyValuePair<int, CardPackData> lEntry in lStore)
		{
			if (lEntry.Value.Name == lShortCode)
			{
				return new DataDrivenBoosterPack(lEntry.Key);
			}
		}

		return null;
	}

	private static void ApplyResults(PackOpeningResults lResults)
	{
		PlayerInventory lInventory = SingletonMonoBehaviour<BigDataController>.Instance.PlayerInventory;
		if (lResults.lootCards != null)
		{
			for (int i = 0; i < lResults.lootCards.Count; i++)
			{
				Card.eTier lTier = Card.eTier.COMMON;
				if (lResults.lootCardTiers != null && i < lResults.lootCardTiers.Count)
				{
					lTier = ((CardTierLootItem.CardTierItemData)lResults.lootCardTiers[i].ItemData).CardTierLootItem.CardTier;
				}

				lInventory.CardInventory.AddItem((CardData)lResults.lootCards[i].Key.ItemData, new CardInventoryItemExtraData { cardTier = lTier, duplicateCount = lResults.lootCards[i].Value });
			}
		}

		if (lResults.lootConsumables != null)
		{
			foreach (KeyValuePair<LootItem, int> lConsumable in lResults.lootConsumables)
			{
				lInventory.ConsumableInventory.AddItem((ConsumableData)lConsumable.Key.ItemData, new ConsumableInventoryItemExtraData { duplicateCount = lConsumable.Value });
			}
		}
	}
}
