// The server stand-in's economy: the store, card packs, card upgrades and heals, rewarded adverts. The rules it applies:
// - The goods: ListVirtualGoodsRequest lists the data file VirtualGoods (GameSparks/Data), those with one of the asked
//   tags when tags are asked. BuyVirtualGoodsRequest takes the good's price in the asked currency times the quantity
//   from the wallet and refuses with INSUFFICIENT_FUNDS when the wallet holds less, NOT_FOR_SALE when the good has no
//   price in that currency, EXCEEDS_MAX_QUANTITY past its maxQuantity. The bought good is then owned (counted), and
//   so is each good of its bundle; a currency in the bundle goes to the wallet instead. Real-money goods are not
//   sold here (GooglePlayBuyGoodsRequest, built in, takes no receipt as valid).
// - Every economy answer, and GetWalletData's, carries the wallet (CurrencyNEW), the goods owned (VirtualGoodsChanges,
//   each with its quantity) and the advert timers (Advert: id -> AdvertTimer, the last view in ms).
// - A pack's coins and cash are rolled within its card pack data (Resources/PreCache/StaticData_ItemDatabase.json,
//   "Card Packs": min/max soft and hard currency), added to the wallet and named in the answer (CurrencyRewardSoft,
//   CurrencyRewardHard). BuyCardPackFromShop costs the pack's good's price (CanAffordToOpen false when the wallet
//   holds less). OpenPackInInventorySlotNext opens the pack in that slot of the Data document's m_PackInventory once
//   its wait is over (m_TimeToOpen, counted from m_TimeOpened while its unlock is in progress), or at once for
//   ceil(minutes left / 10) x PacksCostPerTenMinutes cash (StaticData_GenericConfiguration) with PayForQuickUnlock
//   (CanOpen, CostToSkip). OpenFreePack opens the bronze pack (id 1) while the FreePackData document holds one
//   (m_FreeChestsAvailable) or one more came due (one each 240 minutes from m_NextChestRewardTime) (CanOpenAPack).
// - HealPlayer heals the Inventory document's card (CardId, CardTier) for ceil(minutes left of its injury) x
//   InjuryCostPerHour cash, rounded up, as the card screen prices it (CanHeal, CostToHeal). UpgradePlayer charges the card's next level: its tier's upgrade curve
//   (StaticData_<Tier>UpgradeCurveCache.json) at its level gives the duplicates it must hold and the coins
//   (CanUpgrade). The documents themselves stay the game's to save.
// - Adverts: the sign-in config's AdvertData (GameSparks/Data/SignIn.json) lists the advert ids, each with its cooldown
//   (RefreshMinutes) and Reward. AdvertStart answers a new AdvertKey while the id's cooldown has passed since its
//   last view; AdvertCompleteNext with that key starts the cooldown and grants the reward: a good's bundle (ShortCode),
//   a pack (FreePackId), a cut of what is left of a pack's wait (TimerReduction, for the slot of the start's Meta
//   TimerIndex, -1 the free pack: ReducedTimer, or a waiting slot pack's ReducedDuration), or the last pack's coins
//   again (CoinMultiplier: NewAddition_Coin, NewTotal_Coin).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameSparks.Core
{
	public static partial class GSServer
	{
		private const int FREE_PACK_ID = 1;
		private const long FREE_PACK_MS = 240 * 60000L;
		private static readonly string[] s_Currencies = { "Coin", "Cash", "Trophy", "XP", "Goal", "EventLife", "EventProgress", "EventLevel" };
		private static readonly string[] s_Tiers = { "Common", "Uncommon", "Rare", "Epic", "Legendary" };
		private static readonly Random s_Random = new Random();

		static partial void EconomyEvents()
		{
			On("GetWalletData", lRequest => Wallet(new GSRequestData()));
			OnRequest(".ListVirtualGoodsRequest", lRequest => new GSRequestData().AddObjectList("virtualGoods", Goods().FindAll(lGood => Tagged(lGood, lRequest.GetStringList("tags")))));
			OnRequest(".BuyVirtualGoodsRequest", BuyGoods);
			On("BuyCardPackFromShop", BuyPack);
			On("OpenPackInInventorySlotNext", OpenSlotPack);
			On("OpenFreePack", OpenFreePack);
			On("HealPlayer", Heal);
			On("UpgradePlayer", Upgrade);
			On("AdvertStart", AdvertStart);
			On("AdvertCompleteNext", AdvertComplete);
		}

		private static List<GSData> Goods()
		{
			return new GSRequestData(Data("VirtualGoods")).GetGSDataList("virtualGoods");
		}

		private static GSData Good(string lShortCode)
		{
			return Goods().Find(lGood => lGood.GetString("shortCode") == lShortCode);
		}

		private static bool Tagged(GSData lGood, List<string> lTags)
		{
			return lTags == null || lTags.Count == 0 || lTags.Exists(lTag => Array.IndexOf((lGood.GetString("tags") ?? "").Split(','), lTag) >= 0);
		}

		private static GSData BuyGoods(GSRequestData lRequest)
		{
			GSData lGood = Good(lRequest.GetString("shortCode"));
			string lCurrency = lRequest.GetString("currencyShortCode") ?? "";
			long lQuantity = lRequest.GetLong("quantity") ?? 1;
			long? lPrice = lGood == null || lGood.GetGSData("currencyCosts") == null ? null : lGood.GetGSData("currencyCosts").GetLong(lCurrency);
			if (lPrice == null)
			{
				throw new GSServerException("shortCode", "NOT_FOR_SALE");
			}
			if (lGood.GetLong("maxQuantity") != null && (Section("VirtualGoods").GetLong(lGood.GetString("shortCode")) ?? 0) + lQuantity > lGood.GetLong("maxQuantity"))
			{
				throw new GSServerException("shortCode", "EXCEEDS_MAX_QUANTITY");
			}
			if (Balance(lCurrency) < lPrice * lQuantity)
			{
				throw new GSServerException("currencyShortCode", "INSUFFICIENT_FUNDS");
			}
			Pay(lCurrency, -lPrice.Value * lQuantity);
			Give(lGood.GetString("shortCode"), lQuantity);
			foreach (GSData lBundled in lGood.GetGSDataList("bundledGoods") ?? new List<GSData>())
			{
				Give(lBundled.GetString("shortCode"), (lBundled.GetLong("qty") ?? 0) * lQuantity);
			}
			return new GSRequestData().AddObject("scriptData", Wallet(new GSRequestData()));
		}

		private static GSData BuyPack(GSRequestData lRequest)
		{
			GSData lGood = Good(lRequest.GetString("PackShortCode"));
			JToken lPack = Pack(lRequest.GetInt("PackId") ?? 0);
			GSData lCosts = lGood == null ? null : lGood.GetGSData("currencyCosts");
			if (lCosts == null || lPack == null || (string)lPack["name"] != lGood.GetString("shortCode"))
			{
				throw new GSServerException("PackShortCode", "NOT_FOR_SALE");
			}
			string lCurrency = new List<string>(lCosts.BaseData.Keys)[0];
			long lPrice = lCosts.GetLong(lCurrency) ?? 0;
			GSRequestData lAnswer = new GSRequestData().AddBoolean("CanAffordToOpen", Balance(lCurrency) >= lPrice);
			if (Balance(lCurrency) >= lPrice)
			{
				Pay(lCurrency, -lPrice);
				Roll(lPack, lAnswer);
			}
			return Wallet(lAnswer);
		}

		private static GSData OpenSlotPack(GSRequestData lRequest)
		{
			JToken lStored = Slot(lRequest.GetInt("SlotIndex") ?? -1);
			if (lStored == null)
			{
				throw new GSServerException("SlotIndex", "NO_PACK");
			}
			TimeSpan lLeft = TimeSpan.Parse((string)lStored["m_TimeToOpen"], CultureInfo.InvariantCulture);
			if ((bool?)lStored["m_UnlockInProgress"] == true)
			{
				lLeft -= Clock() - Time(lStored["m_TimeOpened"]);
			}
			long lCost = lLeft.Ticks <= 0 ? 0 : (long)Math.Ceiling(lLeft.TotalMinutes / 10) * Math.Max(1, (long)StaticData("GenericConfiguration")["PacksCostPerTenMinutes"]);
			bool lOpen = lCost == 0 || (lRequest.GetInt("PayForQuickUnlock") == 1 && Balance("Cash") >= lCost);
			GSRequestData lAnswer = new GSRequestData().AddBoolean("CanOpen", lOpen).AddNumber("CostToSkip", lCost);
			if (lOpen)
			{
				Pay("Cash", -lCost);
				Roll(Pack((int?)lStored["m_DatabasePackID"] ?? 0), lAnswer);
			}
			return Wallet(lAnswer);
		}

		private static GSData OpenFreePack(GSRequestData lRequest)
		{
			JObject lFree = Doc("FreePackData");
			long lNext = (long?)lFree["m_NextChestRewardTime"] ?? 0;
			long lHeld = ((long?)lFree["m_FreeChestsAvailable"] ?? 0) + (lNext > 0 && Now >= lNext ? 1 + (Now - lNext) / FREE_PACK_MS : 0);
			GSRequestData lAnswer = new GSRequestData().AddBoolean("CanOpenAPack", lHeld > 0);
			if (lHeld > 0)
			{
				Roll(Pack(FREE_PACK_ID), lAnswer.AddNumber("FreePackId", FREE_PACK_ID));
			}
			return Wallet(lAnswer);
		}

		private static GSData Heal(GSRequestData lRequest)
		{
			JToken lCard = Card(lRequest);
			if (lCard == null || lCard["m_Injury"] == null || lCard["m_Injury"].Type == JTokenType.Null)
			{
				throw new GSServerException("CardId", "NOT_INJURED");
			}
			TimeSpan lLeft = Time(lCard["m_Injury"]["m_FinishTime"]) - Clock();
			long lCost = lLeft.Ticks <= 0 ? 0 : (long)Math.Ceiling(Math.Ceiling(lLeft.TotalMinutes) * Math.Max(0, (double)StaticData("GenericConfiguration")["InjuryCostPerHour"]));
			bool lHeal = Balance("Cash") >= lCost;
			if (lHeal)
			{
				Pay("Cash", -lCost);
			}
			return Wallet(new GSRequestData().AddBoolean("CanHeal", lHeal).AddNumber("CostToHeal", lCost));
		}

		private static GSData Upgrade(GSRequestData lRequest)
		{
			JToken lCard = Card(lRequest);
			if (lCard == null)
			{
				throw new GSServerException("CardId", "NOT_FOUND");
			}
			JToken lCurves = StaticData(s_Tiers[lRequest.GetInt("CardTier") ?? 0] + "UpgradeCurveCache");
			JArray lCoins = (JArray)lCurves["m_SoftCurrencyCost"]["m_AmountGivenPerLevel"], lCopies = (JArray)lCurves["m_DuplicatesNeeded"]["m_AmountGivenPerLevel"];
			int lLevel = (int?)lCard["m_Level"] ?? 1;
			long lCost = lLevel <= lCoins.Count ? (long)lCoins[lLevel - 1] : 0;
			bool lUpgrade = lLevel <= lCoins.Count && ((int?)lCard["m_DuplicateCount"] ?? 1) >= (int)lCopies[lLevel - 1] && Balance("Coin") >= lCost;
			if (lUpgrade)
			{
				Pay("Coin", -lCost);
			}
			return Wallet(new GSRequestData().AddBoolean("CanUpgrade", lUpgrade).AddNumber("CostToUpgrade", lCost));
		}

		private static GSData AdvertStart(GSRequestData lRequest)
		{
			string lId = lRequest.GetString("AdvertID") ?? "";
			GSData lAdvert = Advert(lId);
			if (lAdvert == null || Now - (Section("Adverts").GetLong(lId) ?? 0) < (lAdvert.GetLong("RefreshMinutes") ?? 0) * 60000L)
			{
				throw new GSServerException(new GSRequestData().AddString("AdvertID", "NOT_AVAILABLE"), Wallet(new GSRequestData()));
			}
			string lKey = Hash(Player.Id + lId + Now + s_RequestCount);
			Section("AdvertKeys").AddObject(lKey, new GSRequestData().AddString("AdvertID", lId).AddObject("Meta", lRequest.GetGSData("Meta") ?? new GSData()));
			return Wallet(new GSRequestData().AddString("AdvertKey", lKey));
		}

		private static GSData AdvertComplete(GSRequestData lRequest)
		{
			string lKey = lRequest.GetString("AdvertKey") ?? "";
			GSData lStarted = Section("AdvertKeys").GetGSData(lKey);
			if (lStarted == null)
			{
				throw new GSServerException(new GSRequestData().AddString("AdvertKey", "UNKNOWN"), Wallet(new GSRequestData()));
			}
			Section("AdvertKeys").BaseData.Remove(lKey);
			Section("Adverts").AddNumber(lStarted.GetString("AdvertID"), Now);
			GSData lReward = (Advert(lStarted.GetString("AdvertID")) ?? new GSData()).GetGSData("Reward") ?? new GSData();
			GSRequestData lAnswer = new GSRequestData();
			GSData lGood = Good(lReward.GetString("ShortCode"));
			if (lGood != null)
			{
				long lSoft = Balance("Coin"), lHard = Balance("Cash");
				foreach (GSData lBundled in lGood.GetGSDataList("bundledGoods") ?? new List<GSData>())
				{
					Give(lBundled.GetString("shortCode"), lBundled.GetLong("qty") ?? 0);
				}
				lAnswer.AddNumber("CurrencyRewardSoft", Balance("Coin") - lSoft).AddNumber("CurrencyRewardHard", Balance("Cash") - lHard);
			}
			if (lReward.GetInt("FreePackId") != null)
			{
				Roll(Pack(lReward.GetInt("FreePackId").Value), lAnswer.AddNumber("FreePackId", lReward.GetInt("FreePackId").Value));
			}
			if (lReward.GetFloat("TimerReduction") != null)
			{
				Reduce(lReward.GetFloat("TimerReduction").Value, (lStarted.GetGSData("Meta") ?? new GSData()).GetInt("TimerIndex") ?? -1, lAnswer);
			}
			if (lReward.GetLong("CoinMultiplier") != null)
			{
				long lCoins = Player.State.GetLong("LastPackCoins") ?? 0, lMore = lCoins * (lReward.GetLong("CoinMultiplier").Value - 1);
				Pay("Coin", lMore);
				Player.State.AddNumber("LastPackCoins", 0);
				lAnswer.AddNumber("CurrencyRewardSoft", lMore).AddNumber("NewAddition_Coin", lMore).AddNumber("NewTotal_Coin", lCoins + lMore);
			}
			return Wallet(lAnswer);
		}

		/// <summary>Cuts lCut of what is left of a pack's wait: the free pack's (lSlot -1; ReducedTimer, its new time), an
		/// unlocking slot pack's (ReducedTimer, its unlock's new start) or a waiting slot pack's (ReducedDuration, "h:m:s").</summary>
		private static void Reduce(float lCut, int lSlot, GSRequestData lAnswer)
		{
			JToken lPack = Slot(lSlot);
			if (lSlot < 0)
			{
				long lNext = (long?)Doc("FreePackData")["m_NextChestRewardTime"] ?? Now;
				lAnswer.AddNumber("ReducedTimer", lNext - (long)(Math.Max(0, lNext - Now) * lCut));
			}
			else if (lPack != null && (bool?)lPack["m_UnlockInProgress"] == true)
			{
				DateTime lOpened = Time(lPack["m_TimeOpened"]);
				TimeSpan lLeft = TimeSpan.Parse((string)lPack["m_TimeToOpen"], CultureInfo.InvariantCulture) - (Clock() - lOpened);
				lAnswer.AddNumber("ReducedTimer", (long)(lOpened - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds - (long)(Math.Max(0, lLeft.TotalMilliseconds) * lCut));
			}
			else if (lPack != null)
			{
				TimeSpan lLeft = TimeSpan.FromSeconds((long)(TimeSpan.Parse((string)lPack["m_TimeToOpen"], CultureInfo.InvariantCulture).TotalSeconds * (1 - lCut)));
				lAnswer.AddString("ReducedDuration", (int)lLeft.TotalHours + ":" + lLeft.Minutes + ":" + lLeft.Seconds);
			}
		}

		/// <summary>The pack's coins and cash, rolled within its card pack data, to the wallet and the answer.</summary>
		private static void Roll(JToken lPack, GSRequestData lAnswer)
		{
			long lSoft = lPack == null ? 0 : s_Random.Next((int)lPack["minSoftCurrency"], (int)lPack["maxSoftCurrency"] + 1);
			long lHard = lPack == null ? 0 : s_Random.Next((int)lPack["minHardCurrency"], (int)lPack["maxHardCurrency"] + 1);
			Pay("Coin", lSoft);
			Pay("Cash", lHard);
			Player.State.AddNumber("LastPackCoins", lSoft);
			lAnswer.AddNumber("CurrencyRewardSoft", lSoft).AddNumber("CurrencyRewardHard", lHard);
		}

		/// <summary>The answer with the wallet, the goods owned and the advert timers.</summary>
		private static GSRequestData Wallet(GSRequestData lAnswer)
		{
			List<GSData> lGoods = new List<GSData>();
			foreach (KeyValuePair<string, object> lOwned in Section("VirtualGoods").BaseData)
			{
				lGoods.Add(new GSRequestData().AddString("ShortCode", lOwned.Key).AddNumber("Delta", 0).AddNumber("Quantity", Convert.ToInt64(lOwned.Value)));
			}
			GSRequestData lAdverts = new GSRequestData();
			foreach (KeyValuePair<string, object> lSeen in Section("Adverts").BaseData)
			{
				lAdverts.AddObject(lSeen.Key, new GSRequestData().AddNumber("AdvertTimer", Convert.ToInt64(lSeen.Value)));
			}
			return lAnswer.AddObject("CurrencyNEW", Player.Wallet).AddObjectList("VirtualGoodsChanges", lGoods).AddObject("Advert", lAdverts);
		}

		private static long Balance(string lCurrency)
		{
			return Player.Wallet.GetLong(lCurrency) ?? 0;
		}

		private static void Pay(string lCurrency, long lAmount)
		{
			Player.Wallet.AddNumber(lCurrency, Balance(lCurrency) + lAmount);
		}

		/// <summary>A currency to the wallet, any other good to the goods owned.</summary>
		private static void Give(string lShortCode, long lQuantity)
		{
			if (Array.IndexOf(s_Currencies, lShortCode) >= 0)
			{
				Pay(lShortCode, lQuantity);
			}
			else
			{
				Section("VirtualGoods").AddNumber(lShortCode, (Section("VirtualGoods").GetLong(lShortCode) ?? 0) + lQuantity);
			}
		}

		/// <summary>A part of the player's State by name (empty when missing); what is added to it is kept there.</summary>
		private static GSRequestData Section(string lName)
		{
			if (Player.State.GetGSData(lName) == null)
			{
				Player.State.Add(lName, new Dictionary<string, object>());
			}
			return new GSRequestData(Player.State.GetGSData(lName).BaseData);
		}

		private static GSData Advert(string lId)
		{
			GSData lConfig = AuthScriptData.GetGSData("configData");
			GSData lAdverts = lConfig == null ? null : lConfig.GetGSData("AdvertData");
			return lAdverts == null || lId == null ? null : lAdverts.GetGSData(lId);
		}

		/// <summary>The card pack data of this id (StaticData_ItemDatabase, "Card Packs"), null when there is none.</summary>
		private static JToken Pack(int lId)
		{
			return StaticData("ItemDatabase")["m_DataStores"]["Card Packs"]["m_Items"][lId.ToString(CultureInfo.InvariantCulture)];
		}

		/// <summary>The pack in this slot of the Data document's m_PackInventory, null when the slot is empty.</summary>
		private static JToken Slot(int lSlot)
		{
			JArray lSlots = Doc("Data")["m_PackInventory"] as JArray;
			JToken lPack = lSlots != null && lSlot >= 0 && lSlot < lSlots.Count ? lSlots[lSlot] : null;
			return lPack == null || lPack.Type == JTokenType.Null ? null : lPack;
		}

		/// <summary>The Inventory document's card of the request's CardId and CardTier (the tier's index).</summary>
		private static JToken Card(GSRequestData lRequest)
		{
			foreach (JToken lCard in Doc("Inventory").SelectTokens("m_CardInventory.m_Decks.*.m_Cards[*]"))
			{
				if ((int?)lCard["m_CardDataID"] == lRequest.GetInt("CardId") && TierIndex(lCard["m_Tier"]) == (lRequest.GetInt("CardTier") ?? 0))
				{
					return lCard;
				}
			}
			return null;
		}

		private static JObject Doc(string lType)
		{
			string lDoc;
			return Player.Docs.TryGetValue(lType, out lDoc) && Read(lDoc) is JObject lObject ? lObject : new JObject();
		}

		/// <summary>JSON text as written (dates stay text); null for none.</summary>
		private static JToken Read(string lJson)
		{
			if (string.IsNullOrEmpty(lJson))
			{
				return null;
			}
			using (JsonTextReader lReader = new JsonTextReader(new StringReader(lJson)) { DateParseHandling = DateParseHandling.None })
			{
				return JToken.ReadFrom(lReader);
			}
		}

		private static DateTime Time(JToken lTime)
		{
			return DateTime.Parse((string)lTime, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
		}
	}
}
