/*
 * Base for singleton managers that each hold one block of static game data of type REP for one
 * collection. On initialization it loads a bundled pre-cache from Resources. It then prefers a
 * locally stored copy if that copy has the same app version and is at least as new.
 * BeginUpdateFromGS asks GameSparks for newer data and stores any reply locally. Every path ends
 * in InitializeManager, which initializes the data and runs the completion callback once. Data
 * travels as a DataRepresentation holding an app version, a timestamp and the payload, serialised
 * with FullSerializer.
 */
using ZenveVio.FullSerializer;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System;
using AdvancedInspector;
using UnityEngine;
using ZenveVio;

//T = Type of manager, REP = type of data being managed
public abstract class StaticDataManagerBase<T, REP> : ZenveVio.Singleton<T>, ISerializationCallbackReceiver
        where T : StaticDataManagerBase<T, REP>
        where REP : IInitializable, new()
{
    /// <summary>
    /// Read when the generic class is first used. Each closed generic type keeps its own copy of
    /// this static field.
    /// </summary>
    protected static string VERSION_NUMBER = BuildConfig.GetData("AppVersion");

    [NonSerialized]
    [Inspect(-100), ReadOnly, Spacing(10, 0)]
    protected long m_LatestTimestamp;

    /// <summary>
    /// Read-only in the inspector unless advanced mode is on. DisplayAdvanced resets it to the
    /// build version whenever advanced mode is off.
    /// </summary>
    [Inspect(-100), ReadOnly("DisplayAdvanced")]
    [Spacing(0, 10)]
    protected string m_VersionNumber = VERSION_NUMBER;

    [Inspect(-100)]
    protected bool m_Advanced;

    /// <summary>
    /// The data set in use. It stays null until a pre-cache or a stored copy has been deserialised,
    /// and BeginUpdateFromGS needs it set.
    /// </summary>
    [NonSerialized]
    protected DataRepresentation m_CurrentData;

    [NonSerialized]
    [Inspect, Expandable(true, true), ReadOnly("IsPlaying")]
    protected REP m_Cache;

    protected int VersionNumber
    {
        get
        {
            // Each dot-separated part is padded to three digits, and the first three parts are
            // joined. Example: "1.4.12" gives 001, 004 and 012, read as 1004012. A part that fails
            // to parse becomes 000, and parts after the third are ignored.
            string[] split = m_VersionNumber.Split('.');
            for (int i = 0; i < split.Length; i++)
            {
                int part;
                int.TryParse(split[i], out part);
                split[i] = part.ToString("000");
            }

            return int.Parse(split[0] + split[1] + split[2]);
        }
    }

    /// <summary>
    /// The collection name is the Resources path under PreCache and the user settings key. With
    /// "meta." removed, it is also the collection sent to GameSparks.
    /// </summary>
    protected abstract string Collection { get; }

    private bool IsPlaying()
    {
        return Application.isPlaying;
    }

    [Obsolete("Inspector utility, do not call directly.")]
    private bool DisplayAdvanced()
    {
        // Returns true while advanced mode is off, the condition the ReadOnly attribute on
        // m_VersionNumber names. It also resets the version, so a custom value lasts only while
        // advanced mode is on.
        if (!m_Advanced)
            m_VersionNumber = VERSION_NUMBER;

        return !m_Advanced;
    }
    
    #region ISerializationCallbackReceiver
    void ISerializationCallbackReceiver.OnBeforeSerialize()
    {

    }
    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
        // The cache field is not serialised, so this makes sure a cache object exists after Unity
        // deserialises the asset.
        if (m_Cache == null)
            m_Cache = new REP();
    }
    #endregion

    #region Manager
    protected override void Initialize()
    {
        // A fresh REP exists even if loading stops early below.
        m_Cache = Activator.CreateInstance<REP>();

        //load the static data from pre bundled resources first so that we always have something to work with
        string preCache = GetStaticDataPreCache();
        // Without a pre-cache, the manager keeps the empty cache and m_CurrentData stays null.
        if (preCache == null)
        {
            Debug.LogError("PreCache for " + Collection + " does not exist.");
            return;
        }
        DataRepresentation lPreCacheData = DeserializeData(preCache);
        if (lPreCacheData != null)
            SetRuntimeData(lPreCacheData);

        // Also reached when the pre-cache JSON fails to parse, because SetRuntimeData is skipped.
        if (m_CurrentData == null)
        {
            Debug.LogError("Failed to deserialize the pre cache.");
            return;
        }
        else
        {
            //load newer version if we have one
            string lPlayerPrefData;
            User.Instance.GetSetting(Collection, out lPlayerPrefData);

            if (string.IsNullOrEmpty(lPlayerPrefData))
            {
                // With no stored copy, the pre-cache is written out as the local copy. The early
                // return skips m_Cache.Initialize, which InitializeManager runs later.
                SetPlayerPrefData(m_CurrentData);
                return;
            }
            else
            {
                // Example: the pre-cache is version 1004012 with timestamp 500. A stored copy of
                // that version with timestamp 700 is used. One with timestamp 400, or with another
                // version, is overwritten by the pre-cache.
                DataRepresentation lCachedDataRepresentation = DeserializeData(lPlayerPrefData);
                //Setting data from local cache if the versionNumbers and Timestamps of both datasets match:
                if (lCachedDataRepresentation != null && m_CurrentData.AppVersion == lCachedDataRepresentation.AppVersion && m_CurrentData.Timestamp <= lCachedDataRepresentation.Timestamp)
                {
                    SetRuntimeData(lCachedDataRepresentation);
                }
                else
                {
                    SetPlayerPrefData(m_CurrentData);
                }
            }

            if (m_Cache != null)
                m_Cache.Initialize();
        }
    }

    /// <summary>
    /// Public method to call to finish loading a static data manager.
    /// </summary>
    public virtual void InitializeManager()
    {
        if (m_Cache != null)
            m_Cache.Initialize();

        // The callback is cleared after it runs, so another InitializeManager call does not invoke
        // it again.
        if(m_CompletedDownloadCallback != null)
        {
            m_CompletedDownloadCallback();
            m_CompletedDownloadCallback = null;
        }
    }

    private Action m_CompletedDownloadCallback;
    /// <summary>
    /// Public method to call to update the manager from the server asynchronously.
    /// Specify an action to call when static data has been loaded from GS.
    /// </summary>
    /// <param name="lOnCompleteCallback"></param>
    public void BeginUpdateFromGS(Action lOnCompleteCallback)
    {
        m_CompletedDownloadCallback = lOnCompleteCallback;
        // Sends the running app's version along with the version and timestamp of the data in use.
        // This needs m_CurrentData to be set.
        UpdateDataFromGS(VersionNumber, m_CurrentData.AppVersion, m_CurrentData.Timestamp);
    }
    /// <summary>
    /// This private method handles the actual communication with GS.
    /// </summary>
    /// <param name="lAppVersion"></param>
    /// <param name="lDataAppVersion"></param>
    /// <param name="lDataTimestamp"></param>
    private void UpdateDataFromGS(int lAppVersion, int lDataAppVersion, long lDataTimestamp)
    {
        // When GameSparks is unavailable, the manager finishes with the data it already has.
        if (!GS.Available)
        {
            Debug.Log("Gamesparks not available so continuing with initialize without getting online data.");
            InitializeManager();
            return;
        }
        // Every outcome ends in InitializeManager: an error reply, a reply with or without script
        // data, or the failure callback. The completion callback therefore runs in all cases.
        new LogEventRequest_StaticDataRetrieve().Set_AppVersion(lAppVersion).Set_DataAppVersion(lDataAppVersion).Set_DataTimestamp(lDataTimestamp).Set_Collection(Collection.Replace("meta.", string.Empty)).Send((lResponse) =>
        {
            Debug.Log("We got something back from gamesparks. Good");
            if (lResponse.HasErrors)
            {
                //Error
                Debug.LogError("Gamespark returned with errors. " + lResponse.Errors.JSON);
                InitializeManager();
                return;
            }

            if (lResponse.ScriptData != null)
            {
                // Every <&dlr> token in the reply is replaced with $ before the JSON is parsed.
                UpdateLocalData(lResponse.ScriptData.JSON.Replace("<&dlr>", "$"), InitializeManager);
                return;
            }

            InitializeManager();
        }, (lResponse) =>
        {
            Debug.LogError("Error getting something back from gamesparks. " + lResponse.Errors.JSON);
            InitializeManager();
        }, 10);
    }

    private void UpdateLocalData(string lRawJson, Action lOnCompleteCallback)
    {
        // With nothing to apply, the callback still runs.
        if (string.IsNullOrEmpty(lRawJson))
        {
            if (lOnCompleteCallback != null)
                lOnCompleteCallback();
            return;
        }

        try
        {
            // Any exception from parsing, applying or storing is caught below, and the callback
            // still runs.
            DataRepresentation lDataRepresentation = DeserializeData(lRawJson);
            SetRuntimeData(lDataRepresentation);
            // The new data is written locally so the next Initialize can find it in user settings.
            SetPlayerPrefData(m_CurrentData);

            if (lOnCompleteCallback != null)
                lOnCompleteCallback();
        }
        catch(Exception e)
        {
            Debug.LogError("Level manager error, static data is invalid: " + e.Message);
            if (lOnCompleteCallback != null)
                lOnCompleteCallback();
        }
    }
    #endregion

    #region Serialization
    /// <summary>
    /// Its fields map to the AppVersion, Timestamp and Data keys, for both the pre-cache and the
    /// server reply.
    /// </summary>
    [Serializable]
    public class DataRepresentation
    {
        [SerializeField, fsProperty("AppVersion")]
        private int m_AppVersion;

        [SerializeField, fsProperty("Timestamp")]
        private long m_Timestamp;

        [SerializeField, fsProperty("Data")]
        private REP m_Data;

        public int AppVersion
        {
            get { return m_AppVersion; }
        }

        public long Timestamp
        {
            get { return m_Timestamp; }
        }

        public REP StaticDataCacheInstance
        {
            get { return m_Data; }
        }
    }
    
    private DataRepresentation DeserializeData(string lRawJson)
    {
        try
        {
            ZenveVio.FullSerializer.fsData lData = ZenveVio.FullSerializer.fsJsonParser.Parse(lRawJson);
            ZenveVio.FullSerializer.fsSerializer lSerializer = SerializerConstructor.GetSerializer();

            DataRepresentation lDataRepresentation = new DataRepresentation();
            // AssertSuccessWithoutWarnings throws on any failure or warning. The catch turns that
            // into a logged error and a null result.
            lSerializer.TryDeserialize(lData, ref lDataRepresentation).AssertSuccessWithoutWarnings();

            return lDataRepresentation;
        }
        catch (Exception e)
        {
            Debug.LogError("Error, static data is invalid: " + e.Message);
        }

        return null;
    }

    private void SetPlayerPrefData(DataRepresentation lCurrentData)
    {
        ZenveVio.FullSerializer.fsSerializer lSerializer = SerializerConstructor.GetSerializer();
        ZenveVio.FullSerializer.fsData lData = null;

        lSerializer.TrySerialize(lCurrentData, out lData).AssertSuccessWithoutWarnings();

        // Stored as compact JSON under the collection name, the same key Initialize reads.
        string lCompressedJson = ZenveVio.FullSerializer.fsJsonPrinter.CompressedJson(lData);
        User.Instance.SetSetting(Collection, lCompressedJson);
    }

    private void SetRuntimeData(DataRepresentation lDataRepresentation)
    {
        m_CurrentData = lDataRepresentation;
        // The cache becomes the payload object inside the representation, so both refer to the
        // same data.
        m_Cache = m_CurrentData.StaticDataCacheInstance;
        AdvancedInspectorAttribute.Refresh(true);
    }

    private string GetStaticDataPreCache()
    {
        // Looks for a TextAsset at Resources/PreCache/ followed by the collection name, and
        // returns null when there is none.
        TextAsset asset = Resources.Load<TextAsset>("PreCache/" + Collection);
        if (!asset)
            return null;
        return asset.text;
    }
    #endregion
}
