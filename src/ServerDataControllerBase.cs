/*
 * Serves as the base for static-data loaders that hold one deserialised envelope. The envelope,
 * DataRepresentation, carries an app version, a timestamp and a payload of type T. Subclasses fill
 * Data through DeserialiseJson and set HasLoaded, and GetData hands out the payload.
 */
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Newtonsoft.Json;

public abstract class ServerDataControllerBase<T> : IBigDataLoadable<T>
{
    private DataRepresentation m_Data;

    protected ServerDataControllerBase()
    {
        // HasLoaded stays false until a subclass sets it.
        HasLoaded = false;
    }

    public bool HasLoaded
    {
        get;
        protected set;
    }

    public string Collection
    {
        get;
        set;
    }

    // Temporary wrapper
    protected DataRepresentation Data
    {
        get
        {
            return m_Data;  
        }
        set
        {
            m_Data = value;
        }
    }

    public T GetData()
    {
        // Throws NullReferenceException if no envelope has been assigned to Data yet.
        return m_Data.StaticDataCacheInstance;
    }

    public abstract void Load();
    public abstract bool Save();

    /// <summary>
    /// Subclasses override this to add converters, as PositionStatsControllerRuntime does for
    /// PositionStats.
    /// </summary>
    protected virtual DataRepresentation DeserialiseJson(string lJson)
    {
        return BigDataUtils.DeSerialiseObject<DataRepresentation>(lJson);
    }

    [Newtonsoft.Json.JsonObject]
    public class DataRepresentation
    {
        [Newtonsoft.Json.JsonProperty("AppVersion")]
        private int m_AppVersion;

        [Newtonsoft.Json.JsonProperty("Timestamp")]
        [Newtonsoft.Json.JsonConverter(typeof(LongTypeConverter))]
        private long m_Timestamp;

        [Newtonsoft.Json.JsonProperty("Data")]
        private T m_Data;

        /// <summary>
        /// Json.NET matches these parameter names to the JSON property names case-insensitively, so
        /// "AppVersion" fills appVersion.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public DataRepresentation(int appVersion, long timestamp, T data)
        {
            m_AppVersion = appVersion;
            m_Timestamp = timestamp;
            m_Data = data;
        }

        /// <summary>
        /// Leaves every field at its default value: zero, zero and default(T).
        /// </summary>
        public DataRepresentation()
        {

        }

        /***
         * 
         * Properties
         * 
         * */
        [Newtonsoft.Json.JsonIgnore]
        public int AppVersion
        {
            get
            {
                return m_AppVersion;
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public long Timestamp
        {
            get
            {
                return m_Timestamp;
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public T StaticDataCacheInstance
        {
            get
            {
                return m_Data;
            }
        }
    }
}
