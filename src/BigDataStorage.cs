/*
 * Holds three locally loaded data sets: upgrade curves, per-position stats and card-tier upgrade
 * curves. The sets are created in Awake and loaded by Init, which BigDataController.Init calls.
 * Each value is then looked up by casting an enum to the set's index. BigDataStorageSet keeps a
 * list of loadables, filled by its subclasses, and starts all of them in TryLoad.
 */
using System.Collections.Generic;
using UnityEngine;

public class BigDataStorage : MonoBehaviour
{
    private UpgradeCurveBigDataStorageSet m_UpgradeCurveDataStorageSet;
    private PositionStatsBigDataStorageSet m_PositionStatsDataStorageSet;
    private CardTierUpgradeCurvesDataStorageSet m_CardTierUpgradeCurvesDataStorageSet;

    public PlayerLevellingCurve PlayerLevellingCurve {  get { return m_UpgradeCurveDataStorageSet.GetData<PlayerLevellingCurve>((int)UpgradeCurveBigDataStorageSet.eType.PLAYER_LEVELLING);  } }

    public PositionStats GoalkeeperPositionStats { get { return m_PositionStatsDataStorageSet.GetData<PositionStats>((int)PositionStatsBigDataStorageSet.eType.GOALKEEPER); } }
    public PositionStats DefenderPositionStats { get { return m_PositionStatsDataStorageSet.GetData<PositionStats>((int)PositionStatsBigDataStorageSet.eType.DEFENDER); } }
    public PositionStats MidfielderPositionStats { get { return m_PositionStatsDataStorageSet.GetData<PositionStats>((int)PositionStatsBigDataStorageSet.eType.MIDFIELDER); } }
    public PositionStats StrikerPositionStats { get { return m_PositionStatsDataStorageSet.GetData<PositionStats>((int)PositionStatsBigDataStorageSet.eType.STRIKER); } }

    /// <summary>
    /// True only when all three sets report that every one of their loadables has loaded.
    /// </summary>
    public bool IsInitialised { get { return m_UpgradeCurveDataStorageSet.HasLoaded && m_PositionStatsDataStorageSet.HasLoaded && m_CardTierUpgradeCurvesDataStorageSet.HasLoaded; } }

    private void Awake()
    {
        m_UpgradeCurveDataStorageSet = new UpgradeCurveBigDataStorageSet();
        m_PositionStatsDataStorageSet = new PositionStatsBigDataStorageSet();
        m_CardTierUpgradeCurvesDataStorageSet = new CardTierUpgradeCurvesDataStorageSet();
    }

    public void Init()
    {
        m_UpgradeCurveDataStorageSet.TryLoad();
        m_PositionStatsDataStorageSet.TryLoad();
        m_CardTierUpgradeCurvesDataStorageSet.TryLoad();
    }

    public CardTierUpgradeCurveSet GetCardTierUpgradeCurveSet(Card.eTier lCardTier)
    {
        // The card tier's enum value is used directly as the index into the curve set.
        return m_CardTierUpgradeCurvesDataStorageSet.GetData<CardTierUpgradeCurveSet>((int)lCardTier);
    }
}

public abstract class BigDataStorageSet
{
    /// <summary>
    /// True only if every loadable has loaded; an empty list counts as loaded.
    /// </summary>
    public bool HasLoaded { get { foreach (IBigDataLoadable loadable in m_DataStorageLoadableList) { if (!loadable.HasLoaded) { return false; } } return true; } }
    public abstract T GetData<T>(int lDataLoadableIndex);

    protected List<IBigDataLoadable> m_DataStorageLoadableList = new List<IBigDataLoadable>();

    public void TryLoad()
    {
        foreach (IBigDataLoadable storageController in m_DataStorageLoadableList)
        {
            // Starts each loadable in list order; HasLoaded is how callers learn when they have
            // finished.
            storageController.Load();
        }
    }
}
