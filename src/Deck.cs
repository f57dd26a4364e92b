using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The cards the user owns for one club.
/// </summary>
[JsonObject]
public sealed class Deck : IEnumerable<Card>
{
	[JsonProperty] private int m_ClubID;
	[JsonProperty] private List<Card> m_Cards = new List<Card>();

	public Deck(int lClubID)
	{
		m_ClubID = lClubID;
	}

	[JsonIgnore] public int ClubID { get { return m_ClubID; } }
	[JsonIgnore] public int Count { get { return m_Cards.Count; } }

	public void Add(Card lCard)
	{
		m_Cards.Add(lCard);
	}

	public bool Remove(Card lCard)
	{
		return m_Cards.Remove(lCard);
	}

	/// <summary>
	/// The owned card of this footballer at this tier, or null.
	/// </summary>
	public Card Retrieve(CardData lData, Card.eTier lTier, bool lIsPremium = false)
	{
		return RetrieveByID(lData.ID, lTier, lIsPremium);
	}

	public Card RetrieveByID(int lCardDataID, Card.eTier lTier, bool lIsPremium)
	{
		return m_Cards.Find((lCard) => lCard.CardDataID == lCardDataID && lCard.Tier == lTier && lCard.IsPremiumCard == lIsPremium);
	}

	/// <summary>
	/// The card at lIndex in the order the cards were added, or null past the end.
	/// </summary>
	public Card RetrieveByIndex(int lIndex)
	{
		return lIndex >= 0 && lIndex < m_Cards.Count ? m_Cards[lIndex] : null;
	}

	public IEnumerator<Card> GetEnumerator()
	{
		return m_Cards.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
