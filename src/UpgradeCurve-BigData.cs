/*
 * Wraps a single player-levelling curve loader in a storage set and exposes its payload by index.
 * The loader is added first, so index 0 matches eType.PLAYER_LEVELLING.
 */
using Newtonsoft.Json;
using UnityEngine;

using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine.Assertions;

public class UpgradeCurveBigDataStorageSet : BigDataStorageSet
{
    /// <summary>
    /// GetData indices, in the order the loadables are added.
    /// </summary>
    public enum eType
    {
        PLAYER_LEVELLING
    }

    public UpgradeCurveBigDataStorageSet()
    {
        // GetData for this index must be called with T as PlayerLevellingCurve, or its cast fails.
        m_DataStorageLoadableList.Add(new ServerDataControllerRuntime<PlayerLevellingCurveCache, PlayerLevellingCurve>());
    }

    public override T GetData<T>(int lDataLoadableIndex)
    {
        // The index must be within the loadables added in the constructor, so 0 is the only valid
        // value here.
        IBigDataLoadable<T> _dataLoadable = (IBigDataLoadable<T>)m_DataStorageLoadableList[lDataLoadableIndex];
        return _dataLoadable.GetData();
    }
}


public class UpgradeCurveDataController<U, S> : ServerDataControllerRuntime<S, UpgradeCurve> where U : UpgradeCurve where S: JsonStaticDataCache, new()
{
}
