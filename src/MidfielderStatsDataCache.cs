/*
 * Names the static-data sector for midfielder position stats; runtime controllers build their
 * collection name from SectorName.
 */
using UnityEngine;
using FuzzNet;
using Newtonsoft.Json;

public class MidfielderStatsDataCache : JsonStaticDataCache
{
    public static readonly string STATIC_CACHE_SECTOR_NAME = "MidfielderPositionStats";

    public override string SectorName
    {
        get
        {
            return STATIC_CACHE_SECTOR_NAME;
        }
    }
} 
