/*
 * Declares five JSON static data caches, one per card rarity tier, which differ only in the sector
 * name their SectorName override returns, plus one more cache for the duplicate card upgrade
 * curve. CardTierUpgradeCurvesDataStorageSet registers a server data controller for each tier
 * cache, all typed to CardTierUpgradeCurveSet. GetData then fetches a controller by its position
 * in that list, so the order of registration in the constructor sets the index a caller must pass
 * for each tier.
 */
using UnityEngine;

namespace CardTierCurvesDataCacheDefines
{
  public class CommonUpgradeCurveSetDataCache : JsonStaticDataCache
  {
    /// <summary>
    /// Static, so the sector can be named without an instance; SectorName returns this same value.
    /// </summary>
    public static readonly string STATIC_CACHE_SECTOR_NAME = "CommonUpgradeCurveCache";
    public override string SectorName { get { return STATIC_CACHE_SECTOR_NAME; } }
  }

  public class UncommonUpgradeCurveSetDataCache : JsonStaticDataCache
  {
    public static readonly string STATIC_CACHE_SECTOR_NAME = "UncommonUpgradeCurveCache";
    public override string SectorName { get { return STATIC_CACHE_SECTOR_NAME; } }
  }

  public class RareUpgradeCurveSetDataCache : JsonStaticDataCache
  {
    public static readonly string STATIC_CACHE_SECTOR_NAME = "RareUpgradeCurveCache";
    public override string SectorName { get { return STATIC_CACHE_SECTOR_NAME; } }
  }

  public class EpicUpgradeCurveSetDataCache : JsonStaticDataCache
  {
    public static readonly string STATIC_CACHE_SECTOR_NAME = "EpicUpgradeCurveCache";
    public override string SectorName { get { return STATIC_CACHE_SECTOR_NAME; } }
  }

  public class LegendaryUpgradeCurveDataCache : JsonStaticDataCache
  {
    public static readonly string STATIC_CACHE_SECTOR_NAME = "LegendaryUpgradeCurveCache";
    public override string SectorName { get { return STATIC_CACHE_SECTOR_NAME; } }
  }
}

public class CardTierUpgradeCurvesDataStorageSet : BigDataStorageSet
{
  public CardTierUpgradeCurvesDataStorageSet() : base()
  {
    // Order matters: Common is index 0, Uncommon 1, Rare 2, Epic 3 and Legendary 4, and GetData
    // relies on these positions.
    m_DataStorageLoadableList.Add(new ServerDataControllerRuntime<CardTierCurvesDataCacheDefines.CommonUpgradeCurveSetDataCache, CardTierUpgradeCurveSet>());
    m_DataStorageLoadableList.Add(new ServerDataControllerRuntime<CardTierCurvesDataCacheDefines.UncommonUpgradeCurveSetDataCache, CardTierUpgradeCurveSet>());
    m_DataStorageLoadableList.Add(new ServerDataControllerRuntime<CardTierCurvesDataCacheDefines.RareUpgradeCurveSetDataCache, CardTierUpgradeCurveSet>());
    m_DataStorageLoadableList.Add(new ServerDataControllerRuntime<CardTierCurvesDataCacheDefines.EpicUpgradeCurveSetDataCache, CardTierUpgradeCurveSet>());
    m_DataStorageLoadableList.Add(new ServerDataControllerRuntime<CardTierCurvesDataCacheDefines.LegendaryUpgradeCurveDataCache, CardTierUpgradeCurveSet>());
  }

  public override T GetData<T>(int lDataLoadableIndex)
  {
    // The as-cast yields null when the entry is not a ServerDataControllerBase<T>, so T must match
    // the data type the entry was registered with, and the index must be one of the positions
    // added in the constructor.
    var dataLoadable = m_DataStorageLoadableList[lDataLoadableIndex] as ServerDataControllerBase<T>;
    return dataLoadable.GetData();
  }
}

/// <summary>
/// Follows the same pattern as the tier caches under its own sector name, but it is not part of the
/// tier storage set above.
/// </summary>
public class DuplicateCardUpgradeCurveCache : JsonStaticDataCache
{
  public static readonly string STATIC_CACHE_SECTOR_NAME = "DuplicateCardUpgradeCurve";
  public override string SectorName { get { return STATIC_CACHE_SECTOR_NAME; } }
}
