using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

// Token: 0x020001EC RID: 492
[JsonObject]
public sealed class CardPackData : ItemData
{
	// Token: 0x06000E30 RID: 3632 RVA: 0x0005EC3C File Offset: 0x0005CE3C
	[JsonConstructor]
	public CardPackData(int id, string name, LocalisationEnum title, string type, string colour, int level, int openingTimeSecs, LootBoxData playerCardLootBoxData, ConsumableData.eLevel consumableLevel, int lStaminaSmall, int lStaminaMedium, int lStaminaLarge, int minSoftCurrency, int maxSoftCurrency, int minHardCurrency, int maxHardCurrency, CardTierLootItem[] cardTierWeights) : base(id)
	{
		// Null and empty names both become string.Empty, so Name is never null after construction.
		if (!string.IsNullOrEmpty(name))
		{
			// string.Copy gives this pack its own string instance instead of sharing the caller's.
			this.m_Name = string.Copy(name);
		}
		else
		{
			this.m_Name = string.Empty;
		}
		this.m_Title = title;
		// Type is stored exactly as given and may stay null, unlike Name and Colour.
		this.m_Type = type;
		if (!string.IsNullOrEmpty(colour))
		{
			this.m_Colour = string.Copy(colour);
		}
		else
		{
			this.m_Colour = string.Empty;
		}
		this.m_Level = level;
		this.m_OpeningTimeSecs = openingTimeSecs;
		this.m_ConsumableLevel = consumableLevel;
		this.m_MinSoftCurrency = minSoftCurrency;
		this.m_MaxSoftCurrency = maxSoftCurrency;
		this.m_MinHardCurrency = minHardCurrency;
		this.m_MaxHardCurrency = maxHardCurrency;
		// A missing loot box definition becomes an empty one built from (0, 0, 0), so
		// PlayerCardLootBoxData is never null.
		if (playerCardLootBoxData != null)
		{
			this.m_PlayerCardLootBoxData = new LootBoxData(playerCardLootBoxData);
		}
		else
		{
			this.m_PlayerCardLootBoxData = new LootBoxData(0, 0, 0);
		}
		this.m_StaminaSmall = lStaminaSmall;
		this.m_StaminaMedium = lStaminaMedium;
		this.m_StaminaLarge = lStaminaLarge;
		// When no weights are given, the field initializer's defaults stay in place: all five
		// tiers with weight 1 each, meaning 1 in 5 per tier.
		if (cardTierWeights != null)
		{
			// Exactly the first five entries are copied. A supplied array shorter than five
			// throws, and any entries past the fifth are ignored.
			Array.Copy(cardTierWeights, this.m_CardTierWeights, 5);
		}
	}

	// Token: 0x06000E31 RID: 3633 RVA: 0x0005ED7C File Offset: 0x0005CF7C
	public CardPackData(CardPackData lData) : this(lData.ID, lData.Name, lData.Title, lData.Type, lData.Colour, lData.Level, lData.OpeningTimeSecs, lData.PlayerCardLootBoxData, lData.ConsumableLevel, lData.StaminaSmall, lData.StaminaMedium, lData.StaminaLarge, lData.MinSoftCurrency, lData.MaxSoftCurrency, lData.MinHardCurrency, lData.MaxHardCurrency, lData.CardTierLootWeights)
	{
	}

	// Token: 0x1700050A RID: 1290
	// (get) Token: 0x06000E32 RID: 3634 RVA: 0x0005EE23 File Offset: 0x0005D023
	[JsonIgnore]
	public string Name
	{
		get
		{
			return this.m_Name;
		}
	}

	// Token: 0x1700050B RID: 1291
	// (get) Token: 0x06000E33 RID: 3635 RVA: 0x0005EE2B File Offset: 0x0005D02B
	[JsonIgnore]
	public LocalisationEnum Title
	{
		get
		{
			return this.m_Title;
		}
	}

	// Token: 0x1700050C RID: 1292
	// (get) Token: 0x06000E34 RID: 3636 RVA: 0x0005EE33 File Offset: 0x0005D033
	[JsonIgnore]
	public string Type
	{
		get
		{
			return this.m_Type;
		}
	}

	// Token: 0x1700050D RID: 1293
	// (get) Token: 0x06000E35 RID: 3637 RVA: 0x0005EE3B File Offset: 0x0005D03B
	[JsonIgnore]
	public string Colour
	{
		get
		{
			return this.m_Colour;
		}
	}

	// Token: 0x1700050E RID: 1294
	// (get) Token: 0x06000E36 RID: 3638 RVA: 0x0005EE43 File Offset: 0x0005D043
	[JsonIgnore]
	public int OpeningTimeSecs
	{
		get
		{
			return this.m_OpeningTimeSecs;
		}
	}

	// Token: 0x1700050F RID: 1295
	// (get) Token: 0x06000E37 RID: 3639 RVA: 0x0005EE4B File Offset: 0x0005D04B
	[JsonIgnore]
	public int Level
	{
		get
		{
			return this.m_Level;
		}
	}

	// Token: 0x17000510 RID: 1296
	// (get) Token: 0x06000E38 RID: 3640 RVA: 0x0005EE53 File Offset: 0x0005D053
	[JsonIgnore]
	public LootBoxData PlayerCardLootBoxData
	{
		get
		{
			return this.m_PlayerCardLootBoxData;
		}
	}

