/*
 * Base for items that a card consumes, whose static record is looked up by ID in the consumables
 * data store when the item is built. Name, type, duration and description all read through that
 * record, while the use count is kept as a JSON property. Apply runs the subclass effect only
 * while uses remain, then always decrements the count and raises an inventory event.
 */
using System;
using Newtonsoft.Json;

[JsonObject]
public abstract class Consumable
{
	[JsonProperty]
	private int m_UsesCount = 1;

	[JsonIgnore]
	private readonly int m_ConsumableDataID;

	[JsonIgnore]
	private readonly ConsumableData m_Data;

	public int ConsumableDataID
	{
		get
		{
			return m_ConsumableDataID;
		}
	}

	[JsonIgnore]
	public ConsumableData Data
	{
		get
		{
			return m_Data;
		}
	}

	[JsonIgnore]
	public ConsumableData.eType Type
	{
		get
		{
			return m_Data.Type;
		}
	}

	[JsonIgnore]
	public string Name
	{
		get
		{
			return m_Data.Name;
		}
	}

	[JsonIgnore]
	public int Duration
	{
		get
		{
			return m_Data.Duration;
		}
	}

	[JsonIgnore]
	public string Description
	{
		get
		{
			return m_Data.Description;
		}
	}

	[JsonIgnore]
	public int UsesCount
	{
		get
		{
			return m_UsesCount;
		}
		set
		{
			m_UsesCount = value;
		}
	}

	[JsonConstructor]
	protected Consumable(int consumableDataID)
	{
		m_ConsumableDataID = consumableDataID;
		ItemDataStore<ConsumableData> itemDataStore = BigDataController.RetrieveDataStore<ConsumableData>(ItemDatabaseDefines.CONSUMABLES_DATA_STORE_NAME);
		// If the ID is not in the store, the error is logged and construction still completes with
		// m_Data left null.
		if (itemDataStore.Exists(m_ConsumableDataID))
		{
			m_Data = itemDataStore.Retrieve(m_ConsumableDataID);
		}
		else
		{
			UnityEngine.Debug.LogError(string.Format("ConsumableDataStore does not contain consumable with ID {0}", m_ConsumableDataID));
		}
	}

	protected abstract void OnApply(Card lCard);

	public void Apply(Card lCard)
	{
		// The effect is skipped once the count reaches zero, but the decrement and event still
		// happen. For example, count 1 runs the effect and leaves 0, and a second call leaves -1
		// with no effect.
		if (m_UsesCount > 0)
		{
			OnApply(lCard);
		}
		m_UsesCount--;
		InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_APPLY_CONSUMABLE, this);
	}
}
