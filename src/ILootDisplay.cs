/*
 * Contract for a loot entry view that is set up as a consumable, card or currency, then adjusted
 * for new status, summary mode and count.
 */
using UnityEngine;

public interface ILootDisplay
{
    void InitAsConsumable(LootItem lItem, int lAmount);
    void InitAsCard(LootItem lItem, int lAmount, Card.eTier lCardTier);
    void InitAsCurrency(CurrencyData.eType lType, int lAmount, UITierValueUtility.eTier lPackTier);
    void DisplayAsNew(bool lIsNew);
    string GetName();
    int GetAmount();
    void SetSummaryMode(bool lSummary);
    void SetLootCountDisplay(int lValue);
    GameObject GetGameObject();
}
