/*
 * Holds consumables grouped into one ConsumableList per consumable type, keyed by the type's int
 * value, and builds new items through the factory. Adding an item that is already held raises its
 * use count instead of storing a second copy, and every add sends ON_ADD_ITEM. A static handler on
 * the apply event removes a consumable from its type's list once its uses reach zero, acting on
 * the most recently constructed inventory.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[JsonObject]
[System.Serializable]
public sealed class ConsumableInventory : Inventory<Consumable, ConsumableData, ConsumableInventoryItemExtraData>, IEnumerable<KeyValuePair<int, ConsumableList>> 
{
    /// <summary>
    /// Set by each constructor call, so the static handler always works on the last inventory
    /// built.
    /// </summary>
    private static ConsumableInventory m_Instance;

    [SerializeField]
    [JsonProperty]
    private Dictionary<int, ConsumableList> m_Consumables = new Dictionary<int, ConsumableList>();
    private ConsumableFactory m_Factory = new ConsumableFactory();

    public ConsumableInventory() 
    {
        m_Instance = this;
    }

    static ConsumableInventory()
    {
        // A static constructor runs once per type, so this subscription is made a single time
        // however many inventories are built.
        InventoryEvents.Instance.OnApplyConsumable += Event_OnApplyConsumable;
    }

    private static void Event_OnApplyConsumable(Consumable lConsumable)
    {
        if (m_Instance != null)
        {
            if (lConsumable.UsesCount <= 0)
            {
                ConsumableList consumableList = m_Instance.RetrieveList(lConsumable.Data.Type);
                consumableList.Remove(lConsumable);
            }
        }
    }

    public override Consumable AddItem(ConsumableData lConsumableData, ConsumableInventoryItemExtraData lConsumableExtraData)
    {
        ConsumableList lConsumableList = null;
        Consumable consumable = null;
        // Items are matched by data ID within their type's list. With duplicateCount 3, a held
        // item at 2 uses goes to 5, while a newly built item gets only 2 added to its starting
        // count.
        if (m_Consumables.TryGetValue((int)lConsumableData.Type, out lConsumableList))
        {
            var lretrieved = lConsumableList.Retrieve(lConsumableData);
	        if (lretrieved != null)
	        {
		        consumable = lretrieved;
		        consumable.UsesCount += (lConsumableExtraData.duplicateCount);
	        }
	        else
	        {
		        consumable = m_Factory.Construct(lConsumableData);
		        consumable.UsesCount += (lConsumableExtraData.duplicateCount - 1);
                lConsumableList.Add(consumable);
	        }
        }
        else
        {
            lConsumableList = new ConsumableList();
            consumable = m_Factory.Construct(lConsumableData);
	        consumable.UsesCount += (lConsumableExtraData.duplicateCount - 1);
            lConsumableList.Add(consumable);
            m_Consumables[(int)lConsumableData.Type] = lConsumableList;
        }

        InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_ADD_ITEM, consumable);
        return consumable;
    }

    public override Consumable RetrieveItem(ConsumableData lData,
		                                    ConsumableInventoryItemExtraData lConsumableExtraData = null)
    {
        Consumable consumable = null;
        // Returns null with a warning when no item of this type was ever added; a list that exists
        // but lacks the ID also gives null, without a warning.
        ConsumableList consumableList = RetrieveList(lData.Type);
        if(consumableList != null)
        {
            consumable = consumableList.Retrieve(lData);
        }
        else
        {
            Debug.LogWarning("[ConsumableInventory::RetrieveConsumable] - Cannot find list for consumable: " + lData.Name + " - type: " + lData.Type + ". Please check that you've added it to the inventory");
        }
        return consumable;
    }

    public ConsumableList RetrieveList(ConsumableData.eType lType)
    {
        ConsumableList lConsumableList = null;
        m_Consumables.TryGetValue((int)lType, out lConsumableList);
        return lConsumableList;
    }

    /// <summary>
    /// Drops every list but leaves m_Instance as it is, so the apply handler still targets this
    /// inventory.
    /// </summary>
    public override void Reset()
    {
        m_Consumables.Clear();
    }

    public IEnumerator<KeyValuePair<int, ConsumableList>> GetEnumerator()
    {
        return m_Consumables.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
