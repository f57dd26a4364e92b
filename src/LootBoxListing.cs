/*
 * Pairs a non-repeating loot box with a total amount to spread across whatever the box yields.
 * Each Open method rolls the box until a roll returns null, which happens once its items or rolls
 * run out. It keys the results in a dictionary, then fills in each item's share of
 * m_DistributionTotal, either evenly or by weight. Rolling removes items from the box itself.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
[JsonObject]
public class LootBoxListing {
    [JsonProperty] private NonRepeatingLootBox m_LootBox;
    [JsonProperty] private int m_DistributionTotal;

    [JsonConstructor]
    public LootBoxListing( NonRepeatingLootBox lBox, int lTotal ) {
        m_LootBox = lBox;
        m_DistributionTotal = lTotal;
    }

    public int DistributionTotal {
        get { return m_DistributionTotal; }
    }

    public Dictionary<LootItem, int> OpenBox() {
        Dictionary<LootItem, int> wRolledItems = new Dictionary<LootItem, int>();
        LootItem wItem = null;
        while((wItem = m_LootBox.RollForItem()) != null) {
            // Each rolled item is removed from the box by its OnRoll, so keys stay distinct and
            // Add never meets a duplicate.
            wRolledItems.Add(wItem, 0);
        }

        DistributeOverCollectionRandomly(wRolledItems);

        return wRolledItems;
    }

    public Dictionary<LootItem, int> OpenStarterBox() {
        Dictionary<LootItem, int> wRolledItems = new Dictionary<LootItem, int>();
        LootItem wItem = null;
        int wIndex = 0;

        // The index selects the position for each starter draw, counting up from 0, so the team
        // comes out in position order until the box returns null.
        while((wItem = m_LootBox.RollForStarterPlayer(wIndex)) != null) {
            wRolledItems.Add(wItem, 0);
            wIndex++;
        }

        DistributeOverCollectionEvenly(wRolledItems);

        return wRolledItems;
    }

    public Dictionary<LootItem, int> OpenUpgradeBox() {
        Dictionary<LootItem, int> wRolledItems = new Dictionary<LootItem, int>();
        LootItem wItem = null;

        while((wItem = m_LootBox.RollForItem()) != null) {
            wRolledItems.Add(wItem, 0);
        }

        DistributeOverCollectionEvenly(wRolledItems);

        return wRolledItems;
    }

    void DebugTotalSum(Dictionary<LootItem, int> lCollection) {
        List<LootItem> wItems = new List<LootItem>(lCollection.Keys);
        int wTotalSum = 0;
        for(int i = 0; i < wItems.Count; i++) {
            wTotalSum += lCollection[wItems[i]];
        }
        Debug.Log("Total sum of distribution: " + wTotalSum);
    }

    void DistributeOverCollectionEvenly(Dictionary<LootItem, int> lCollection) {
        // For example, a total of 10 over 3 items gives 3 each with a remainder of 1, and the
        // whole remainder goes to the first key, giving 4, 3, 3. An empty collection throws
        // DivideByZeroException.
        int wDivisionAmount = m_DistributionTotal / lCollection.Count;
        int wDivisionRemainder = m_DistributionTotal - wDivisionAmount * lCollection.Count;

        List<LootItem> wItems = new List<LootItem>(lCollection.Keys);
        for(int i = 0; i < wItems.Count; i++) {
            if(wDivisionRemainder > 0) {
                lCollection[wItems[i]] = wDivisionAmount + wDivisionRemainder;
                wDivisionRemainder = 0;
            } else {
                lCollection[wItems[i]] = wDivisionAmount;
            }
        }
    }

    void DistributeOverCollectionRandomly(Dictionary<LootItem, int> lCollection) {
        List<LootItem> wItems = new List<LootItem>(lCollection.Keys);
        int wTotalWeightOfAvailableItems = 0;

        //Add one item to all the collection.
        for(int i = 0; i < wItems.Count; i++) {
            // Every item is given at least 1, so when there are more items than the total, the sum
            // equals the item count rather than m_DistributionTotal.
            lCollection[wItems[i]]++;
            wTotalWeightOfAvailableItems += wItems[i].Weight;
        }

        //Randomly distribute the remainder amounts
        for(int i = wItems.Count; i < m_DistributionTotal; i++) {
            // Each remaining unit goes to an item picked by weight. For example, a total of 10
            // with 3 items hands out 3 units first, then makes 7 weighted draws.
            int wWeightRandom = UnityEngine.Random.Range(0, wTotalWeightOfAvailableItems);

            for(int j = 0; j < wItems.Count; j++) {
                if(wWeightRandom < wItems[j].Weight) {
                    lCollection[wItems[j]]++;
                    break;
                } else {
                    wWeightRandom -= wItems[j].Weight;
                }
            }
        }
    }
}
