/*
 * Represents one store offer for a card. CardID, PurchaseCount and OfferLevel are written to JSON.
 * The live Card object is attached separately and is never saved.
 */
using Newtonsoft.Json;

[JsonObject]
public class CardOffer
{
    [JsonConstructor]
    public CardOffer(int lID, int lCount, int lLevel)
    {
        CardID = lID;
        PurchaseCount = lCount;
        OfferLevel = lLevel;
    }

    [JsonProperty]
    public int CardID
    {
        get;
        private set;
    }

    [JsonProperty]
    public int PurchaseCount
    {
        get; 
        private set;
    }

    [JsonProperty]
    public int OfferLevel
    {
        get;
        private set;
    }

    /// <summary>
    /// This property is ignored by JSON, so it stays unset after loading until SetRealCard is
    /// called. CardOfferUtility reattaches it from the active deck.
    /// </summary>
    [JsonIgnore]
    public Card Card
    {
        get;
        private set;
    }


    /// <summary>
    /// Adds to the purchase count and sends an inventory event with no payload, so listeners must
    /// read the offer again themselves.
    /// </summary>
    public void PurchaseMade(int lCount = 1)
    {
        PurchaseCount += lCount;
        InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_CARD_OFFER_UPDATED, null);
    }

    public void SetRealCard(Card lCard)
    {
        this.Card = lCard;
    }
}
