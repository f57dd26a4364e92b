/*
 * Bundles one club's card offers with the timestamp after which they expire. CardOfferUtility
 * compares that timestamp with the current UTC timestamp to decide when to build a new group.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

[JsonObject]
public class CardOfferGroup
{
    [JsonConstructor]
    public CardOfferGroup(int lClubID, long lExipres, List<CardOffer> lOffers)
    {
        ClubID = lClubID;
        Cards = lOffers;
        OfferExpiryTime = lExipres;
    }

    [JsonProperty]
    public int ClubID
    {
        get;
        private set;
    }

    [JsonProperty]
    public List<CardOffer> Cards
    {
        get;
        private set;
    }

    [JsonProperty]
    public long OfferExpiryTime
    {
        get;
        private set;
    }
}
