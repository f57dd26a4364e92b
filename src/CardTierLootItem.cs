using Newtonsoft.Json;

// Token: 0x020001F0 RID: 496
[JsonObject]
public sealed class CardTierLootItem
{
	// Token: 0x06000E54 RID: 3668 RVA: 0x0005EEC3 File Offset: 0x0005D0C3
	public CardTierLootItem(Card.eTier cardTier, int weight)
	{
		this.m_CardTier = cardTier;
		this.m_Weight = weight;
	}

	// Token: 0x17000526 RID: 1318
	// (get) Token: 0x06000E55 RID: 3669 RVA: 0x0005EED9 File Offset: 0x0005D0D9
	[JsonIgnore]
	public Card.eTier CardTier
	{
		get
		{
			return this.m_CardTier;
		}
	}

	// Token: 0x17000527 RID: 1319
	// (get) Token: 0x06000E56 RID: 3670 RVA: 0x0005EEE1 File Offset: 0x0005D0E1
	// (set) Token: 0x06000E57 RID: 3671 RVA: 0x0005EEE9 File Offset: 0x0005D0E9
	[JsonIgnore]
	public int Weight
	{
		get
		{
			return this.m_Weight;
		}
		set
		{
			this.m_Weight = value;
		}
	}

	// Token: 0x06000E58 RID: 3672 RVA: 0x0005EEF4 File Offset: 0x0005D0F4
	public CardTierLootItem.CardTierItemData CreateCardTierItemData()
	{
		// The tier's enum value becomes the item ID. For example, with COMMON as the first value
		// this gives ID 0, which IsValidID rejects.
		return new CardTierLootItem.CardTierItemData((int)this.m_CardTier)
		{
			CardTierLootItem = this
		};
	}

	// Token: 0x040011E2 RID: 4578
	[JsonProperty]
	private Card.eTier m_CardTier;

	// Token: 0x040011E3 RID: 4579
	[JsonProperty]
	private int m_Weight;

	// Token: 0x020001F1 RID: 497
	public class CardTierItemData : ItemData
	{
		// Token: 0x06000E59 RID: 3673 RVA: 0x0005EF1E File Offset: 0x0005D11E
		public CardTierItemData(int lItemId) : base(lItemId)
		{
		}

		// Token: 0x17000528 RID: 1320
		// (get) Token: 0x06000E5A RID: 3674 RVA: 0x0005EF27 File Offset: 0x0005D127
		// (set) Token: 0x06000E5B RID: 3675 RVA: 0x0005EF2F File Offset: 0x0005D12F
		public CardTierLootItem CardTierLootItem { get; set; }
	}
}
