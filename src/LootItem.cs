using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Holds item data for a specific weight.
/// For use with probability and loot boxes.
/// </summary>
[System.Serializable]
[JsonObject]
public class LootItem {
    [JsonProperty] private readonly ItemData m_Data;
    [JsonProperty] private readonly int m_Weight;

    /// <summary>
    /// The weight is relative: the chance is the weight divided by the box's total weight. A weight
    /// of 0 is never picked by a weighted roll.
    /// </summary>
    [JsonConstructor]
    public LootItem(ItemData itemData, int weight) {
        m_Data = itemData;
        m_Weight = weight;
    }

    //Properties
    [JsonIgnore] public ItemData ItemData {
        get { return m_Data; }
    }

    [JsonIgnore] public int Weight {
        get { return m_Weight; }
    }
}
