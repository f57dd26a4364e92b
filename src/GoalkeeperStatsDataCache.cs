/*
 * Names the static-data sector for goalkeeper position stats; runtime controllers build their
 * collection name from SectorName.
 */
using UnityEngine;
using FuzzNet;
using Newtonsoft.Json;

public class GoalkeeperStatsDataCache : JsonStaticDataCache
{
    public static readonly string STATIC_CACHE_SECTOR_NAME = "GoalkeeperPositionStats";

    public override string SectorName
    {
        get
        {
            return STATIC_CACHE_SECTOR_NAME;
        }
    }
} 
