/*
 * Groups the four position-stat static-data loaders into one storage set and exposes their
 * payloads by index. The constructor adds one controller per position cache in the same order as
 * eType, so an eType value cast to int selects the matching loader. Each controller deserialises
 * its JSON with a converter that builds PositionStats as Unity ScriptableObjects.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using UnityEngine;

using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine.Assertions;

public class PositionStatsBigDataStorageSet : BigDataStorageSet
{
	/// <summary>
	/// GetData indices, in the order the loadables are added.
	/// </summary>
	public enum eType
	{
		GOALKEEPER,
		DEFENDER,
		MIDFIELDER,
		STRIKER
	}

	public PositionStatsBigDataStorageSet()
    {
        m_DataStorageLoadableList.Add(new PositionStatsControllerRuntime<GoalkeeperStatsDataCache>());
		m_DataStorageLoadableList.Add(new PositionStatsControllerRuntime<DefenderStatsDataCache>());
		m_DataStorageLoadableList.Add(new PositionStatsControllerRuntime<MidfielderStatsDataCache>());
		m_DataStorageLoadableList.Add(new PositionStatsControllerRuntime<StrikerStatsDataCache>());
	}

	public override T GetData<T>(int lDataLoadableIndex)
    {
        // T must be the payload type the loadable at this index produces, or the cast fails.
        IBigDataLoadable<T> _dataLoadable = (IBigDataLoadable<T>)m_DataStorageLoadableList[lDataLoadableIndex];
        return _dataLoadable.GetData();
    }
}

public class PositionStatsControllerRuntime<S> : ServerDataControllerRuntime<S, PositionStats> where S: JsonStaticDataCache, new()
{
	/// <summary>
	/// Each controller keeps its own converter list and passes it to every deserialisation.
	/// </summary>
	private List<JsonConverter> m_ConverterList = new List<JsonConverter> () {new PositionStatsJsonConverter()};

	protected override DataRepresentation DeserialiseJson(string lJson)
    {
        return BigDataUtils.DeSerialiseUnityObject<DataRepresentation>(lJson, m_ConverterList);
    }
}
