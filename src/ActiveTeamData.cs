/*
 * Keeps the five cards that form a club's active team as serializable records of card ID, tier and
 * premium flag, along with the club ID and a kit selection string. The records are built lazily
 * from the club's deck in the player's card inventory. The constructor, SetActiveTeam and
 * GetActiveTeamCardData all fall back to RecreateActiveCards when no list exists yet; it copies
 * the deck's cards at indexes 0 to 4 and may replace the club ID. Once a list exists,
 * SetActiveTeam overwrites it in place, and IsNewActiveTeamDifferent compares a candidate list of
 * cards against it.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;


[JsonObject]
public class ActiveTeamData : IEnumerable<ActiveTeamData.ActiveTeamCardData> {
    /// <summary>
    /// This is the fixed team size, and every loop here reads exactly this many entries, so card
    /// lists and the deck must hold at least five.
    /// </summary>
    public const int MAX_ACTIVE_PLAYERS = 5;

    [JsonProperty] int m_ClubDataID = default;
    /// <summary>
    /// Returns the CLUB ID for the players in the team.
    /// </summary>
    public int ClubDataID {
        get { return m_ClubDataID; }
    }

    [JsonProperty] List<ActiveTeamCardData> m_ActiveCards;
    [JsonProperty] string m_CurrentKitSelection;
    [JsonIgnore] public string CurrentKitSelection {
        get { return m_CurrentKitSelection; }
    }

    /// <summary>
    /// A wrapper for card ids so we don't have to deal with basic data (card id, card tier) floating around.
    /// </summary>
    [JsonObject]
    public sealed class ActiveTeamCardData {
        public int cardID;
        public Card.eTier cardTier;
        public bool isPremium;
    }

    [JsonConstructor]
    public ActiveTeamData(int clubDataID, List<Card> activeTeam = null) {
        m_ClubDataID = clubDataID;
        //The most important part of our setup is to get the club's deck inside the player inventory.
        Deck wCurrentDeck = SingletonMonoBehaviour<BigDataController>.Instance.PlayerInventory.CardInventory.RetrieveDeck(m_ClubDataID);
        // The deck is only used as a gate: with no deck for the club, SetActiveTeam is skipped and
        // the card list stays null until a later call rebuilds it.
        if(wCurrentDeck != null) {
            SetActiveTeam(activeTeam);
        }
    }

    [JsonIgnore] public ClubData Club {
        get {
            ItemDataStore<ClubData> wClubData = BigDataController.RetrieveDataStore<ClubData>(ItemDatabaseDefines.CLUBS_DATA_STORE_NAME);
            return wClubData.Retrieve(m_ClubDataID);
        }
    }

    public void SetClubId(int lClubId) {
        m_ClubDataID = lClubId;
    }

    public void SetKitSelection(string lKit) {
        m_CurrentKitSelection = lKit;
    }

    /// <summary>
    /// Checks if the saved active team is different from the new one.
    /// </summary>
    /// <param name="lNewActiveTeam">List of cards</param>
    public bool IsNewActiveTeamDifferent(List<Card> lNewActiveTeam) {
        
        if(m_ActiveCards == null) {
            return true;
        }

        // The comparison goes position by position, so the same cards in a different order count
        // as different; the candidate list must have at least five entries.
        for(int i = 0; i < MAX_ACTIVE_PLAYERS; i++) {
            ActiveTeamCardData wActiveCardData = m_ActiveCards[i];
            Card wNewCard = lNewActiveTeam[i];
            bool wIDIsDifferent = wActiveCardData.cardID != wNewCard.CardDataID;
            bool wTierIsDifferent = wActiveCardData.cardTier != wNewCard.Tier;
            bool wIsPremiumIsDifferent = wActiveCardData.isPremium != wNewCard.IsPremiumCard;

            if(wIDIsDifferent || wTierIsDifferent || wIsPremiumIsDifferent) {
                return true;
            }
        }

        return false;
    }

    public void SetActiveTeam(List<Card> lCards) {
        // With no stored list, lCards is not used: the list is rebuilt from the deck instead, and
        // the club ID may be replaced by the fallback.
        if(m_ActiveCards == null) {
            m_ClubDataID = RecreateActiveCards(m_ClubDataID);
        } else {
            if(lCards != null) {
                for(int i = 0; i < MAX_ACTIVE_PLAYERS; i++) {
                    m_ActiveCards[i] = new ActiveTeamCardData() { cardID = lCards[i].CardDataID, cardTier = lCards[i].Tier, isPremium = lCards[i].IsPremiumCard };
                }
            }
        }
    }

    public List<ActiveTeamCardData> GetActiveTeamCardData() {
        if(m_ActiveCards == null) {
            m_ClubDataID = RecreateActiveCards(m_ClubDataID);
        }

        return m_ActiveCards;
    }

    private int RecreateActiveCards(int lClubID) {
        // An invalid club ID falls back to club 1, and the returned ID is what callers store back
        // into m_ClubDataID.
        if(!ItemData.IsValidID(lClubID)) {
            lClubID = 1;
        }

        Deck wCurrentDeck = SingletonMonoBehaviour<BigDataController>.Instance.PlayerInventory.CardInventory.RetrieveDeck(lClubID);
        // If the deck is missing, m_ActiveCards is left as it was, which is null on the lazy
        // paths, so callers can still receive null.
        if(wCurrentDeck != null) {
            m_ActiveCards = new List<ActiveTeamCardData>();
            for(int i = 0; i < MAX_ACTIVE_PLAYERS; i++) {
                Card wCard = wCurrentDeck.RetrieveByIndex(i);
                ActiveTeamCardData wCardData = new ActiveTeamCardData() { cardID = wCard.CardDataID, cardTier = wCard.Tier, isPremium = wCard.IsPremiumCard };
                m_ActiveCards.Add(wCardData);
            }
        }
        return lClubID;
    }

    /// <summary>
    /// Enumerates the stored list directly, without the lazy rebuild that GetActiveTeamCardData
    /// performs.
    /// </summary>
    public IEnumerator<ActiveTeamCardData> GetEnumerator() {
        return m_ActiveCards.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }
}
