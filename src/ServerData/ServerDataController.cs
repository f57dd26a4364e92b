/*
 * Loads, caches and saves the player's server-side data. A JSON copy of each data set is kept in
 * user settings, under a key built from the data type and the GameSparks user id. LoadAllData sets
 * how many loads to wait for and starts loading PlayerDataV2, seeded from the local copy when one
 * exists. Each finished load refreshes that copy, counts itself and fires the finish callback once
 * the count is reached. Save and ClearAllData keep the local copies in step with the server.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ServerData
{
    /// <summary>
    /// Controller for accessing, setting and saving server data.
    /// </summary>
    [CreateAssetMenu(fileName = "ServerDataController", menuName = "ServerData/Controller")]
    public class ServerDataController : ZenveVio.Singleton<ServerDataController>
    {
        /// <summary>
        /// Example: data type "Player" and user id "abc" give the key ServerPlayerData-Player-abc.
        /// </summary>
        private const string PLAYER_PREFS_STRING_FORMAT = "ServerPlayerData-{0}-{1}";

        /// <summary>
        /// Loads finished so far and loads expected. CheckAllDataLoaded compares the two.
        /// </summary>
        private int m_LoadedCount;
        private int m_AwaitingLoadingCount;

        private ServerData<PlayerDataV2> m_PlayerData;

        private Action m_FinishedLoadingEvent;

        private GameSparksManager m_GSManager;

        public ServerData<PlayerDataV2> PlayerData
        {
            get { return m_PlayerData; }
            private set { m_PlayerData = value; }
        }

        public string GetUserSettingKey(string lDataType)
        {
            // The GameSparksManager is found once and then cached. The key always uses whichever
            // user is authenticated when the call is made.
            if (m_GSManager == null)
                m_GSManager = UnityEngine.Object.FindObjectOfType<GameSparksManager>();
            string playerID = m_GSManager.authenticationData.UserId;
            return string.Format(PLAYER_PREFS_STRING_FORMAT, lDataType, playerID);
        }

        public void LoadAllData(Action lFinished)
        {
            m_FinishedLoadingEvent = lFinished;
            // Only one data type is loaded, so one finished load is enough.
            m_AwaitingLoadingCount = 1;

            Load<PlayerDataV2>();
        }

        public void ClearAllData(Action<bool> lCleared)
        {
            new LogEventRequest_ResetPlayerServerData().Send((LogEventResponse lResponse) =>
            {
                if (lResponse.HasErrors)
                {
                    Debug.LogError("[ServerData] ClearAllData: There was a problem clearing data from Gamesparks: " + lResponse.Errors.JSON);
                    lCleared(false);
                }
                else
                {

                    // The server reports which data types it cleared, and only those local copies
                    // are deleted.
                    List<string> clearedDataTypes = lResponse.ScriptData.GetStringList("ClearedDataTypes");
                    clearedDataTypes.ForEach(lDataType => 
                    {
                        User.Instance.DeleteKey(GetUserSettingKey(lDataType));
                    });

                    lCleared(true);
                }
            });
        }


        private void Load<T>() where T : Structure, new()
        {
            // Starts from a default instance, so a missing or empty local copy still leaves data
            // to load. A stored copy replaces it.
            ServerData<T> loadedData = new ServerData<T>();

            string playerPrefData;

            // Attempting to get data from PlayerPrefs
            if (User.Instance.GetSetting(GetUserSettingKey(loadedData.Data.ServerDataType), out playerPrefData) && !string.IsNullOrEmpty(playerPrefData))
            {
                loadedData = DeSerialiseObject<ServerData<T>>(playerPrefData);
            }
            
            // Loaded is passed as the callback, with its type argument matching T.
            loadedData.Load(Loaded);
        }


        private void Loaded<T>(ServerData<T> lLoadedData) where T : Structure, new()
        {
            if (lLoadedData != null)
            {
                // Only PlayerDataV2 is kept in a property, but every loaded type still has its
                // local copy refreshed.
                if (typeof(T) == typeof(PlayerDataV2))
                    PlayerData = lLoadedData as ServerData<PlayerDataV2>;

                User.Instance.SetSetting(GetUserSettingKey(lLoadedData.Data.ServerDataType), SerialiseObject(lLoadedData));
            }
            else
            {
                Debug.LogWarning("[ServerDataController] Loaded: Error loading data from Gamesparks.");
            }
            
            // Counted on failure too, so a failed load still lets the finish callback fire.
            m_LoadedCount++;
            CheckAllDataLoaded();
        }
        
        private void CheckAllDataLoaded()
        {
            // Because of <=, the callback fires on every finished load from the expected count
            // onward, not just once.
            if (m_AwaitingLoadingCount <= m_LoadedCount)
                m_FinishedLoadingEvent.Invoke();
        }

        void Update()
        {
        }

        public void Save<T>(ServerData<T> lData) where T : Structure, new()
        {
            // The local copy is rewritten only inside the save callback, using the data that
            // callback receives.
            lData.Save(lSavedData =>
            {
                User.Instance.SetSetting(GetUserSettingKey(lSavedData.Data.ServerDataType), SerialiseObject(lSavedData));
            });
        }

        public static string SerialiseObject(object lObject)
        {
            // Enums are written as strings and dates as UTC. DeSerialiseObject uses the same
            // settings so stored copies read back the same way.
            return JsonConvert.SerializeObject(lObject, Formatting.None,
            new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.None,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,

                //This ensures that dictionaries on .JSON format converts string enums into the proper format.
                Converters = new List<JsonConverter>() { new StringEnumConverter(), new LongTypeConverter() }
            });
        }

        public static T DeSerialiseObject<T>(string lSerialisedObject)
        {
            // Replace makes deserialised collections and objects replace the ones created by
            // constructors instead of being merged into them.
            return JsonConvert.DeserializeObject<T>(lSerialisedObject, new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.None,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                ObjectCreationHandling = ObjectCreationHandling.Replace,

                //This ensures that dictionaries on .JSON format converts string enums into the proper format.
                Converters = new List<JsonConverter>() { new StringEnumConverter(), new LongTypeConverter() }
            });
        }
    }
}
