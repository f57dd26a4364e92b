/*
 * Loads static data for one sector chosen by the cache type S. The constructor builds Collection
 * as "StaticData_" plus the sector name, reads the bundled text asset at
 * Resources/PreCache/<Collection>, deserialises it into Data and marks the loader as loaded. Load
 * only fires the completion step. The server request sends the current Data timestamp and either
 * replaces Data and stores the JSON as a user setting, fires completion when there is no update,
 * or retries and then reports failure.
 */
using System;

using Newtonsoft.Json;
using UnityEngine;

using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine.Assertions;

using EvneDor.StaticDataAPI.StaticDataCache;

using BrivaRo.Metrics;

public class ServerDataControllerRuntime<S, T> : ServerDataControllerBase<T> where S: StaticDataCache, new()
{
    /// <summary>
    /// Raised by FinishLoad; it is still null during the constructor's call, so only later
    /// completions reach subscribers.
    /// </summary>
    public Action OnFinishLoad;

    
    /// <summary>
    /// Receives the error JSON once the server request has failed on its last attempt.
    /// </summary>
    public Action<string> OnLoadFailed;

    private StaticDataCache m_StaticDataCache;

    public ServerDataControllerRuntime()
    {
        // Collection must be set before the pre-cache lookup, because the resource path is built
        // from it.
        m_StaticDataCache = new S();
        Collection = "StaticData_" + m_StaticDataCache.SectorName;

        // Set the Data using the cache
        string _staticDataText = GetStaticDataPreCache();

        // When no pre-cache exists, Data stays null and HasLoaded stays false until Load runs.
        if (_staticDataText == null)
        {
            LogError("ERROR- Cache file for " + Collection + " does not exist.");
        }
        else
        {
            SetRuntimeData(_staticDataText);
            Log($"{Collection}::CACHE- Using file. Timestamp = {Data.Timestamp}");
        }
        

    }

    public override void Load()
    {
        // Marks the loader as loaded and notifies subscribers whether or not Data was set.
        FinishLoad();
    }

    private string GetStaticDataPreCache()
    {
        TextAsset _preCache = Resources.Load<TextAsset>("PreCache/" + Collection);

        // Unity's bool conversion treats a missing asset as false, and Resources.Load returns null
        // for a missing path.
        if (!_preCache)
        {
            return null;
        }

        return _preCache.text;

    }

    public override bool Save()
    {
        return false;
    }

    private void GetStaticDataFromServer(int lRetries = 2)
    {
        // The build's AppVersion string is turned into an int by BigDataUtils before it is sent.
        int _appReleaseVersion = BigDataUtils.GetVersionNumber(BuildConfig.GetData("AppVersion"));

        // Reads Data.Timestamp, so Data must already be set or this line throws.
        Log($"{Collection}::REQUEST- AppVersion = {_appReleaseVersion}, Timestamp = {Data.Timestamp}");

        new LogEventRequest_GetStaticData()
            .Set_AppVersion(_appReleaseVersion)
            .Set_Collection(Collection)
            .Set_DataTimestamp(Data.Timestamp)
            .Send((response) =>
            {
                if (response.HasErrors)
                {
                    LogError(TypeString() + "::LOAD ERROR- Gamespark returned with errors. " + response.Errors.JSON);

                    // With the default of 2, a first failure retries with 1, and then 1 - 1 > 0 is
                    // false, so a second failure gives up after two attempts in total.
                    if (lRetries -1 > 0)
                    {
                        GetStaticDataFromServer(lRetries - 1);
                    }
                    else
                    {
                        FenmevoMetrics.Instance.LogStaticData(Collection, "Error Downloading");

                        LogError(TypeString() + "::LOAD ERROR- No more attempts will be made for this request. " + response.Errors.JSON);

                        GenericMessage _messageScreen = UI.Instance.GetScreen<GenericMessage>();
                        _messageScreen.DisplaySimpleMessage(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.Connection_Error_Message));

                        if (OnLoadFailed != null)
                        {
                            OnLoadFailed(response.Errors.JSON);
                        }
                    }
                }                       
                else if(response.ScriptData != null)
                {
                    // SetRuntimeData already calls FinishLoad, so this branch needs no separate
                    // completion call.
                    SetRuntimeData(response.ScriptData.JSON);
                    SetPlayerPrefData(response.ScriptData.JSON);
                    FenmevoMetrics.Instance.LogStaticData(Collection, "Update");
                    Log($"{Collection}::UPDATE- From the server. Timestamp = {Data.Timestamp}");
                }
                else
                {
                    // A response with no errors and no script data means no update, so the current
                    // Data is kept.
                    FinishLoad();
                    Log($"{Collection}::NOUPDATE- From the server");
                }
            }, 5000);
    }

    private void SetRuntimeData(string lRawJson)
    {
        string _rawJson = lRawJson.Replace("<&dlr>", "$");
        // Deserialisation errors are not caught here; they propagate to the constructor or to the
        // response callback.
        Data = DeserialiseJson(_rawJson);

        FinishLoad();
    }

    /// <summary>
    /// Called when the Data is ready to be used
    /// </summary>
    private void FinishLoad()
    {
        // HasLoaded is set before the handler runs, so handlers see it as true.
        HasLoaded = true;

        if (OnFinishLoad != null)
        {
            OnFinishLoad();
        }
    }

    private DataRepresentation DeserializeData(string lRawJson)
    {

        try
        {
            string _rawJson = lRawJson.Replace("<&dlr>", "$");
            return DeserialiseJson(_rawJson);
        }
        catch (Exception e)
        {
            LogError("ERROR, static data is invalid: " + e.Message);
            FenmevoMetrics.Instance.LogStaticData(Collection, "Error DeserializeData");
            return null;
        }
    }

    private void SetPlayerPrefData(string lJSON)
    {
        User.Instance.SetSetting(Collection, lJSON);
    }

    protected string TypeString()
    {
        // For example, a type that prints as "Ns.Foo`2[A,B]" becomes "( Ns.Foo`2(A,B) )".
        return $"( {(GetType().ToString().Replace("[","(").Replace("]",")"))} )";
    }

    protected void Log(string lMessage)
    {
        // All three log helpers prefix "[StaticData] " so these messages can be filtered together.
        Debug.Log("[StaticData] " + lMessage);
    }

    protected void LogWarning(string lMessage)
    {
        Debug.LogWarning("[StaticData] " + lMessage);
    }

    protected void LogError(string lMessage)
    {
        Debug.LogError("[StaticData] " + lMessage);
    }

}
