/*
 * Supplies the sector name for experience-gained card upgrade curve static data as a
 * JsonStaticDataCache subclass.
 */
using UnityEngine;
using FuzzNet;
using Newtonsoft.Json;

public class ExperienceGainedCardUpgradeCurveCache : JsonStaticDataCache
{
    public static readonly string STATIC_CACHE_SECTOR_NAME = "ExperienceGainedCardUpgradeCurve";

    public override string SectorName
    {
        get
        {
            return STATIC_CACHE_SECTOR_NAME;
        }
    }
}
