/*
 * Keeps a local copy of each user data type in PlayerPrefs, wrapped with the server timestamp it
 * belongs to, so reads can ask the server only for changes. Keys are scoped by backend API key,
 * preview or live stage, data type and the authenticated user id, which keeps stages and accounts
 * apart. Payloads go through GameSparksUserData.Serialize and Deserialize, so they are stored in
 * TYPE_NAME form. CheckForStageChange records which stage was seen last and flags a switch between
 * stages.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

public static class GameSparksUserDataCache
{
    public const string PLAYERPREFS_PREFIX = "UserDataCache.";
    /// <summary>
    /// e.g. "UserDataCache." + ApiKey + ":P." on a preview build, or ":L." on a live one.
    /// </summary>
    public static string PlayerPrefsPrefix
    {
        get
        {
            return PLAYERPREFS_PREFIX + GameSparksSettings.ApiKey + (GameSparksSettings.PreviewBuild ? ":P" : ":L") + ".";
        }
    }

    #region Player Data Caching
    /// <summary>
    /// Compares this run's stage prefix with the one saved last time. On first run the stored value
    /// defaults to the current one, so no change is reported. This method only ever sets
    /// "HasStageChanged" to true, and it reports that flag to MoonBug.ApplicationData.
    /// </summary>
    public static bool CheckForStageChange()
    {
        string _stageHash = PlayerPrefsPrefix;
        string _oldStageHash = PlayerPrefs.GetString("GS.CurrentStage", _stageHash);
        PlayerPrefs.SetString("GS.CurrentStage", _stageHash);
        if (_stageHash != _oldStageHash)
        {
            PlayerPrefs.SetString("HasStageChanged", "true");
        }
        PlayerPrefs.Save();

        MoonBug.ApplicationData(MoonBug.ApplicationState.Closed, "HasStageChanged=" + PlayerPrefs.GetString("HasStageChanged", "false"));

        return _stageHash != _oldStageHash;
    }

    /// <summary>
    /// Deletes the cached entry of each data type for the current user only.
    /// </summary>
    public static void ClearUserDataCache()
    {
        PlayerPrefs.DeleteKey(ConstructUserKey(GameSparksUserData.UserDataType.Data));
        PlayerPrefs.DeleteKey(ConstructUserKey(GameSparksUserData.UserDataType.Inventory));
        PlayerPrefs.DeleteKey(ConstructUserKey(GameSparksUserData.UserDataType.FreePackData));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns null when nothing is cached. For PlayerData each non-null pack is refreshed after
    /// loading.
    /// </summary>
    public static GameSparksUserDataCache<T> GetUserDataFromCache<T>(GameSparksUserData.UserDataType lDataKey)
    {
        string lKey = ConstructUserKey(lDataKey);
        string lString = PlayerPrefs.GetString(lKey, string.Empty);

        if (string.IsNullOrEmpty(lString))
        {
            Debug.LogWarning("[GameSparksUserData]::GetUserDataFromCache - Nothing in the cache. Best get the latest version from the server");
            return null;
        }
        else
        {
            var cachedItems = GameSparksUserData.Deserialize<GameSparksUserDataCache<T>>(lString);
            if (cachedItems.UserData is PlayerData)
            {
                foreach (var _pack in (cachedItems.UserData as PlayerData).PackInventory)
                {
                    if (_pack != null)
                    {
                        _pack.Refresh();
                    }
                }
            }
            return cachedItems;            
        }
    }

    /// <summary>
    /// Wraps the data with its timestamp and stores it under the user key. PlayerPrefs.Save is not
    /// called here, so Unity flushes the entry later.
    /// </summary>
    public static void StoreUserDataIntoCache<T>(GameSparksUserData.UserDataType lDataKey, long lTimestamp, T lUserData)
    {
        GameSparksUserDataCache<T> lCacheData = new GameSparksUserDataCache<T>(lTimestamp, lUserData);
        string lString = GameSparksUserData.Serialize(lCacheData);

        if (string.IsNullOrEmpty(lString))
        {
            Debug.LogError("[GameSparksUserData]::StoreUserDataIntoCache - Serialized string for user data: " + lDataKey + " is null or empty. Cannot continue to store user data in cache.");
            return;
        }

        var _key = ConstructUserKey(lDataKey);
        PlayerPrefs.SetString(_key, lString);
    }

    /// <summary>
    /// Used after delta saves: parses the JSON document into the class matching the data type
    /// before caching it. Unknown types are ignored.
    /// </summary>
    public static void StoreUserDataIntoCache(GameSparksUserData.UserDataType lDataKey, long lTimestamp, string lUserData)
    {
        switch (lDataKey)
        {
            case GameSparksUserData.UserDataType.Data: StoreUserDataIntoCache<PlayerData>(lDataKey, lTimestamp, GameSparksUserData.Deserialize<PlayerData>(lUserData)); break;
            case GameSparksUserData.UserDataType.Inventory: StoreUserDataIntoCache<PlayerInventory>(lDataKey, lTimestamp, GameSparksUserData.Deserialize<PlayerInventory>(lUserData)); break;
            case GameSparksUserData.UserDataType.FreePackData: StoreUserDataIntoCache<FreePackData>(lDataKey, lTimestamp, GameSparksUserData.Deserialize<FreePackData>(lUserData)); break;
            default: break;
        }
    }

    static GameSparksManager m_GSManager = null;

    /// <summary>
    /// Finds the GameSparksManager once and keeps it, so one must exist in the scene with an
    /// authenticated user. Example key: prefix + "Inventory." + the user id.
    /// </summary>
    public static string ConstructUserKey(GameSparksUserData.UserDataType lDataKey)
    {
        if (m_GSManager == null)
        {
            m_GSManager = UnityEngine.Object.FindObjectOfType<GameSparksManager>();
        }
        string lUserId = m_GSManager.authenticationData.UserId;
        return PlayerPrefsPrefix + lDataKey.ToString() + "." + lUserId;
    }
    #endregion
}

/// <summary>
/// Serialized envelope holding the data and its server timestamp. The private fields carry
/// JsonProperty and the getters carry JsonIgnore, so each value is written exactly once.
/// </summary>
[JsonObject]
public class GameSparksUserDataCache<T>
{
    [JsonProperty]
    private long m_Timestamp;
    [JsonProperty]
    private T m_UserData;

    public GameSparksUserDataCache(long lTimestamp, T lUserData)
    {
        m_Timestamp = lTimestamp;
        m_UserData = lUserData;
    }

    [JsonIgnore]
    public long Timestamp
    {
        get
        {
            return m_Timestamp;
        }
    }

    [JsonIgnore]
    public T UserData
    {
        get
        {
            return m_UserData;
        }
    }

    public void UpdateTimestamp(long lTimestamp)
    {
        m_Timestamp = lTimestamp;
    }
}
