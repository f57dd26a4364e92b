/*
 * Names the static-data sector for striker position stats; runtime controllers build their
 * collection name from SectorName.
 */
using UnityEngine;
using FuzzNet;
using Newtonsoft.Json;

public class StrikerStatsDataCache : JsonStaticDataCache
{
    public static readonly string STATIC_CACHE_SECTOR_NAME = "StrikerPositionStats";

    public override string SectorName
    {
        get
        {
            return STATIC_CACHE_SECTOR_NAME;
        }
    }
} 
