/*
 * Wraps the card and consumable inventories, which form the serialised part of the player
 * inventory. Init creates whichever one is missing, and PostLoadSetup validates the club 1 deck
 * and then stores a JSON snapshot of the result.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
[JsonObject]
public sealed class PlayerInventory
{
  [JsonIgnore]
  public static string SaveCompareJson = string.Empty;

  [SerializeField, JsonProperty] private CardInventory m_CardInventory;
  [SerializeField, JsonProperty] private ConsumableInventory m_ConsumableInventory;

  public void Init()
  {
    if (m_CardInventory == null)
    {
      m_CardInventory = new CardInventory();
    }

    if (m_ConsumableInventory == null)
    {
      m_ConsumableInventory = new ConsumableInventory();
    }
  }

  [JsonIgnore]
  public CardInventory CardInventory
  {
    get { return m_CardInventory; }
  }

  [JsonIgnore]
  public ConsumableInventory ConsumableInventory
  {
    get { return m_ConsumableInventory; }
  }

  public void PostLoadSetup()
  {
    this.Validate();
    SaveCompareJson = BigDataUtils.SerialiseObject(this);
  }

  public void ClearNewFlags(ClubData lClub)
  {
    var deck = this.CardInventory.RetrieveDeck(lClub);
    foreach (var card in deck)
    {
      // Clears the flag on every card in the club's deck, then raises a single ON_NEW_CARD_SEEN
      // event.
      card.IsNew = false;
    }

    InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_NEW_CARD_SEEN);
  }

  public void Validate()
  {
    // Only club 1's deck is checked. Cards with no club id or no resolved club data are collected
    // first and removed after the loop, because removing during the foreach would change the
    // collection mid-enumeration.
    var deck = m_CardInventory.RetrieveDeck(1);
    var removalList = new System.Collections.Generic.List<Card>();
    if (deck != null)
    {
      foreach (var card in deck)
      {
        //Remove any club data references from an initial remote deployment from a previous build. Tags are not put in previous builds.
        if (card.ClubDataID <= 0 || card.ClubData == null)
        {
          removalList.Add(card);
        }
      }
    }
    for (var i = 0; i < removalList.Count; i++)
    {
      deck.Remove(removalList[i]);
    }
  }

  public void ResetInventory()
  {
    this.CardInventory.Reset();
    this.ConsumableInventory.Reset();
  }
}
