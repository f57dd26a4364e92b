/*
 * Names the static-data sector for the player levelling curve; runtime controllers build their
 * collection name from SectorName.
 */
using UnityEngine;
using FuzzNet;
using Newtonsoft.Json;

public class PlayerLevellingCurveCache : JsonStaticDataCache
{
    public static readonly string STATIC_CACHE_SECTOR_NAME = "PlayerLevellingCurve";

    public override string SectorName
    {
        get
        {
            return STATIC_CACHE_SECTOR_NAME;
        }
    }
}
