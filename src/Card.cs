using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// One player card the user owns: which footballer (card data of a club), its tier, level,
/// duplicates, stamina, injury and, for premium cards, the contract it was hired on. Dummy cards
/// fill empty line-up slots.
/// </summary>
[Serializable]
[JsonObject]
public class Card : IBigDataItemUpdatable, ITeamValueCalculable
{
	public enum eTier
	{
		COMMON,
		UNCOMMON,
		RARE,
		EPIC,
		LEGENDARY,
		NUM_OF
	}

	public enum eUpgradeStatusType
	{
		CAN_UPGRADE,
		NOT_ENOUGH_DUPLICATES,
		MAX_LEVEL
	}

	/// <summary>
	/// Filled by CanUpgrade: what the next level asks for.
	/// </summary>
	public struct UpgradeStatus
	{
		public eUpgradeStatusType type;
		public int duplicatesNeeded;
		public int softCurrencyNeeded;
	}

	/// <summary>
	/// Dummy cards carry an id below zero.
	/// </summary>
	public const int DUMMY_ID = -1;
	public static readonly Card DUMMY_CARD = CreateDummyCard(string.Empty);

	[JsonProperty] private int m_CardDataID;
	[JsonProperty] private int m_ClubDataID;
	[JsonProperty] private eTier m_Tier;
	[JsonProperty] private int m_Level = 1;
	[JsonProperty] private int m_DuplicateCount = 1;
	[JsonProperty] private bool m_IsNew = true;
	[JsonProperty] private bool m_IsPremiumCard;
	[JsonProperty] private string m_ContractType;
	[JsonProperty] private int m_Contracts;
	[JsonProperty] private int m_PremiumCost;
	[JsonProperty] private long m_PremiumDuration;
	[JsonProperty] private int m_GridSlot;
	[JsonProperty] private float? m_CurrentStamina;
	[JsonProperty] private Injury m_Injury;

	[JsonIgnore] private CardData m_Data;
	[JsonIgnore] private string m_DummyPosition;
	[JsonIgnore] private List<Boost> m_ActiveBoosts = new List<Boost>();

	/// <summary>
	/// Raised when the injury timer runs out while the card is updated.
	/// </summary>
	public event Action OnUpdateHealedFromInjury;

	[JsonConstructor]
	public Card(int lCardDataID, int lClubDataID, eTier lTier)
	{
		m_CardDataID = lCardDataID;
		m_ClubDataID = lClubDataID;
		m_Tier = lTier;
	}

	public Card(CardData lData, eTier lTier) : this(lData.ID, lData.ClubID, lTier)
	{
		m_Data = lData;
	}

	[JsonIgnore] public int ID { get { return m_CardDataID; } }
	[JsonIgnore] public int CardDataID { get { return m_CardDataID; } }
	[JsonIgnore] public int ClubDataID { get { return m_ClubDataID; } }
	[JsonIgnore] public eTier Tier { get { return m_Tier; } set { m_Tier = value; } }
	[JsonIgnore] public int Level { get { return m_Level; } set { m_Level = value; } }
	[JsonIgnore] public int DuplicateCount { get { return m_DuplicateCount; } set { m_DuplicateCount = value; } }
	[JsonIgnore] public bool IsNew { get { return m_IsNew; } set { m_IsNew = value; } }
	[JsonIgnore] public bool IsPremiumCard { get { return m_IsPremiumCard; } set { m_IsPremiumCard = value; } }
	[JsonIgnore] public string ContractType { get { return m_ContractType; } set { m_ContractType = value; } }
	[JsonIgnore] public int Contracts { get { return m_Contracts; } set { m_Contracts = value; } }
	[JsonIgnore] public int PremiumCost { get { return m_PremiumCost; } set { m_PremiumCost = value; } }
	[JsonIgnore] public long PremiumDuration { get { return m_PremiumDuration; } set { m_PremiumDuration = value; } }
	[JsonIgnore] public int GridSlot { get { return m_GridSlot; } set { m_GridSlot = value; } }
	[JsonIgnore] public List<Boost> ActiveBoosts { get { return m_ActiveBoosts; } }

	/// <summary>
	/// Premium cards are hired on contracts; all others are the user's to keep.
	/// </summary>
	[JsonIgnore] public bool IsPermanent { get { return !m_IsPremiumCard; } }

	[JsonIgnore] public bool IsDummy { get { return IsDummyID(m_CardDataID); } }
	[JsonIgnore] public bool IsAtMaxLevel { get { return m_Level >= StatsManager.MAX_LEVEL; } }

	[JsonIgnore] public Injury Injury { get { return m_Injury; } }
	[JsonIgnore] public bool HasInjury { get { return m_Injury != null; } }

	[JsonIgnore]
	public CardData Data
	{
		get
		{
			if (m_Data == null)
			{
				SetCardData();
			}

			return m_Data;
		}
	}

	[JsonIgnore] public ClubData ClubData { get { return BigDataUtils.RetrieveClubData(m_ClubDataID); } }
	[JsonIgnore] public string ClubName { get { return ClubData != null ? ClubData.FullName : string.Empty; } }
	[JsonIgnore] public string DisplayName { get { return Data.DisplayName; } }
	[JsonIgnore] public string PortaitAssetName { get { return Data.PortraitSpriteAssetName; } }
	[JsonIgnore] public string Position { get { return IsDummy ? m_DummyPosition : Data.Position; } }

	[JsonIgnore]
	public float MaxStamina
	{
		get { return SingletonMonoBehaviour<TeamManagementController>.Instance.GetPositionalStatsManager(Position, m_Tier).GetPuckStats(m_Level).Stamina; }
	}

