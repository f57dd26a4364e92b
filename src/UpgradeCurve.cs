using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/***
 * 
 * Holds information about the upgrade process
 * Examples:
 * 
 * "How much gold does it cost to upgrade from level 5 -> 6"
 * 
 * ***/

[Newtonsoft.Json.JsonObject]
public class UpgradeCurve : IEnumerable<int>
{
    // [JsonProperty] To serialize/deserialize as a member
    [Newtonsoft.Json.JsonProperty]
    protected List<int> m_AmountGivenPerLevel = new List<int>();

    /// <summary>
    /// This equals the number of entries, so level 1 reads index 0.
    /// </summary>
    public int MaxLevel => m_AmountGivenPerLevel.Count;

    public int GetAmountForUpgrade(int lLevel)
    {
    	// An empty list gives -1 here, so the indexing below throws ArgumentOutOfRangeException.
    	int _max = m_AmountGivenPerLevel.Count - 1;
        // Levels are 1-based and out-of-range values are clamped. With 5 entries, level 0 maps to
        // index 0, level 3 to index 2 and level 9 to index 4.
        int _level = Mathf.Clamp(lLevel - 1, 0, _max);

        return m_AmountGivenPerLevel[_level];
    }

    public IEnumerator<int> GetEnumerator()
    {
        return m_AmountGivenPerLevel.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
