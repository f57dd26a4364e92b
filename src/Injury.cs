/*
 * Timed injury on a card. The tier constructor picks a random injury record of that tier from the
 * injuries data store and stamps start and finish times from the game controller's UTC clock. The
 * JSON constructor restores only the record from the saved ID and leaves the time fields to the
 * serializer. OnUpdate is polled with the owning card, and once the finish time is reached it
 * refills the card's stamina, clears the card's injury and raises the static healed event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

[JsonObject]
public class Injury
{
	[JsonProperty]
	private readonly int m_InjuryDataID;

	[JsonIgnore]
	private readonly InjuryData m_InjuryData;

	[JsonProperty]
	private TimeSpan m_TimeLeft;

	[JsonProperty]
	private DateTime m_StartTime;

	[JsonProperty]
	private DateTime m_FinishTime;

	public static event Action OnInjuryHealed;

	public int InjuryDataID
	{
		get
		{
			return m_InjuryDataID;
		}
	}

	[JsonIgnore]
	public LocalisationEnum Type
	{
		get
		{
			return m_InjuryData.Type;
		}
	}

	[JsonIgnore]
	public int DurationSecs
	{
		get
		{
			return m_InjuryData.DurationSecs;
		}
	}

	[JsonIgnore]
	public LocalisationEnum Description
	{
		get
		{
			return m_InjuryData.Description;
		}
	}

	[JsonIgnore]
	public TimeSpan TimeLeft
	{
		get
		{
			// Computed live from the clock, unlike m_TimeLeft, which changes only in OnUpdate. It
			// goes negative once the finish time has passed.
			return m_FinishTime - SingletonMonoBehaviour<GameController>.Instance.UtcNow;
		}
	}

	public Injury(Card.eTier lTier)
	{
		ItemDataStore<InjuryData> itemDataStore = BigDataController.RetrieveDataStore<InjuryData>(ItemDatabaseDefines.INJURIES_DATA_STORE_NAME);
		// Null records are dropped before the tier comparison, so the tier test never reads
		// through a null value.
		InjuryData[] matchingInjuries = itemDataStore.Where((KeyValuePair<int, InjuryData> i) => i.Value != null).Where((KeyValuePair<int, InjuryData> i) => i.Value.Tier == lTier).Select((KeyValuePair<int, InjuryData> i) => i.Value)
			.ToArray();
		// With no record for this tier, the constructor returns early and leaves the ID, the data
		// and both times at their defaults.
		if (matchingInjuries == null || matchingInjuries.Length == 0)
		{
			Debug.LogError("[Injury] Cannot find any injurys that match the required card tier.");
			return;
		}
		// Random.Range with int bounds excludes the upper bound, so with 3 matches the index is 0,
		// 1 or 2.
		m_InjuryDataID = matchingInjuries[UnityEngine.Random.Range(0, matchingInjuries.Length)].ID;
		if (itemDataStore.Exists(m_InjuryDataID))
		{
			m_InjuryData = itemDataStore.Retrieve(m_InjuryDataID);
		}
		else
		{
			Debug.LogError("Injury DataStore does not contain an injury with ID: " + m_InjuryDataID);
		}
		m_StartTime = SingletonMonoBehaviour<GameController>.Instance.UtcNow;
		// DurationSecs reads m_InjuryData, so this line must follow the lookup above.
		m_FinishTime = m_StartTime.AddSeconds(DurationSecs);
	}

	[JsonConstructor]
	public Injury([JsonProperty("m_InjuryDataID")] int injuryDataID)
	{
		m_InjuryDataID = injuryDataID;
		ItemDataStore<InjuryData> itemDataStore = BigDataController.RetrieveDataStore<InjuryData>(ItemDatabaseDefines.INJURIES_DATA_STORE_NAME);
		if (itemDataStore.Exists(m_InjuryDataID))
		{
			m_InjuryData = itemDataStore.Retrieve(m_InjuryDataID);
		}
		else
		{
			Debug.LogError("Injury DataStore does not contain a consumable with ID: " + m_InjuryDataID);
		}
	}

	public void OnUpdate(Card lCard)
	{
		DateTime utcNow = SingletonMonoBehaviour<GameController>.Instance.UtcNow;
		m_TimeLeft = m_FinishTime - utcNow;
		// A remaining time of exactly zero also counts as healed.
		if (m_TimeLeft <= TimeSpan.Zero)
		{
			lCard.CurrentStamina = lCard.MaxStamina;
			lCard.ApplyInjury(null);
			Injury.OnInjuryHealed();
		}
	}
}
