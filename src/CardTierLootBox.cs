/// <summary>
/// Rolls weighted card tiers for one pack, allowing at most the given number of rolls.
/// </summary>
public class CardTierLootBox : LootBox
{
	/// <summary>
	/// The -1 is the box's hours to open, below zero, so AvailbleToOpen is true without StartUnlock.
	/// </summary>
	public CardTierLootBox(int lMaxRolls, CardPackData lCardPackData) : base(-1)
	{
		this.m_MaxRolls = lMaxRolls;
		// One loot entry is added per tier weight, in array order. A weight of zero is still added
		// with weight zero.
		foreach (CardTierLootItem cardTierLootItem in lCardPackData.CardTierLootWeights)
		{
			LootItem lootItem = new LootItem(cardTierLootItem.CreateCardTierItemData(), cardTierLootItem.Weight);
			this.Items.Add(lootItem);
		}
	}

	protected override bool CanRoll()
	{
		// A starting value of zero or less means the box can never roll.
		return this.m_MaxRolls > 0;
	}

	protected override void OnRoll(LootItem lItem)
	{
		this.m_MaxRolls--;
	}

	private int m_MaxRolls;
}
