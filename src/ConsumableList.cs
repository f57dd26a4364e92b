/*
 * Wraps a list of consumables that both Unity and Json.NET serialize, refuses duplicates on add
 * and finds items by the data ID they were built from.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[JsonObject]
[System.Serializable]
public sealed class ConsumableList : IEnumerable<Consumable>
{
    [SerializeField]
    [JsonProperty]
    private List<Consumable> m_ConsumableList = new List<Consumable>();

    public ConsumableList() { }

    [JsonIgnore]
    public int Count { get { return m_ConsumableList.Count; } }

    public void Add(Consumable lConsumeable)
    {
        // Duplicates are judged by List.Contains, which uses the item's Equals.
        if(!(m_ConsumableList.Contains(lConsumeable)))
        {
            m_ConsumableList.Add(lConsumeable);
        }
    }

    public void Remove(Consumable lConsumable)
    {
        m_ConsumableList.Remove(lConsumable);
    }

    public Consumable Retrieve(ConsumableData lData, bool lRemove = false)
    {
        // Only the first item whose ConsumableDataID equals the data's ID is returned or removed,
        // and the result is null when none match.
        Consumable lConsumable = m_ConsumableList.Find(consumeable => consumeable.ConsumableDataID == lData.ID);
        if (lConsumable != null && lRemove)
            m_ConsumableList.Remove(lConsumable);
  
        return lConsumable;
    }

    /// <summary>
    /// Returns a new list, so changing it leaves this collection untouched.
    /// </summary>
    public List<Consumable> FindAll(System.Predicate<Consumable> lPredicate)
    {
        return m_ConsumableList.FindAll(lPredicate);
    }

    public IEnumerator<Consumable> GetEnumerator()
    {
        return m_ConsumableList.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
