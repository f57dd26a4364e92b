/*
 * Shows a player card as a loot item. It reuses the UIPlayerCardBasic rendering and adds a stored
 * amount, an "x{n}" count label, and a summary mode that shows or hides the count and name labels
 * together.
 */
using UnityEngine;

public class UILootDisplayPlayer : UIPlayerCardBasic , ILootDisplay
{
    [SerializeField]
    UILabel m_LootCount = null;
    private int m_Amount = 0;

    /// <summary>
    /// Fetches the card through the player inventory with common-tier extra data, then initialises
    /// the base card view and writes the count. An amount of 3 displays "x3".
    /// </summary>
    public void InitAsLootItem(LootItem lItem, int lAmount)
    {
        m_Amount = lAmount;
        CardInventoryItemExtraData lPlayerExtraData = new CardInventoryItemExtraData();
        lPlayerExtraData.cardTier = Card.eTier.COMMON;
        Card lCard = SingletonMonoBehaviour<BigDataController>.Instance.PlayerInventory.CardInventory.RetrieveItem(lItem.ItemData as CardData, lPlayerExtraData);
        Init(lCard);
        SetLootCountDisplay(lAmount);
    }

    public void InitAsCurrency(CurrencyData.eType lType, int lAmount, UITierValueUtility.eTier lPackTier)
    {
        Debug.LogError("Player loto display attempted to be initialized as currency, you pulled from the wrong pool.");
    }

    public override void DisplayAsNew(bool lIsNew)
    {
        base.DisplayAsNew(lIsNew);
    }

    /// <summary>
    /// Returns whatever text the base class last wrote to its name label.
    /// </summary>
    public string GetName()
    {
        return m_NameLabel.text;
    }

    public int GetAmount()
    {
        return m_Amount;
    }

    public void SetLootCountDisplay(int lValue)
    {
        m_LootCount.text = string.Format("x{0}", lValue);
    }

    public void SetSummaryMode(bool lSummary)
    {
        m_LootCount.gameObject.SetActive(lSummary);
        m_NameLabel.gameObject.SetActive(lSummary);
    }

    public GameObject GetGameObject()
    {
        return this.gameObject;
    }
}
