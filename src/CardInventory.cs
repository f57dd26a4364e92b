using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The user's cards, one Deck per club, keyed by club id.
/// </summary>
[JsonObject]
[System.Serializable]
public sealed class CardInventory : Inventory<Card, CardData, CardInventoryItemExtraData>
{
	[JsonProperty]
	private Dictionary<int, Deck> m_Decks = new Dictionary<int, Deck>();

	/// <summary>
	/// A club's deck, or null while the user owns no card of that club.
	/// </summary>
	public Deck RetrieveDeck(int lClubID)
	{
		Deck lDeck;
		m_Decks.TryGetValue(lClubID, out lDeck);
		return lDeck;
	}

	public Deck RetrieveDeck(ClubData lClub)
	{
		return RetrieveDeck(lClub.ID);
	}

	public bool ContainsDeck(int lClubID)
	{
		return m_Decks.ContainsKey(lClubID);
	}

	/// <summary>
	/// A card already owned gains the duplicates; otherwise a new card joins its club's deck. The
	/// first card of a club announces the new deck.
	/// </summary>
	public override Card AddItem(CardData lData, CardInventoryItemExtraData lExtraData)
	{
		bool lNewDeck = !ContainsDeck(lData.ClubID);
		Deck lDeck = RetrieveOrCreateDeck(lData.ClubID);
		Card lCard = lDeck.Retrieve(lData, lExtraData.cardTier, lExtraData.isPremium);
		if (lCard != null)
		{
			lCard.DuplicateCount += lExtraData.duplicateCount;
		}
		else
		{
			lCard = new Card(lData, lExtraData.cardTier);
			lCard.IsPremiumCard = lExtraData.isPremium;
			lCard.DuplicateCount = lExtraData.duplicateCount;
			lDeck.Add(lCard);
			InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_NEW_CARD, lCard);
		}

		if (lNewDeck)
		{
			InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_NEW_DECK, lDeck);
		}

		InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_ADD_ITEM, lCard);
		return lCard;
	}

	/// <summary>
	/// Adds a premium card as it is, marked premium.
	/// </summary>
	public Card AddPremiumItem(Card lCard, CardInventoryItemExtraData lExtraData)
	{
		lCard.IsPremiumCard = true;
		RetrieveOrCreateDeck(lCard.ClubDataID).Add(lCard);
		InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_ADD_ITEM, lCard);
		return lCard;
	}

	public override Card RetrieveItem(CardData lData, CardInventoryItemExtraData lExtraData)
	{
		Deck lDeck;
		if (lData == null || !m_Decks.TryGetValue(lData.ClubID, out lDeck))
		{
			return null;
		}

		return lDeck.Retrieve(lData, lExtraData.cardTier, lExtraData.isPremium);
	}

	public void RemoveItem(CardData lData, Card.eTier lTier, bool lIsPremium)
	{
		Card lCard = RetrieveItem(lData, new CardInventoryItemExtraData { cardTier = lTier, isPremium = lIsPremium });
		if (lCard != null)
		{
			RetrieveDeck(lData.ClubID).Remove(lCard);
			InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_MISC_PLAYER_INVENTORY_DATA_CHANGE);
		}
	}

	private Deck RetrieveOrCreateDeck(int lClubID)
	{
		Deck lDeck = RetrieveDeck(lClubID);
		if (lDeck == null)
		{
			lDeck = new Deck(lClubID);
			m_Decks[lClubID] = lDeck;
		}

		return lDeck;
	}

	public override void Reset()
	{
		m_Decks.Clear();
	}
}