	// Token: 0x17000511 RID: 1297
	// (get) Token: 0x06000E39 RID: 3641 RVA: 0x0005EE5B File Offset: 0x0005D05B
	[JsonIgnore]
	public ConsumableData.eLevel ConsumableLevel
	{
		get
		{
			return this.m_ConsumableLevel;
		}
	}

	// Token: 0x17000512 RID: 1298
	// (get) Token: 0x06000E3A RID: 3642 RVA: 0x0005EE63 File Offset: 0x0005D063
	[JsonIgnore]
	public int StaminaSmall
	{
		get
		{
			return this.m_StaminaSmall;
		}
	}

	// Token: 0x17000513 RID: 1299
	// (get) Token: 0x06000E3B RID: 3643 RVA: 0x0005EE6B File Offset: 0x0005D06B
	[JsonIgnore]
	public int StaminaMedium
	{
		get
		{
			return this.m_StaminaMedium;
		}
	}

	// Token: 0x17000514 RID: 1300
	// (get) Token: 0x06000E3C RID: 3644 RVA: 0x0005EE73 File Offset: 0x0005D073
	[JsonIgnore]
	public int StaminaLarge
	{
		get
		{
			return this.m_StaminaLarge;
		}
	}

	// Token: 0x17000515 RID: 1301
	// (get) Token: 0x06000E3D RID: 3645 RVA: 0x0005EE7B File Offset: 0x0005D07B
	[JsonIgnore]
	public int MinSoftCurrency
	{
		get
		{
			return this.m_MinSoftCurrency;
		}
	}

	// Token: 0x17000516 RID: 1302
	// (get) Token: 0x06000E3E RID: 3646 RVA: 0x0005EE83 File Offset: 0x0005D083
	[JsonIgnore]
	public int MaxSoftCurrency
	{
		get
		{
			return this.m_MaxSoftCurrency;
		}
	}

	// Token: 0x17000517 RID: 1303
	// (get) Token: 0x06000E3F RID: 3647 RVA: 0x0005EE8B File Offset: 0x0005D08B
	[JsonIgnore]
	public int MinHardCurrency
	{
		get
		{
			return this.m_MinHardCurrency;
		}
	}

	// Token: 0x17000518 RID: 1304
	// (get) Token: 0x06000E40 RID: 3648 RVA: 0x0005EE93 File Offset: 0x0005D093
	[JsonIgnore]
	public int MaxHardCurrency
	{
		get
		{
			return this.m_MaxHardCurrency;
		}
	}

	// Token: 0x17000519 RID: 1305
	// (get) Token: 0x06000E41 RID: 3649 RVA: 0x0005EE9B File Offset: 0x0005D09B
	[JsonIgnore]
	public CardTierLootItem[] CardTierLootWeights
	{
		get
		{
			// This returns the live array, so changing an element's Weight alters this pack's
			// rolls and those of any copy that shares the item.
			return this.m_CardTierWeights;
		}
	}

	// Token: 0x040011CA RID: 4554
	[JsonProperty]
	private readonly string m_Name;

	// Token: 0x040011CB RID: 4555
	[JsonConverter(typeof(StringEnumConverter))]
	[JsonProperty]
	private readonly LocalisationEnum m_Title;

	// Token: 0x040011CC RID: 4556
	[JsonProperty]
	private readonly string m_Type;

	// Token: 0x040011CD RID: 4557
	[JsonProperty]
	private readonly string m_Colour;

	// Token: 0x040011CE RID: 4558
	[JsonProperty]
	private readonly int m_OpeningTimeSecs;

	// Token: 0x040011CF RID: 4559
	[JsonProperty]
	private readonly int m_Level;

	// Token: 0x040011D0 RID: 4560
	[JsonProperty]
	private readonly LootBoxData m_PlayerCardLootBoxData;

	// Token: 0x040011D1 RID: 4561
	[JsonConverter(typeof(StringEnumConverter))]
	[JsonProperty]
	private readonly ConsumableData.eLevel m_ConsumableLevel;

	// Token: 0x040011D2 RID: 4562
	[JsonProperty]
	private readonly int m_StaminaSmall;

	// Token: 0x040011D3 RID: 4563
	[JsonProperty]
	private readonly int m_StaminaMedium;

	// Token: 0x040011D4 RID: 4564
	[JsonProperty]
	private readonly int m_StaminaLarge;

	// Token: 0x040011D5 RID: 4565
	[JsonProperty]
	private readonly int m_MinSoftCurrency;

	// Token: 0x040011D6 RID: 4566
	[JsonProperty]
	private readonly int m_MaxSoftCurrency;

	// Token: 0x040011D7 RID: 4567
	[JsonProperty]
	private readonly int m_MinHardCurrency;

	// Token: 0x040011D8 RID: 4568
	[JsonProperty]
	private readonly int m_MaxHardCurrency;

	// Token: 0x040011D9 RID: 4569
	[JsonProperty]
	private readonly CardTierLootItem[] m_CardTierWeights = new CardTierLootItem[]
	{
		new CardTierLootItem(Card.eTier.COMMON, 1),
		new CardTierLootItem(Card.eTier.UNCOMMON, 1),
		new CardTierLootItem(Card.eTier.RARE, 1),
		new CardTierLootItem(Card.eTier.EPIC, 1),
		new CardTierLootItem(Card.eTier.LEGENDARY, 1)
	};
}