	/// <summary>
	/// A card that was never tired is at full stamina.
	/// </summary>
	[JsonIgnore]
	public float CurrentStamina
	{
		get { return m_CurrentStamina ?? MaxStamina; }
		set { m_CurrentStamina = value; }
	}

	public static bool IsDummyID(int lID)
	{
		return lID < 0;
	}

	/// <summary>
	/// An empty card labelled with the position of the slot it fills.
	/// </summary>
	public static Card CreateDummyCard(string lPosition)
	{
		Card lCard = new Card(DUMMY_ID, ItemData.NULL_ID, eTier.COMMON);
		lCard.m_Data = CardData.CreateDummyData();
		lCard.m_DummyPosition = lPosition;
		return lCard;
	}

	public static Card CreateDummyCard(int lID, int lClubDataID)
	{
		Card lCard = new Card(lID, lClubDataID, eTier.COMMON);
		lCard.m_Data = CardData.CreateDummyData();
		lCard.m_DummyPosition = string.Empty;
		return lCard;
	}

	/// <summary>
	/// Looks the card data up again in the club's card store.
	/// </summary>
	public void SetCardData()
	{
		if (IsDummy)
		{
			if (m_Data == null)
			{
				m_Data = CardData.CreateDummyData();
			}

			return;
		}

		ItemDataStore<CardData> lStore = BigDataUtils.FindCardDataStoreFromClubID(m_ClubDataID);
		if (lStore != null && lStore.Exists(m_CardDataID))
		{
			m_Data = lStore.Retrieve(m_CardDataID);
		}
	}

	/// <summary>
	/// A null injury heals the card.
	/// </summary>
	public void ApplyInjury(Injury lInjury)
	{
		m_Injury = lInjury;
		InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_APPLY_INJURY, this);
	}

	/// <summary>
	/// Fills lStatus with the duplicates and coins the next level costs, from the tier's upgrade
	/// curves.
	/// </summary>
	public void CanUpgrade(ref UpgradeStatus lStatus)
	{
		if (IsAtMaxLevel)
		{
			lStatus.type = eUpgradeStatusType.MAX_LEVEL;
			lStatus.duplicatesNeeded = 0;
			lStatus.softCurrencyNeeded = 0;
			return;
		}

		CardTierUpgradeCurveSet lCurves = SingletonMonoBehaviour<BigDataController>.Instance.DataStorage.GetCardTierUpgradeCurveSet(m_Tier);
		lStatus.duplicatesNeeded = lCurves.DuplicatesNeeded.GetAmountForUpgrade(m_Level);
		lStatus.softCurrencyNeeded = lCurves.SoftCurrencyCost.GetAmountForUpgrade(m_Level);
		lStatus.type = m_DuplicateCount >= lStatus.duplicatesNeeded ? eUpgradeStatusType.CAN_UPGRADE : eUpgradeStatusType.NOT_ENOUGH_DUPLICATES;
	}

	/// <summary>
	/// Asks the server to raise the level (it charges the coins when the duplicates and the coins allow
	/// it); the wallet takes its answer, and on its yes the duplicates are spent and the level raised.
	/// lOnComplete gets whether the card was upgraded and the answer's JSON.
	/// </summary>
	public void TryUpgrade(ref UpgradeStatus lStatus, Action<bool, string> lOnComplete)
	{
		CanUpgrade(ref lStatus);
		int lDuplicates = lStatus.duplicatesNeeded;

		new GameSparks.Api.Requests.LogEventRequest_UpgradePlayer()
			.Set_CardId(m_CardDataID)
			.Set_CardTier((int)m_Tier)
			.Set_AppVersion(BigDataUtils.GetCurrentAppVersion())
			.Send(lResponse =>
			{
				bool lUpgraded = !lResponse.HasErrors && (lResponse.ScriptData.GetBoolean("CanUpgrade") ?? false);
				if (!lResponse.HasErrors)
				{
					SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.UpdateCurrency(lResponse.ScriptData);
				}

				if (lUpgraded)
				{
					m_DuplicateCount -= lDuplicates;
					m_Level++;
					InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_CHANGE_CARD_STATUS, this);
				}

				if (lOnComplete != null)
				{
					lOnComplete(lUpgraded, lResponse.JSONString);
				}
			});
	}

	/// <summary>
	/// Runs the injury timer; returns false once there is nothing left to update.
	/// </summary>
	public bool OnBigDataUpdate()
	{
		if (m_Injury == null)
		{
			return false;
		}

		m_Injury.OnUpdate(this);
		if (m_Injury == null)
		{
			if (OnUpdateHealedFromInjury != null)
			{
				OnUpdateHealedFromInjury();
			}

			return false;
		}

		return true;
	}

	public IBigDataItemUpdatable OnPostLoadFixup(BigDataController lBigDataController)
	{
		return HasInjury ? this : null;
	}

	/// <summary>
	/// The same footballer at the same tier, premium or not.
	/// </summary>
	public override bool Equals(object lOther)
	{
		Card lCard = lOther as Card;
		return lCard != null && lCard.m_CardDataID == m_CardDataID && lCard.m_ClubDataID == m_ClubDataID && lCard.m_Tier == m_Tier && lCard.m_IsPremiumCard == m_IsPremiumCard;
	}

	public override int GetHashCode()
	{
		return m_CardDataID ^ (m_ClubDataID << 8) ^ ((int)m_Tier << 16);
	}
}
