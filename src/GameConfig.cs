/*
 * Holds per-platform version minimums, maintenance flags, advert data, store overrides and reward
 * amounts, and derives an effective maintenance flag and minimum version from them. StoreOverride
 * pairs a start day with a list of day strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameConfig
{
    public bool ActiveConfig;
    public string MinimumClientVersion;
    public string iOS_MinimumClientVersion;
    public string Android_MinimumClientVersion;
    public string PC_MinimumClientVersion;
    public string UpdateLink_iOS;
    public string UpdateLink_Android;
    public bool MaintenanceMode;
    public bool iOS_MaintenanceMode;
    public bool Android_MaintenanceMode;
    public bool PC_MaintenanceMode;
    public bool GameSparksAnalytics;
	public Dictionary<string, Dictionary<string, System.Object>> AdvertData;

	public StoreOverride StoreFlags;

	public int SessionCount;

	public Dictionary<string, int> FacebookReward;
	
	/// <summary>
	/// True when the general flag or the Android flag is set; the iOS and PC flags are not read
	/// here.
	/// </summary>
	public bool GetMaintenanceMode {
        get {
            return MaintenanceMode || Android_MaintenanceMode;
        }
    }
    
    public string GetMinimumClientVersion {
        get {
            VersionNumber lMinVersionNumber = new VersionNumber(this.MinimumClientVersion);
            VersionNumber AndroidMinVersionNumber = new VersionNumber(this.Android_MinimumClientVersion);

            // Returns the higher of the two versions, with Android winning ties: general 1.2.0
            // with Android 1.3.0 yields 1.3.0.
            if (AndroidMinVersionNumber < lMinVersionNumber) { // Use the fall back
                return (string)lMinVersionNumber;
            }
            else {
                return (string)AndroidMinVersionNumber;
            }
        }
    }


    
    
}

public class StoreOverride {
	public long StartDay;
	public string[] Days;
}
