using Newtonsoft.Json;

/// <summary>
/// Loot box that removes an item after it has been used and has a limited amount of items it can use.
/// </summary>
[System.Serializable, JsonObject]
public class NonRepeatingLootBox : LootBox {
    // If this counter reaches zero, the lootbox stops rolling the items.
    [JsonProperty] private int m_RollsRemaining;

    /// <summary>
    /// lMaxRolls caps the number of rolls. Rolling stops at whichever runs out first, the rolls or
    /// the items.
    /// </summary>
    [JsonConstructor]
    protected NonRepeatingLootBox(int lMaxRolls, int lHoursToUnlock = 0) : base(lHoursToUnlock) {
        m_RollsRemaining = lMaxRolls;
    }

    protected override bool CanRoll() {
        return base.CanRoll() && m_RollsRemaining > 0;
    }

    protected override void OnRoll(LootItem lItem) {
        base.OnRoll(lItem);
        // Counts down before the removal below. Both happen on every roll.
        --m_RollsRemaining;
        //Cause we don't want to select the item again.
        Items.Remove(lItem);
    }
}
