using System;
using GameSparks.Api.Requests;
using Newtonsoft.Json;
using UnityEngine;

namespace ServerData
{
    /// <summary>
    /// Base of the player data kept on the server; each kind is stored under its own data type.
    /// </summary>
    public abstract class Structure
    {
        [JsonIgnore]
        public abstract string ServerDataType { get; }
    }

    /// <summary>
    /// One kind of server player data, loaded from and saved to the server whole. Data starts as a
    /// fresh default instance.
    /// </summary>
    public class ServerData<T> where T : Structure, new()
    {
        [JsonProperty("Data")]
        public T Data { get; private set; }

        public ServerData()
        {
            Data = new T();
        }

        /// <summary>
        /// Replaces Data with the server's copy when it has one, else keeps it; calls back with this,
        /// or with null when the request failed.
        /// </summary>
        public void Load(Action<ServerData<T>> lLoaded)
        {
            new LogEventRequest().SetEventKey("GetPlayerServerData").SetEventAttribute("DataType", Data.ServerDataType).Send(lResponse =>
            {
                if (lResponse.HasErrors)
                {
                    Debug.LogError("[ServerData] Load " + Data.ServerDataType + ": " + lResponse.Errors.JSON);
                    lLoaded(null);
                    return;
                }

                string lJson = lResponse.ScriptData == null ? null : lResponse.ScriptData.GetString("Data");
                if (!string.IsNullOrEmpty(lJson))
                {
                    Data = JsonConvert.DeserializeObject<T>(lJson);
                }
                lLoaded(this);
            });
        }

        /// <summary>
        /// Sends Data to the server; calls back with this once it is saved.
        /// </summary>
        public void Save(Action<ServerData<T>> lSaved)
        {
            new LogEventRequest().SetEventKey("SetPlayerServerData").SetEventAttribute("DataType", Data.ServerDataType)
                .SetEventAttribute("Data", JsonConvert.SerializeObject(Data)).Send(lResponse =>
            {
                if (lResponse.HasErrors)
                {
                    Debug.LogError("[ServerData] Save " + Data.ServerDataType + ": " + lResponse.Errors.JSON);
                }
                else
                {
                    lSaved(this);
                }
            });
        }
    }
}
