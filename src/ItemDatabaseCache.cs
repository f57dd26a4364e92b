/*
 * Maps the item database to the "ItemDatabase" static-data sector.
 */
using UnityEngine;
using FuzzNet;

public class ItemDatabaseCache : JsonStaticDataCache
{
	public override string SectorName
    {
        get
        {
            return "ItemDatabase"; 
        }
    }
}
