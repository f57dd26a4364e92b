/*
 * Holds the player's persistent profile: booster pack slots, premium card inventory, a per-club
 * lookup of active teams, card offers, reward timers, and the chosen formation and club. Fields
 * marked JsonProperty are serialised, and the JsonIgnore properties wrap them; some getters change
 * state, such as the daily reward counter, which resets once the stored end-of-day deadline
 * passes. After a load, Init sizes the fixed-slot inventories and PostLoadSetup rebuilds the
 * reward index and resolves the active club. SetActiveClub rebuilds the runtime active card list
 * from the saved lookup, or from the deck when the saved data fails its integrity check. Most
 * changes raise an InventoryEvents event, and the match count is kept in PlayerPrefs rather than
 * in the JSON.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BrivaRo.Metrics;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
[JsonObject]
public sealed class PlayerData
{
  /// <summary>
  /// Snapshot of this object's serialised JSON, taken in PostLoadSetup; it is static, so all
  /// instances share it.
  /// </summary>
  [JsonIgnore] public static string SaveCompareJson = string.Empty;
  [JsonIgnore] private static readonly string MATCHES_PLAYED_COUNT_KEY = "MatchesPlayedCount";

  [SerializeField] [JsonProperty] private List<BoosterPack> m_PackInventory;
  [SerializeField] [JsonProperty] private List<Card> m_PremiumInventory;

  [JsonProperty] private List<ActiveTeamData> m_ActiveTeamLookup;
  [JsonProperty] private List<CardOfferGroup> m_ActiveCardOffers;

  [JsonProperty] private CardOfferGroup m_PremiumOfferGroup;

  [JsonProperty] private string m_UnresolvedConfig;

  [JsonProperty] private int? m_CurrentLeagueIndex = 0;
  [JsonProperty] private int m_NumberOfRewardsCollectedToday;
  [JsonProperty] private int m_HighestLeagueReached;
  [JsonProperty] private long m_NextCoinRewardsTimestamp;
  [JsonProperty] private long m_NextDailyFreeTimestamp;

  /// <summary>
  /// Defaults to club 1; OnDeserializedMethod and BootSetDefaultTeam also fall back to 1.
  /// </summary>
  [JsonProperty] private int m_CurrentClubSelection = 1;

  [JsonProperty] private string m_ActiveFormationId;

  [JsonProperty] private WrappedInt m_RewardIndex = new WrappedInt();

  /// <summary>
  /// Runtime only: it is not a JsonProperty, so SetActiveClub must set it after each load before
  /// team or kit members are used.
  /// </summary>
  private ActiveTeamData m_CurrentActiveTeamData;

  private ClubData m_ActiveClub;

  /// <summary>
  /// The runtime Card objects for the current club's active team, rebuilt from
  /// m_CurrentActiveTeamData by SetActiveTeamCardsFromCurrentActiveData or
  /// FixIntegrityOfActiveTeamCards.
  /// </summary>
  private List<Card> m_ActiveTeamCards = new List<Card>();

  /// <summary>
  /// Json deserialisation calls this public parameterless constructor before it fills the fields,
  /// so m_ActiveClub is first resolved from the default selection of 1; PostLoadSetup resolves the
  /// saved club later.
  /// </summary>
  public PlayerData()
  {
    var clubDataStore = BigDataController.RetrieveDataStore<ClubData>(ItemDatabaseDefines.CLUBS_DATA_STORE_NAME);
    m_ActiveClub = clubDataStore.Retrieve(m_CurrentClubSelection);

    // The match count lives in PlayerPrefs, not in the save JSON; SaveMetrics writes it back.
    this.MatchPlayedCount = PlayerPrefs.GetInt(MATCHES_PLAYED_COUNT_KEY, 0);
  }

  [JsonIgnore] public int MatchPlayedCount { get; set; }
  [JsonIgnore] public int CurrentClubSelection => m_CurrentClubSelection;

  [JsonIgnore] public string CurrentTeamKit
  {
    get
    {
      // Falls back to "Home" when no kit is chosen; m_CurrentActiveTeamData must already have been
      // set by SetActiveClub.
      return string.IsNullOrEmpty(m_CurrentActiveTeamData.CurrentKitSelection) ? "Home" : m_CurrentActiveTeamData.CurrentKitSelection;
    }
  }

  [JsonIgnore] public List<BoosterPack> PackInventory => m_PackInventory;
  [JsonIgnore] public List<Card> PremiumInventory => m_PremiumInventory;
  [JsonIgnore] public CardOfferGroup PremiumOfferGroup => m_PremiumOfferGroup;
  [JsonIgnore] public ClubData ActiveClub => m_ActiveClub;

  [JsonIgnore]
  public BriviRix.Formation UserFormation
  {
    get
    {
      BriviRix.Formation theFormation = null;
      if (!string.IsNullOrEmpty(m_ActiveFormationId))
      {
        theFormation = FormationController.Instance.GetFormation(m_ActiveFormationId);
      }

      // A missing or unknown saved formation id falls back to the formation at position 3 of
      // FormationController's list.
      if (theFormation == null)
      {
        theFormation = FormationController.Instance.GetFormationFromList(3);
      }

      return theFormation;
    }
    set
    {
      // Only a non-null formation whose name differs from the stored id changes state and raises
      // ON_FORMATION_CHANGED, so assigning the same formation again is silent.
      if (value != null && (m_ActiveFormationId == null || !m_ActiveFormationId.Equals(value.name)))
      {
        m_ActiveFormationId = value.name;
        InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_FORMATION_CHANGED, m_ActiveFormationId);
      }
    }
  }

  [JsonIgnore]
  public WrappedInt RewardIndex
  {
    get { return m_RewardIndex; }
    set { m_RewardIndex = value; }
  }

  [JsonIgnore]
  public int NumberOfRewardsCollectedToday
  {
    get
    {
      // Reading the counter is what rolls the day over: once the current UTC timestamp passes the
      // stored deadline, the deadline moves to the end of today and the count resets to 0, so a
      // plain getter call changes saved fields.
      if (GameController.Instance.UtcNowTimestamp > NextCoinRewardTime)
      {
        m_NextCoinRewardsTimestamp = GSTime.GetEndOfDay(GameController.Instance.UtcNow);
        m_NumberOfRewardsCollectedToday = 0;
      }

      return m_NumberOfRewardsCollectedToday;
    }
    set
    {
      if (m_NumberOfRewardsCollectedToday != value)
      {
        m_NumberOfRewardsCollectedToday = value;
      }
    }
  }

  [JsonIgnore]
  public int HighestLeagueReached
  {
    get
    {
      return m_HighestLeagueReached;
    }
    set
    {
      // The highest league only rises: with 4 stored, setting 2 keeps 4. The metric property is
      // still updated on every set, even when nothing changed.
      if (m_HighestLeagueReached < value)
      {
        m_HighestLeagueReached = value;
      }

      FenmevoMetrics.Instance.UpdateProperty("HighestLeague", m_HighestLeagueReached);
    }
  }

  [JsonIgnore]
  public long NextCoinRewardTime
  {
    get { return m_NextCoinRewardsTimestamp; }
    set
    {
      if (m_NextCoinRewardsTimestamp != value)
      {
        m_NextCoinRewardsTimestamp = value;
      }
    }
  }

  [JsonIgnore]
  public long NextFreePremiumRewardTime
  {
    get { return m_NextDailyFreeTimestamp; }
    set
    {
      if (m_NextDailyFreeTimestamp != value)
      {
        m_NextDailyFreeTimestamp = value;
      }
    }
  }

  [JsonIgnore]
  public string ActiveFormationId
  {
    get { return m_ActiveFormationId; }
    set
    {
      // Unlike the UserFormation setter, this raises ON_FORMATION_CHANGED on every assignment,
      // including null or an unchanged id.
      m_ActiveFormationId = value;
      InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_FORMATION_CHANGED, value);
    }
  }

  /// <summary>
  /// Each fixed-slot list is created only when it is missing or lReset is true, and its null
  /// entries mark free slots for the pack methods below. The runtime active card list is always
  /// emptied, and a reset also drops all card offers and the premium offer.
  /// </summary>
  public void Init(bool lReset = false)
  {
    if (m_PackInventory == null || lReset)
    {
      m_PackInventory = new List<BoosterPack>(4);
      // Capacity is read right after the list is built with capacity 4, so the loop adds exactly
      // four null entries and Count becomes 4.
      for (var i = 0; i < m_PackInventory.Capacity; i++)
      {
        m_PackInventory.Add(null);
      }
    }

    if (m_PremiumInventory == null || lReset)
    {
      m_PremiumInventory = new List<Card>(3);
      for (var i = 0; i < m_PremiumInventory.Capacity; i++)
      {
        m_PremiumInventory.Add(null);
      }
    }

    if (m_ActiveTeamCards == null)
    {
      m_ActiveTeamCards = new List<Card>();
    }
    else
    {
      m_ActiveTeamCards.Clear();
    }

    if (m_ActiveTeamLookup == null || lReset)
    {
      m_ActiveTeamLookup = new List<ActiveTeamData>();
    }

    if (lReset)
    {
      m_ActiveCardOffers = null;
      m_PremiumOfferGroup = null;
    }
  }

  public void PostLoadSetup()
  {
    // Rebuilds the WrappedInt from the saved value with bounds 0 and the current win reward cycle
    // count, so the bounds follow today's configuration rather than the saved one.
    m_RewardIndex = new WrappedInt(m_RewardIndex.Value, 0, GameController.Instance.GenericConfiguration.WinRewardCycle.Count);
    // The snapshot is taken after the reward index is rebuilt but before the active club setup
    // below.
    SaveCompareJson = BigDataUtils.SerialiseObject(this);
    Debug.Log("[PlayerData::PostLoadSetup]");

    if (m_CurrentClubSelection > 0)
    {
      var kitSelection = string.Empty;
      // m_ActiveTeamLookup must be non-null here, so Init has to run first. If no entry matches
      // the club, the kit stays empty and CurrentTeamKit reports "Home".
      for (var i = 0; i < m_ActiveTeamLookup.Count; i++)
      {
        if (m_ActiveTeamLookup[i].ClubDataID == m_CurrentClubSelection)
        {
          kitSelection = m_ActiveTeamLookup[i].CurrentKitSelection;
          break;
        }
      }

      SetActiveClub(m_CurrentClubSelection, kitSelection);
    }
  }

  public void SetActiveClub(int lClubDataID, string lKit)
  {
    // Each club has its own lookup entry, which is created the first time that club is selected.
    m_CurrentActiveTeamData = m_ActiveTeamLookup.Find((activeTeamData) => { return activeTeamData.ClubDataID == lClubDataID; });
    if (m_CurrentActiveTeamData == null)
    {
      m_CurrentActiveTeamData = new ActiveTeamData(lClubDataID);
      m_ActiveTeamLookup.Add(m_CurrentActiveTeamData);
    }

    m_CurrentActiveTeamData.SetKitSelection(lKit);
    // Taking the id from the entry keeps the selection in step with the lookup; the deck and card
    // store lookups below read this field, so it must be set before the integrity check.
    m_CurrentClubSelection = m_CurrentActiveTeamData.ClubDataID;
    m_ActiveClub = m_CurrentActiveTeamData.Club;

    // A valid saved team is rebuilt from its saved accounts; otherwise the first
    // MAX_ACTIVE_PLAYERS cards of the club's deck are used.
    if (CheckIntegrityOfActiveTeamCards())
    {
      Debug.Log("Setting active cards from active data.");
      SetActiveTeamCardsFromCurrentActiveData();
    }
    else
    {
      Debug.Log("Fixing integrity of active cards.");
      FixIntegrityOfActiveTeamCards();
    }

    InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_ACTIVE_CLUB_CHANGE, m_CurrentActiveTeamData);
  }

  /// <summary>
  /// Only resets the selection field; m_ActiveClub and the active team data stay as they are until
  /// SetActiveClub runs.
  /// </summary>
  public void BootSetDefaultTeam()
  {
    m_CurrentClubSelection = 1;
  }

  public void SetActiveCards(List<Card> lActiveTeamCardsList)
  {
    // When the list matches the saved team, the rebuild and the ON_TEAM_CHANGED event are both
    // skipped.
    if (m_CurrentActiveTeamData.IsNewActiveTeamDifferent(lActiveTeamCardsList))
    {
      m_CurrentActiveTeamData.SetActiveTeam(lActiveTeamCardsList);
      SetActiveTeamCardsFromCurrentActiveData();

      InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_TEAM_CHANGED);
    }
  }

  /// <summary>
  /// Fills the caller's list instead of returning the field, so callers cannot resize or reorder
  /// m_ActiveTeamCards.
  /// </summary>
  public void GetActiveCards(ref List<Card> lActiveTeamCardsList)
  {
    GetActiveTeamCards(ref lActiveTeamCardsList);
  }

  public bool AllCardsAreBaseLevel()
  {
    for (var i = 0; i < m_ActiveTeamCards.Count; i++)
    {
      // Level 1 is the base, and any card above it returns false; an empty team returns true.
      if (m_ActiveTeamCards[i].Level > 1)
      {
        return false;
      }
    }

    return true;
  }

  public bool IsInActiveTeam(Card lCard)
  {
    var result = false;
    if (lCard != null)
    {
      result = m_ActiveTeamCards.Exists((testCard) =>
      {
        // Any two dummy cards count as a match, so a dummy is reported as in the team whenever the
        // team holds any dummy; real cards use Equals.
        if (lCard.IsDummy && testCard.IsDummy)
        {
          return true;
        }

        return testCard.Equals(lCard);
      });
    }

    return result;
  }

  public bool CanAddPackToInventory()
  {
    // A null entry is a free slot, as set up by Init.
    for (var i = 0; i < m_PackInventory.Count; i++)
    {
      //if theres an empty slot to add a pack in, bail out we have space
      if (m_PackInventory[i] == null)
      {
        return true;
      }
    }

    //else we do not have space in the inventory.
    return false;
  }

  public bool TryAddPackToInventory(BoosterPack lNewBoosterPack, bool lSaveWhenPlaced = true)
  {
    var placed = false;
    for (var i = 0; i < m_PackInventory.Count; i++)
    {
      //if theres an empty slot, try to place a new pack there
      if (m_PackInventory[i] == null && !placed)
      {
        // Only the first free slot is filled; lSaveWhenPlaced decides only whether
        // ON_LOOTBOX_UPDATED is raised.
        m_PackInventory[i] = lNewBoosterPack;
        placed = true;

        // Records the slot in PlayerPrefs, so CheckPackFirstAppearance reports true for it until
        // RemovePackFirstAppearance deletes the key.
        SetPackFirstAppearance(i);

        if (lSaveWhenPlaced)
        {
          InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_LOOTBOX_UPDATED, lNewBoosterPack);
        }

        break;
      }
    }

    if (!placed)
    {
      Debug.LogError("New Pack has not been placed due to full inventory slots!");
    }

    return placed;
  }

  public bool CheckPackFirstAppearance(int lPackInventoryIndex)
  {
    // Indices are clamped to 0–3 to match the four pack slots, so 7 reads slot 3's key. The stored
    // value is the slot index itself and -1 is the default for a missing key, so a match means the
    // key was set.
    lPackInventoryIndex = Mathf.Clamp(lPackInventoryIndex, 0, 3);

    var key = GeneratePackFirstAppearanceKey(lPackInventoryIndex);
    var result = PlayerPrefs.GetInt(key, -1);

    return result == lPackInventoryIndex;
  }

  public void RemovePackFirstAppearance(int lPackInventoryIndex)
  {
    lPackInventoryIndex = Mathf.Clamp(lPackInventoryIndex, 0, 3);

    var key = GeneratePackFirstAppearanceKey(lPackInventoryIndex);
    PlayerPrefs.DeleteKey(key);
  }

  private void SetPackFirstAppearance(int lPackInventoryIndex)
  {
    lPackInventoryIndex = Mathf.Clamp(lPackInventoryIndex, 0, 3);

    var key = GeneratePackFirstAppearanceKey(lPackInventoryIndex);
    PlayerPrefs.SetInt(key, lPackInventoryIndex);
  }

  private string GeneratePackFirstAppearanceKey(int lPackInventoryIndex)
  {
    return string.Format("FirstPackAppearance{0}", lPackInventoryIndex);
  }

  public void RemovePackFromInventory(BoosterPack lOpenedPack)
  {
    for (var i = 0; i < m_PackInventory.Count; i++)
    {
      // Compares references; every slot that holds this pack is cleared, and the event is raised
      // even when nothing matched.
      if (m_PackInventory[i] == lOpenedPack)
      {
        m_PackInventory[i] = null;
      }
    }

    InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_LOOTBOX_UPDATED);
  }

  /// <summary>
  /// Returns true at the first pack that is unlocking or ready to open, optionally limited to packs
  /// whose exact runtime type equals lTypeRestriction; subclasses of that type do not match.
  /// </summary>
  public bool IsPackOpeningOrReadyToOpen(Type lTypeRestriction = null)
  {
    for (var i = 0; i < m_PackInventory.Count; i++)
    {
      var pack = m_PackInventory[i];
      if (pack != null)
      {
        if (pack.UnlockInProgress || pack.AvailbleToOpen)
        {
          if (lTypeRestriction == null || pack.GetType() == lTypeRestriction)
          {
            return true;
          }
        }
      }
    }

    return false;
  }

  public bool TryAddPremiumCardToInventory(Card lNewPremiumCard)
  {
    var placed = false;
    if (m_PremiumInventory != null)
    {
      // Appends instead of filling a null slot, so placement fails only when the list itself is
      // null; the change event is raised either way.
      m_PremiumInventory.Add(lNewPremiumCard);
      placed = true;
    }

    InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_PLAYER_DATA_PREMIUM_INVENTORY_CHANGE);

    if (!placed)
    {
      Debug.LogError("New Pack has not been placed due to full inventory slots!");
    }

    return placed;
  }

  public void RemovePremiumCardFromInventory(Card lBoughtCard)
  {
    for (var i = 0; i < m_PremiumInventory.Count; i++)
    {
      if (m_PremiumInventory[i] == lBoughtCard)
      {
        m_PremiumInventory.RemoveAt(i);
      }
    }

    InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_PLAYER_DATA_PREMIUM_INVENTORY_CHANGE);
  }

  public void ClearPremiumCardInventory()
  {
    // Leaves an empty list, not the three null slots that Init builds.
    if (m_PremiumInventory != null)
    {
      m_PremiumInventory.Clear();
    }
    else
    {
      m_PremiumInventory = new List<Card>();
    }

    InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_PLAYER_DATA_PREMIUM_INVENTORY_CHANGE);
  }

  public void SaveMetrics()
  {
    PlayerPrefs.SetInt(MATCHES_PLAYED_COUNT_KEY, this.MatchPlayedCount);
  }

  private void SetActiveTeamCardsFromCurrentActiveData()
  {
    // This only logs; the loop below still needs a non-null entry.
    if (m_CurrentActiveTeamData == null)
    {
      Debug.LogWarning("[PlayerData::SetActiveTeamCards] - m_CurrentActiveTeamData cannot be NULL.");
    }

    m_ActiveTeamCards.Clear();
    //check deck, create new ones in the array as needed
    var currentUsersDeck = BigDataController.Instance.PlayerInventory.CardInventory.RetrieveDeck(m_CurrentClubSelection);
    var theCardData = BigDataUtils.FindCardDataStoreFromClubID(m_CurrentClubSelection);

    var positionIndex = 0;
    // Walks the saved accounts in slot order; positionIndex follows the slot so that an id out of
    // range gets a dummy for the matching formation position.
    foreach (var account in m_CurrentActiveTeamData)
    {
      // An id within the club's card count is looked up: with 20 cards, id 20 is looked up, while
      // id 21 goes to the else branch and becomes a position dummy.
      if (account.cardID <= theCardData.ItemCount)
      {
        // Lookup order is the player's owned card, then a dummy for a dummy id, then a fresh card
        // built from the store data at the saved tier. A miss on all three is logged and the slot
        // is skipped, so the list can end up shorter than the accounts.
        var foundCard = currentUsersDeck.RetrieveByID(account.cardID, account.cardTier, account.isPremium);
        if (foundCard != null)
        {
          foundCard.SetCardData();
          foundCard.IsPremiumCard = account.isPremium;
        }

        var theID = account.cardID;
        if (foundCard == null && Card.IsDummyID(theID))
        {
          foundCard = Card.CreateDummyCard(theID, -2);
        }
        else if (foundCard == null)
        {
          // Scans every store entry; if several share the id, the last one wins.
          foreach (var storeData in theCardData)
          {
            var theData = storeData.Value;
            if (theData.ID == theID)
            {
              foundCard = new Card(theData, account.cardTier);
            }
          }
        }

        if (foundCard != null)
        {
          m_ActiveTeamCards.Add(foundCard);
        }
        else
        {
          Debug.LogWarning("[ PlayerData::SetActiveTeamCards ] - Cannot find card with ID: " + theID + " with ClubID (or deck): "
            + m_CurrentClubSelection + ". There could be something wrong with your saved data or has the card been added to the deck?");
        }
      }
      else
      {
        // Reads the formation through the global player data, and the formation must have a
        // position at this index.
        var theFormation = BigDataController.Instance.PlayerData.UserFormation;
        var positionAbbreviation = theFormation.Positions[positionIndex].PositionAbbreviation;
        var dummyCard = Card.CreateDummyCard(positionAbbreviation);
        m_ActiveTeamCards.Add(dummyCard);
      }

      positionIndex++;
    }
  }

  //this function compares the serialised active cards list and validates if the cards list CAN generate it.
  private bool CheckIntegrityOfActiveTeamCards()
  {
    var currentUsersDeck = BigDataController.Instance.PlayerInventory.CardInventory.RetrieveDeck(m_CurrentClubSelection);

    var accounts = m_CurrentActiveTeamData.GetActiveTeamCardData();

    if (currentUsersDeck != null)
    {
      var accountsCount = accounts.Count;
      // Fewer saved accounts than MAX_ACTIVE_PLAYERS fails the check, as for a new player with no
      // saved team.
      if (accountsCount < ActiveTeamData.MAX_ACTIVE_PLAYERS)
      {
        //this could be the case for first time users.
        return false;
      }

      for (var i = 0; i < accountsCount; i++)
      {
        var account = accounts[i];

        var foundCard = currentUsersDeck.RetrieveByID(account.cardID, account.cardTier, account.isPremium);
        // Each account must resolve to an owned card or carry a dummy id; a card that exists only
        // in the store fails here, even though the rebuild could create it.
        if (foundCard == null && !Card.IsDummyID(account.cardID))
        {
          return false;
        }
      }
    }
    else
    {
      return false;
    }

    return true;
  }

  private void FixIntegrityOfActiveTeamCards()
  {
    Debug.LogWarning("[PlayerData::TryFixIntegrityOfActiveTeamCards] - Active team cards list has somehow been corrupted which means the active team club change didn't save properly. Fixing now but you need to check if the save is happening at the correct time");
    m_ActiveTeamCards.Clear();
    var currentUsersDeck = BigDataController.Instance.PlayerInventory.CardInventory.RetrieveDeck(m_CurrentClubSelection);

    if (currentUsersDeck != null)
    {
      //just apply cards 1 to 5
      for (var i = 0; i < ActiveTeamData.MAX_ACTIVE_PLAYERS; i++)
      {
        // Takes the deck's first MAX_ACTIVE_PLAYERS cards by index and leaves
        // m_CurrentActiveTeamData unchanged; when the deck is null, the list stays empty.
        this.m_ActiveTeamCards.Add(currentUsersDeck.RetrieveByIndex(i));
      }
    }
  }

  private void GetActiveTeamCards(ref List<Card> lActiveCardsList)
  {
    lActiveCardsList.Clear();
    foreach (var card in m_ActiveTeamCards)
    {
      lActiveCardsList.Add(card);
    }
  }

  public void CheckForUnresolvedMatchConfig()
  {
  }

  public CardOfferGroup GetCurrentCardOffers()
  {
    return GetCurrentCardOffers(m_CurrentClubSelection);
  }

  public CardOfferGroup GetCurrentCardOffers(int lClubId)
  {
    // Creates the list when it is missing, then returns null whenever no group matches the club.
    if (m_ActiveCardOffers == null)
    {
      m_ActiveCardOffers = new List<CardOfferGroup>();
    }
    else
    {
      for (var i = 0; i < m_ActiveCardOffers.Count; i++)
      {
        if (m_ActiveCardOffers[i] != null && m_ActiveCardOffers[i].ClubID == lClubId)
        {
          return m_ActiveCardOffers[i];
        }
      }
    }

    return null;
  }

  public void SetCardOffers(CardOfferGroup lOffers)
  {
    if (lOffers != null)
    {
      if (m_ActiveCardOffers == null)
      {
        m_ActiveCardOffers = new List<CardOfferGroup>();
      }

			for (int i = 0; i < m_ActiveCardOffers.Count; i++)
			{
				if (m_ActiveCardOffers[i] != null && m_ActiveCardOffers[i].ClubID == lOffers.ClubID)
				{
					m_ActiveCardOffers.RemoveAt(i);
				}
			}

			// The new group is appended after the entries for its club are removed.
			m_ActiveCardOffers.Add(lOffers);
      InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_CARD_OFFER_UPDATED);
    }
  }

  public void SetPremiumGroupOffer(CardOfferGroup lPremiumOfferGroup)
  {
    // Stores a new group with its own copy of the offer list, so later changes to the caller's
    // list do not reach the stored offer; lPremiumOfferGroup must not be null.
    m_PremiumOfferGroup = new CardOfferGroup(lPremiumOfferGroup.ClubID, lPremiumOfferGroup.OfferExpiryTime, new List<CardOffer>(lPremiumOfferGroup.Cards));
  }

  /// <summary>
  /// Json calls this once it has filled the fields, so a saved id of 0 or below becomes club 1.
  /// </summary>
  [OnDeserialized]
  internal void OnDeserializedMethod(StreamingContext context)
  {
    //safety incase a club id hasn't been set.
    if (m_CurrentClubSelection <= 0) { m_CurrentClubSelection = 1; }
  }
}
