/// <summary>
/// Consumable extra data for inventory adds; it declares no members beyond its base.
/// </summary>
public sealed class ConsumableInventoryItemExtraData : InventoryItemExtraData
{
    public ConsumableInventoryItemExtraData() { }
}
