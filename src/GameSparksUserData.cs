/*
 * Queues saves of player data to the GameSparks backend as LogEvent requests, and reads player
 * data back through a local cache that is checked by timestamp. Each save becomes a SaveSnapshot
 * that is filed in a per-event RequestQueue. Queued snapshots are sent only when ProcessQueue
 * runs, so it has to be called repeatedly. A delta snapshot is folded into one that is waiting,
 * and a failed send is retried and then re-sent as a full set. Reads go through GetUserData, which
 * sends the cached timestamp so the server can return nothing when the data is unchanged. Every
 * payload passes through Serialize/Deserialize, which swap "$type" for "TYPE_NAME".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using Newtonsoft.Json;
using BigData.Utils;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;

public static class GameSparksUserData
{
	/// <summary>
	/// Prefixed to a UserDataType name to form the script data key of a read, e.g. "Player" +
	/// Inventory gives "PlayerInventory".
	/// </summary>
	private const string SCRIPTDATA_DATATYPE_PREFIX = "Player";
	public static bool PerformDeltaChecksumTest = true;

	/// <summary>
	/// Request list for RETRIES and ASYNC (Requests being sent at once) and would like 'reset player data' to not clash when
	/// it finally gets sent to the backend. E.g. The request was in the middle of sending data, so had to fail before completely sending.
	/// All those failed attempts are stored in the list to be retried when the reset has took place
	/// </summary>
	private static Dictionary<string, RequestQueue> m_RequestList;

	/// <summary>
	/// One save request with its own lifecycle: Pending until first sent, Active while in flight,
	/// then Succeeded, or after repeated errors Fallback and finally Failed.
	/// </summary>
	private class SaveSnapshot
	{
		/// <summary>
		/// Suffixed with the data type name. Stores whether the server last reported existing data
		/// of that type, which decides the CreateIfNotExists flag of later delta saves.
		/// </summary>
		private const string PLAYER_PREFS_CACHE_EXISTING_DELTA = "GS.ExistingDelta_";

		public enum SaveState { Pending, Active, Fallback, Succeeded, Failed }

		private string m_EventName;
		private object m_Data;
		private string m_LogLabel;
		private Action<LogEventResponse> m_Callback;
		/// <summary>
		/// Counts down on each error. With the default of 2 the request is sent three times
		/// normally, then once more as a fallback full set, so there are at most four sends.
		/// </summary>
		private int m_Retries;
		private GameSparksUserData.UserDataType? m_DataType;

		/// <summary>
		/// Delta snapshots are keyed by event plus data type, e.g. "SetPlayerDelta_Inventory", so
		/// each data type gets its own RequestQueue. Other snapshots share one queue per event
		/// name.
		/// </summary>
		public string Event 
		{ 
			get 
			{
				if(IsDelta)
				{
					return m_EventName+"_"+m_DataType.ToString();
				}
				else
				{
					return m_EventName;
				}
			}
			private set {}
		}
		/// <summary>
		/// Decided by the runtime type of the payload, so a null payload is never a delta.
		/// </summary>
		public bool IsDelta { get { return m_Data is JsonDeltaGenerator; } }
		public SaveState State { get; private set; }

		public SaveSnapshot(string lEventName, object lData, string lLogLabel, Action<LogEventResponse> lCallback = null, int lMaxRetries = 2, GameSparksUserData.UserDataType? lDataType = null)
		{
			m_Retries = lMaxRetries;
			m_EventName = lEventName;
			m_Data = lData;
			m_Callback = lCallback;
			m_LogLabel = lLogLabel;
			m_DataType = lDataType;

			State = SaveState.Pending;
		}

		/// <summary>
		/// Folds a later delta into this waiting one and chains the callbacks, so every merged
		/// caller is notified when the combined request finishes. The incoming payload is cast to
		/// JsonDeltaGenerator, so it must be a delta too.
		/// </summary>
		public void MergeNewSnapshot(SaveSnapshot lIncoming)
		{
			if(IsDelta)
			{
				JsonDeltaGenerator delta = (JsonDeltaGenerator)m_Data;
				delta.Merge((JsonDeltaGenerator)lIncoming.m_Data);
			}

			//Keep track of old callback stuff
			m_Callback += lIncoming.m_Callback;
		}

		/// <summary>
		/// Builds and sends one request. The response handler calls Save again to retry, so every
		/// attempt reuses the same payload, callback and retry counter.
		/// </summary>
		public void Save()
		{
			// Fallback is kept so that the branch below sends the full set and the error handler
			// stops instead of retrying again.
			if( State != SaveState.Fallback )
			{
				State = SaveState.Active;
			}

			LogEventRequest request = new LogEventRequest();
			request.SetEventKey( m_EventName );
			
			if(m_Data != null)
			{
				if(IsDelta)
				{
					JsonDeltaGenerator delta = (JsonDeltaGenerator) m_Data;
					string deltaString = delta.ToString();

					//If we're in fallback, then always do the full thing.
					if(State == SaveState.Fallback)
					{
						// The fallback pass replaces the delta with the generator's full document.
						deltaString = delta.ToJsonDelta().ToFullSetString();
					}


					// A missing key reads as "False", so the first delta save for a type asks the
					// server to create the record. Any stored value other than "False" counts as
					// existing.
					string playerPref = UnityEngine.PlayerPrefs.GetString(PLAYER_PREFS_CACHE_EXISTING_DELTA+m_DataType.ToString(), "False");
					bool dataExists = playerPref == "False" ? false : true;

					request.SetEventAttribute("Delta", deltaString);
					request.SetEventAttribute("DataType", m_DataType.ToString());
					request.SetEventAttribute("CreateIfNotExists", dataExists ? "False" : "True");
				}
				else
				{
					// Non-delta payloads are sent whole as TYPE_NAME-tagged JSON. A null payload,
					// as in ResetPlayerData, sends only the event key.
					request.SetEventAttribute( "jsonString", Serialize(m_Data) );
				}
			}

			request.Send( (response) => 
				{ 
					// Only a final outcome fires the callback: a success, or an error during
					// fallback. Intermediate errors retry silently.
					bool fireCallback = false;
					if( response.HasErrors )
					{
						if( State == SaveState.Fallback )
						{
							Debug.LogError( string.Format( "[GameSparksUserData] Error Setting {0}: {1}. No more attempts will be made for this request.", m_LogLabel, response.Errors.JSON ) );
							fireCallback = true;
							State = SaveState.Failed;
						}
						else if( (--m_Retries) >= 0 )
						{
							Debug.LogWarning( string.Format( "[GameSparksUserData] Error Setting {0}: {1}. Retrying...", m_LogLabel, response.Errors.JSON ) );
							Save(); // Retry
						}
						else
						{
							Debug.LogWarning( string.Format( "[GameSparksUserData] Error Setting {0}: {1}. Fall back to full set.", m_LogLabel, response.Errors.JSON ) );
							State = SaveState.Fallback;
							Save(); // Retry
						}
					}
					else
					{
						Debug.Log( string.Format( "[GameSparksUserData] {0} set sucessful.", m_LogLabel ) );
						fireCallback = true;
						State = SaveState.Succeeded;
						if(IsDelta)
						{
							JsonDeltaGenerator delta = (JsonDeltaGenerator) m_Data;


							//We only know that they have no data if the script data exists and its false. If the scriptdata is null, then theyre not new
							bool? dataExists = response.ScriptData.GetBoolean("Exists");
							// Only a server reply that carries "Exists" updates the stored flag.
							// Without it the previous value stays.
							if(dataExists.HasValue)
							{
								UnityEngine.PlayerPrefs.SetString(PLAYER_PREFS_CACHE_EXISTING_DELTA+m_DataType.ToString(), dataExists.HasValue ? (dataExists.Value ? "True" : "False") : "False");
								UnityEngine.PlayerPrefs.Save();
							}

							// A delta with no data type is cached as Data.
							GameSparksUserData.UserDataType dataType = m_DataType.HasValue ? (GameSparksUserData.UserDataType)m_DataType : UserDataType.Data;
							// A missing LatestTimestamp is cached as 0, and a later GetUserData
							// sends that back as PreviousTimestamp.
							long latestTimestamp = response.ScriptData.GetLong("LatestTimestamp").HasValue ? (long)response.ScriptData.GetLong("LatestTimestamp") : 0;
							// Writes the generator's resulting document into the local cache, so a
							// following read can skip downloading data this client just saved.
							GameSparksUserDataCache.StoreUserDataIntoCache(dataType, latestTimestamp, delta.ResultingDocument);
						}
					}

					// Server responded. Fire off callback 
					if( fireCallback && m_Callback != null ) { m_Callback( response ); }
				} );
		}
	}

	/// <summary>
	/// A two-slot queue per event key. m_Front is the snapshot being sent or about to be sent, and
	/// m_Next holds at most one successor waiting for m_Front to leave the Active state.
	/// </summary>
	private class RequestQueue
	{
		private SaveSnapshot m_Front = null;
		private SaveSnapshot m_Next = null;

		public void Enqueue( SaveSnapshot lSnapshot )
		{
			// While m_Front is unsent, a new delta merges into it. A new non-delta replaces it,
			// dropping the earlier snapshot and its callback.
			if( m_Front == null || m_Front.State == SaveSnapshot.SaveState.Pending )
			{
				if(m_Front != null && m_Front.IsDelta)
				{
					m_Front.MergeNewSnapshot(lSnapshot);
				}
				else
				{
					m_Front = lSnapshot;
				}
			}
			else 
			{ 
				// Folding snapshots that are storing delta states......
				if(m_Next != null && m_Next.IsDelta)
				{
					m_Next.MergeNewSnapshot(lSnapshot);
				}
				else
				{
					m_Next = lSnapshot;
				}
				
			}
		}

		/// <summary>
		/// Advances one step per call. A Pending front is sent, and an Active front is left alone.
		/// In any other state m_Next is promoted and sent on the following call. Trace: send, wait
		/// while Active, promote after Succeeded, send the promoted snapshot.
		/// </summary>
		public void Process()
		{
			if( m_Front == null ) { return; }

			if( m_Front.State == SaveSnapshot.SaveState.Pending)
			{
				m_Front.Save();
			}
			else if( m_Front.State != SaveSnapshot.SaveState.Active )
			{
				m_Front = m_Next;
				m_Next = null;
			}
		}

		/// <summary>
		/// Drops everything not yet in flight. An Active front is kept so its response can still
		/// finish it.
		/// </summary>
		public void Clear()
		{
			if( m_Front != null && m_Front.State != SaveSnapshot.SaveState.Active )
			{
				m_Front = null;
			}

			m_Next = null;
		}	

		public bool HasActiveRequest()
		{
			return m_Front != null && m_Front.State == SaveSnapshot.SaveState.Active;
		}

		/// <summary>
		/// A finished front still counts until Process swaps in m_Next, which may be null.
		/// </summary>
		public bool HasRequests()
		{
			return m_Front != null;
		}
	}

	#region Saving with Queue System
	/// <summary>
	/// Raised with the data key of any read or wallet response whose script data carries
	/// "HasReset".
	/// </summary>
	public static event Action<string> OnEventReset;

	/// <summary>
	/// The cache and pending saves are cleared before the reset is queued, so nothing stale is sent
	/// after it. The reset itself goes out on the next ProcessQueue. lCallback is invoked
	/// unconditionally, so it must not be null.
	/// </summary>
	public static void ResetPlayerData(Action<bool> lCallback)
	{
		// clear caches
		GameSparksUserDataCache.ClearUserDataCache( );

		// Clean the local queue and let the ResetPlayerData request take precedence
		ClearQueue();
		
		// queue reset player data
		QueueRequest( "ResetPlayerData", null, "Reset Player Data",
			( lResponse ) =>
			{
				if(lResponse.HasErrors)
				{
					Debug.LogError(string.Format("[GameSparksUserData] Error Resetting player data: {0}", lResponse.Errors.JSON));
				}
				else
				{
					Debug.LogWarning("[GameSparksUserData] ResetPlayerData event returned no errors.");
				}
				lCallback(!lResponse.HasErrors);
			} );
	}

	private static void QueueRequest(string lEventName, object lData, string lLogLabel, Action<LogEventResponse> lCallback = null, int lMaxRetries = 2, GameSparksUserData.UserDataType? lDataType = null)
	{
		QueueRequest( new SaveSnapshot( lEventName, lData, lLogLabel, lCallback, lMaxRetries, lDataType ) );
	}
	/// <summary>
	/// The queue for an event key is created on first use and reused afterwards, so requests for
	/// the same key never run side by side.
	/// </summary>
	private static void QueueRequest(SaveSnapshot lSnapshot, bool lBlocker = false)
	{
		if( m_RequestList == null )
		{
			m_RequestList = new Dictionary<string, RequestQueue>();
		}

		if( !m_RequestList.ContainsKey( lSnapshot.Event ) )
		{
			m_RequestList[ lSnapshot.Event ] = new RequestQueue();
		}
		
		m_RequestList[ lSnapshot.Event ].Enqueue( lSnapshot );
	}

	private static void ClearQueue()
	{
		if( m_RequestList != null )
		{
			foreach( var _queue in m_RequestList )
			{
				_queue.Value.Clear();
			}
		}
	}

	/// <summary>
	/// Only this sends queued snapshots. Each call moves every queue at most one step.
	/// </summary>
	public static void ProcessQueue()
	{
		if( m_RequestList != null )
		{
			foreach( var _queue in m_RequestList )
			{
				_queue.Value.Process();
			}
		}
	}

	public static bool HasActiveRequests()
	{
		if( m_RequestList != null )
		{
			foreach( var _queue in m_RequestList )
			{
				if( _queue.Value.HasActiveRequest() )
				{
					return true;
				}
			}
		}

		return false;
	}

	public static bool HasQueuedRequests()
	{
		if( m_RequestList != null )
		{
			foreach( var _queue in m_RequestList )
			{
				if( _queue.Value.HasRequests() )
				{
					return true;
				}
			}
		}

		return false;
	}
	#endregion
	
	#region Player Wallets
	//Player Wallet
	public static void GetPlayerWallet( Action<Wallet> lCallback )
	{
		string _dataKey = "PlayerWallet";
		// No request is made without a callback. On success the shared wallet is updated and
		// handed to the callback, then inventory and ads state are updated from the same script
		// data. On error the callback gets null.
		if( lCallback != null )
		{
			(new LogEventRequest()).SetEventKey("GetWalletData").Send((lResponse) =>
				{
				if( !lResponse.HasErrors )
				{
					var walletDetails = BigDataController.Instance.PlayerWallet;
					walletDetails.UpdateCurrency(lResponse.ScriptData);
					
					lCallback( walletDetails );

					SingletonMonoBehaviour<GSInventoryManager>.Instance.UpdateInventory(lResponse.ScriptData);
					FenmevoAdsManager.Instance.DoResponse(lResponse.ScriptData);

					CheckForEventReset(lResponse, _dataKey);
				}
				else
				{
					Debug.LogError( string.Format( "[GameSparksUserData] Error Getting {0}: {1}", _dataKey, lResponse.Errors.JSON ) );
					lCallback( null );
				}
			});
		}
	}
	#endregion
	
	#region Player Data
	/// <summary>
	/// lData has to be a JsonDeltaGenerator to be merged and sent as a delta. Any other object is
	/// sent whole under "jsonString".
	/// </summary>
	public static void SetPlayerDelta( UserDataType lDataType, object lData )
	{
		QueueRequest( "SetPlayerDelta", lData, "PlayerDataDelta", null, 2, lDataType );
	}
	
	/// <summary>
	/// The three getters differ only in event name and data type, which selects the script data key
	/// and the cache slot.
	/// </summary>
	public static void GetPlayerData( Action<PlayerData> lCallback, bool lIgnoreCache = false )
	{
		GetUserData( "GetPlayerData", UserDataType.Data, lIgnoreCache, lCallback );
	}

	public static void GetPlayerInventory( Action<PlayerInventory> lCallback, bool lIgnoreCache = false )
	{
		GetUserData( "GetPlayerInventory", UserDataType.Inventory, lIgnoreCache, lCallback );
	}

	public static void GetPlayerFreePackData(Action<FreePackData> lCallback, bool lIgnoreCache = false)
	{
		GetUserData( "GetPlayerFreePacks", UserDataType.FreePackData, lIgnoreCache, lCallback );
	}

	/// <summary>
	/// Sent as a whole object. A newer call made before this one goes out replaces it.
	/// </summary>
	public static void SetPlayerFreePackData(FreePackData lData)
	{
		QueueRequest( "SetPlayerFreePacks", lData, "Free Pack Data");
	}

	#endregion
	
	#region Get Data - Stuff

	/// <summary>
	/// Member names become parts of script data keys, cache keys, delta event names and PlayerPrefs
	/// flags, so renaming one orphans stored data.
	/// </summary>
	public enum UserDataType { Data, Inventory, FreePackData }
	/// <summary>
	/// A cached timestamp is sent so the server can answer with no data when nothing changed.
	/// lGetFromServer fills the CreateIfNotExists slot, so "True" is sent only when there is no
	/// cache or it is ignored, and PreviousTimestamp is then 0.
	/// </summary>
	private static void GetUserData<T>( string lEvent, UserDataType lDataKey, bool lIgnoreCache, Action<T> lCallback )
	{
		GameSparksUserDataCache<T> lUserDataCache = GameSparksUserDataCache.GetUserDataFromCache<T>( lDataKey );

		long lPreviousTimestamp = 0;
		bool lGetFromServer = lUserDataCache == null;

		if (lIgnoreCache) {
			lGetFromServer = true;
		}

		if(!lGetFromServer)
		{
			lPreviousTimestamp = lUserDataCache.Timestamp;
		}

		GetViaEvent<T>( lEvent, lDataKey, lPreviousTimestamp, lGetFromServer, ( lLatestTimestamp, lUserDataFromServer ) =>
		                                                       {
			T userData = lUserDataFromServer;
			// A request error also arrives as default(T). For reference types this falls back to
			// the cache, which is then stored with timestamp -1.
			if( lUserDataFromServer == null ) // From server did not have any updates. Use cached items
			{
				Debug.Log( "[GameSparksUserData]::GetUserData - No updates from server for: " + lDataKey + " using CACHED version." );
				userData = lUserDataCache != null ? lUserDataCache.UserData : default(T);
			}
			else // From server had updates. Data from server is given to use
			{
				Debug.Log( "[GameSparksUserData]::GetUserData - UPDATED version from server for: " + lDataKey );
			}
			
			// After cache processing, store items into cache
			GameSparksUserDataCache.StoreUserDataIntoCache<T>( lDataKey, lLatestTimestamp, userData );
			
			lCallback( userData );
		});
	}

	private static void GetViaEvent<T>( string lEvent, UserDataType lDataKey, long lPreviousTimestamp, bool lCreateIfNotExists, Action<long, T> lCallback )
	{
		if( lCallback != null )
		{
			(new LogEventRequest()).SetEventKey( lEvent ).SetEventAttribute( "PreviousTimestamp", lPreviousTimestamp)
				.SetEventAttribute("CreateIfNotExists", ""+lCreateIfNotExists).Send( ( lResponse ) =>
			{
				if( !lResponse.HasErrors )
				{
					// Read in item. 
					long lLatestTimestamp = lResponse.ScriptData.GetLong("LatestTimestamp") ?? -1;
					lCallback( lLatestTimestamp, Deserialize<T>( lResponse.ScriptData.GetString( SCRIPTDATA_DATATYPE_PREFIX + "" + lDataKey.ToString() ) ) );
					
					CheckForEventReset(lResponse, SCRIPTDATA_DATATYPE_PREFIX + "" + lDataKey.ToString());
				}
				else
				{
					Debug.LogError( string.Format( "[GameSparksUserData] Error Getting {0}: {1}", lDataKey, lResponse.Errors.JSON ) );
					lCallback( -1, default(T) );
				}
			});
		}
	}

	private static void CheckForEventReset(LogEventResponse lResponse, string lDataKey)
	{
		// Any "HasReset" value, true or false, raises the event. Only its absence is ignored.
		if( lResponse.ScriptData.GetBoolean( "HasReset" ) != null && OnEventReset!= null)
		{
			OnEventReset(lDataKey);
		}
	}
	#endregion

	#region (De)Serialization
	/// <summary>
	/// Reverses the TYPE_NAME substitution made by Serialize, then lets Newtonsoft restore concrete
	/// types from the embedded type names. Replace makes collections be rebuilt from the JSON
	/// instead of appended to what the constructor filled. The text replacement applies to every
	/// occurrence in the string, values included.
	/// </summary>
	public static T Deserialize<T>( string lJson )
	{
		lJson = lJson.Replace( "TYPE_NAME", "$type" );
		return JsonConvert.DeserializeObject<T>( lJson, new JsonSerializerSettings{ 
			TypeNameHandling = Newtonsoft.Json.TypeNameHandling.All,
			DateTimeZoneHandling = DateTimeZoneHandling.Local,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			Converters = new List<JsonConverter> { new Newtonsoft.Json.Converters.StringEnumConverter() }
		});
	}

	public static string Serialize( object lData )
	{
		// Uses the same type-name, time-zone and string-enum settings as Deserialize, so the
		// output round-trips through it.
		string _json = Newtonsoft.Json.JsonConvert.SerializeObject( lData, Newtonsoft.Json.Formatting.None, new Newtonsoft.Json.JsonSerializerSettings{ 
			TypeNameHandling = Newtonsoft.Json.TypeNameHandling.All,
			DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Local,
			Converters = new List<Newtonsoft.Json.JsonConverter> { new Newtonsoft.Json.Converters.StringEnumConverter() }
		});
		_json = _json.Replace( "$type", "TYPE_NAME" ); // Protection from GS automatic $type to TYPE
		return _json;
	}
	#endregion
}
