/// <summary>
/// Holds a card's tier and premium flag as extra inventory data.
/// </summary>
public sealed class CardInventoryItemExtraData : InventoryItemExtraData
{
    public Card.eTier cardTier;
    public bool isPremium;
}
