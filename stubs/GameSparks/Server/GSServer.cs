// Stand-in for the GameSparks backend (no SDK API): a small in-memory server inside the process. It signs
// players in, keeps what the game saves and gives it back, answers the game's events through handlers
// registered by event key, finds no opponent in matchmaking, and pushes messages. A player document asked for
// with the timestamp it was stored at (PreviousTimestamp) comes back empty ("no update"); a new player's
// documents start as the data file NewPlayer holds them. Answers and messages are delivered on a
// later engine frame (GameSparks.Unity.GSPump), or at once when Synchronous is set.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using GameSparks.RT;
using Newtonsoft.Json.Linq;

namespace GameSparks.Core
{
	/// <summary>A player on the in-process backend.</summary>
	public class GSPlayer
	{
		public string Id;
		public string DisplayName;
		public string UserName;
		public string Password;
		public int SessionCount;
		/// <summary>Login keys that reach this player ("device:ID", "FB:" + the Facebook user the access token stands for, ...).</summary>
		public readonly List<string> Logins = new List<string>();
		/// <summary>Saved player documents (JSON text) by data type: "Data", "Inventory", "FreePackData".</summary>
		public readonly Dictionary<string, string> Docs = new Dictionary<string, string>();
		public readonly Dictionary<string, long> DocTimestamps = new Dictionary<string, long>();
		/// <summary>Server data documents by data type, for ServerData handlers; ResetPlayerServerData clears them.</summary>
		public readonly Dictionary<string, string> ServerData = new Dictionary<string, string>();
		/// <summary>Currency balances by name, sent as CurrencyNEW by GetWalletData.</summary>
		public readonly GSRequestData Wallet = new GSRequestData();
		/// <summary>Free store for handlers.</summary>
		public readonly GSRequestData State = new GSRequestData();
	}

	/// <summary>Thrown by a handler to answer with errors (and optional script data).</summary>
	public class GSServerException : Exception
	{
		public GSData Errors { get; private set; }
		public GSData ScriptData { get; private set; }

		public GSServerException(GSData lErrors, GSData lScriptData = null) : base(lErrors == null ? "error" : lErrors.JSON)
		{
			Errors = lErrors ?? new GSRequestData().AddString("error", "UNKNOWN");
			ScriptData = lScriptData;
		}

		public GSServerException(string lKey, object lValue) : this(new GSRequestData().Add(lKey, lValue))
		{
		}
	}

	public static partial class GSServer
	{
		private static readonly Dictionary<string, Func<GSRequestData, GSData>> s_Events = new Dictionary<string, Func<GSRequestData, GSData>>();
		private static readonly Dictionary<string, Func<GSRequestData, GSData>> s_Requests = new Dictionary<string, Func<GSRequestData, GSData>>();
		private static readonly List<GSPlayer> s_Players = new List<GSPlayer>();
		private static readonly Queue<Action> s_Queue = new Queue<Action>();
		private static int s_RequestCount;

		/// <summary>The device id a new DeviceAuthenticationRequest carries (stable for this machine and user).</summary>
		public static string LocalDeviceId = "device-" + Hash(Environment.MachineName + "/" + Environment.UserName).Substring(0, 16);

		/// <summary>Deliver answers at once instead of on the next engine frame.</summary>
		public static bool Synchronous;

		/// <summary>The server clock (UTC).</summary>
		public static Func<DateTime> Clock = () => DateTime.UtcNow;

		/// <summary>Script data of every sign-in answer (the server adds SessionCount, and the player's active match as ActiveMatch). Default: the data file SignIn (the game config).</summary>
		public static GSRequestData AuthScriptData;

		/// <summary>When set, every sign-in answers these errors (with AuthScriptData as script data): a server in
		/// maintenance ("maintenance": true) or asking for an update ("upgrade": true). Default: null.</summary>
		public static GSData AuthErrors;

		/// <summary>Picks the message sent after a MatchmakingRequest; null (the default) or a null answer sends MatchNotFoundMessage.</summary>
		public static Func<GSRequestData, GSData> Matchmaker;

		/// <summary>Gets realtime packets sent to peer 0 (the session's server), with the session key ("host:port").</summary>
		public static Action<string, RTPacket> RealtimeServer;

		/// <summary>Every request received, in order.</summary>
		public static readonly List<GSData> Received = new List<GSData>();

		/// <summary>The signed-in player, null before the first sign-in.</summary>
		public static GSPlayer Player { get; private set; }

		public static IList<GSPlayer> Players
		{
			get { return s_Players; }
		}

		public static long Now
		{
			get { return (long)(Clock() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds; }
		}

		static GSServer()
		{
			Reset();
		}

		/// <summary>Forgets players, handlers, queued answers and realtime sessions; back to the built-in handlers.</summary>
		public static void Reset()
		{
			s_Events.Clear();
			s_Requests.Clear();
			s_Players.Clear();
			s_Queue.Clear();
			Received.Clear();
			Player = null;
			Matchmaker = null;
			RealtimeServer = null;
			Synchronous = false;
			Clock = () => DateTime.UtcNow;
			AuthScriptData = new GSRequestData(Data("SignIn"));
			AuthErrors = null;
			GS.Instance.AuthToken = null;
			GS.Instance.Available = true;
			GameSparksRTUnity.ResetSessions();
			GameSparks.Unity.GSPump.Forget();
			BuiltIns();
		}

		/// <summary>Registers (or with null removes) the handler of a LogEventRequest event key. It gets the
		/// request (eventKey and attributes) and returns the script data (null: an answer without script data);
		/// it throws GSServerException to answer errors.</summary>
		public static void On(string lEventKey, Func<GSRequestData, GSData> lHandler)
		{
			if (lHandler == null)
			{
				s_Events.Remove(lEventKey);
			}
			else
			{
				s_Events[lEventKey] = lHandler;
			}
		}

		/// <summary>Registers the handler of another request class (".ListVirtualGoodsRequest"...); it returns the answer's fields.</summary>
		public static void OnRequest(string lRequestClass, Func<GSRequestData, GSData> lHandler)
		{
			if (lHandler == null)
			{
				s_Requests.Remove(lRequestClass);
			}
			else
			{
				s_Requests[lRequestClass] = lHandler;
			}
		}

		/// <summary>Sets availability and raises GameSparksAvailable; while unavailable every request answers a timeout error.</summary>
		public static void SetAvailable(bool lAvailable)
		{
			GS.Instance.RaiseAvailable(lAvailable);
		}

		/// <summary>Pushes a message ("@class" ".MatchFoundMessage", ".ScriptMessage" with "extCode"...) to its Listener.</summary>
		public static void SendMessage(GSData lMessage)
		{
			GSData lCopy = new GSData((Dictionary<string, object>)GSJson.Plain(lMessage.BaseData));
			Post(() => Dispatch(lCopy));
		}

		/// <summary>Runs an action on the next engine frame (at once when Synchronous).</summary>
		public static void Post(Action lAction)
		{
			if (Synchronous)
			{
				lAction();
				return;
			}
			s_Queue.Enqueue(lAction);
			GameSparks.Unity.GSPump.Ensure();
		}

		/// <summary>Runs what was queued before this call; what those actions queue waits for the next call.</summary>
		public static void Pump()
		{
			for (int lCount = s_Queue.Count; lCount > 0 && s_Queue.Count > 0; lCount--)
			{
				s_Queue.Dequeue()();
			}
		}

		// ---- requests ----

		internal static void Submit(GSData lRequest, Action<GSData> lReply)
		{
			Received.Add(lRequest);
			GSRequestData lData = new GSRequestData(lRequest.BaseData);
			string lClass = lData.GetString("@class") ?? "";
			bool lAuth = lClass.EndsWith("AuthenticationRequest") || lClass.EndsWith("ConnectRequest");
			string lResponseClass = lAuth ? ".AuthenticationResponse" : lClass.EndsWith("Request") ? lClass.Substring(0, lClass.Length - 7) + "Response" : lClass;
			GSRequestData lAnswer;
			GSData lAfter = null;
			try
			{
				if (!GS.Available)
				{
					throw new GSServerException("error", "timeout");
				}
				lAnswer = new GSRequestData(Answer(lClass, lData, out lAfter));
			}
			catch (GSServerException lError)
			{
				lAnswer = new GSRequestData().AddObject("error", lError.Errors);
				if (lError.ScriptData != null)
				{
					lAnswer.AddObject("scriptData", lError.ScriptData);
				}
			}
			catch (Exception lError)
			{
				UnityEngine.Debug.LogError("[GSServer] " + lClass + " " + lData.GetString("eventKey") + " failed: " + lError);
				lAnswer = new GSRequestData().AddObject("error", new GSRequestData().AddString("error", "SCRIPT_ERROR"));
			}
			lAnswer.AddString("@class", lResponseClass).AddString("requestId", (++s_RequestCount).ToString());
			Post(() => lReply(lAnswer));
			if (lAfter != null)
			{
				SendMessage(lAfter);
			}
		}

		private static GSData Answer(string lClass, GSRequestData lRequest, out GSData lAfter)
		{
			lAfter = null;
			Func<GSRequestData, GSData> lHandler;
			if (lClass.EndsWith("AuthenticationRequest") || lClass.EndsWith("ConnectRequest"))
			{
				return Authenticate(lClass, lRequest);
			}
			if (Player == null)
			{
				throw new GSServerException("authentication", "NOTAUTHORIZED");
			}
			if (lClass == ".LogEventRequest")
			{
				string lKey = lRequest.GetString("eventKey");
				if (lKey == null || !s_Events.TryGetValue(lKey, out lHandler))
				{
					throw new GSServerException(new GSRequestData().AddString("error", "UNKNOWN_EVENT").AddString("eventKey", lKey));
				}
				GSData lScript = lHandler(lRequest);
				return lScript == null ? new GSData() : new GSRequestData().AddObject("scriptData", lScript);
			}
			if (s_Requests.TryGetValue(lClass, out lHandler))
			{
				return lHandler(lRequest) ?? new GSData();
			}
			if (lClass == ".MatchmakingRequest")
			{
				if (lRequest.GetString("action") != "cancel")
				{
					lAfter = (Matchmaker == null ? null : Matchmaker(lRequest)) ?? new GSRequestData().AddString("@class", ".MatchNotFoundMessage");
				}
				return new GSData();
			}
			throw new GSServerException("request", "UNSUPPORTED");
		}

		private static GSPlayer Find(string lLogin)
		{
			return s_Players.Find(lPlayer => lPlayer.Logins.Contains(lLogin));
		}

		/// <summary>Device, user name and social sign-in. A social connect links to the signed-in player when its
		/// login is new, and switches to the player that already has it otherwise.</summary>
		private static GSData Authenticate(string lClass, GSRequestData lRequest)
		{
			if (AuthErrors != null)
			{
				throw new GSServerException(AuthErrors, AuthScriptData);
			}
			GSPlayer lPlayer;
			bool lNew = false;
			GSPlayer lPrevious = Player;
			if (lClass == ".AuthenticationRequest")
			{
				lPlayer = s_Players.Find(lOne => lOne.UserName != null && lOne.UserName == lRequest.GetString("userName") && lOne.Password == lRequest.GetString("password"));
				if (lPlayer == null)
				{
					throw new GSServerException("DETAILS", "UNRECOGNISED");
				}
			}
			else
			{
				string lLogin = lClass == ".DeviceAuthenticationRequest" ? "device:" + lRequest.GetString("deviceId")
					: lClass == ".FacebookConnectRequest" ? "FB:" + FacebookUser(lRequest.GetString("accessToken"))
					: lClass == ".GameCenterConnectRequest" ? "GC:" + lRequest.GetString("externalPlayerId")
					: "GP:" + lRequest.GetString("code");
				lPlayer = Find(lLogin);
				if (lPlayer == null && lClass != ".DeviceAuthenticationRequest" && Player != null && lRequest.GetBoolean("doNotLinkToCurrentPlayer") != true)
				{
					lPlayer = Player;
				}
				else if (lPlayer != null && Player != null && lPlayer != Player && lRequest.GetBoolean("errorOnSwitch") == true)
				{
					throw new GSServerException("authentication", "SWITCH_NOT_ALLOWED");
				}
				if (lPlayer == null)
				{
					lNew = true;
					lPlayer = new GSPlayer();
					lPlayer.Id = Hash(lLogin).Substring(0, 24);
					lPlayer.DisplayName = lRequest.GetString("displayName") ?? "Player";
					s_Players.Add(lPlayer);
				}
				if (!lPlayer.Logins.Contains(lLogin))
				{
					lPlayer.Logins.Add(lLogin);
				}
			}
			lPlayer.SessionCount++;
			Player = lPlayer;
			GS.Instance.AuthToken = Hash(lPlayer.Id + lPlayer.SessionCount);
			GSRequestData lScript = new GSRequestData(AuthScriptData).AddNumber("SessionCount", lPlayer.SessionCount);
			if (lPlayer.State.GetGSData("ActiveMatch") != null)
			{
				lScript.AddObject("ActiveMatch", lPlayer.State.GetGSData("ActiveMatch"));
			}
			SignedIn(lPlayer, lScript);
			GSRequestData lAnswer = new GSRequestData().AddString("authToken", GS.Instance.AuthToken).AddString("displayName", lPlayer.DisplayName)
				.AddBoolean("newPlayer", lNew).AddString("userId", lPlayer.Id).AddObject("scriptData", lScript);
			if (lPrevious != null && lPrevious != lPlayer && lClass != ".DeviceAuthenticationRequest" && lClass != ".AuthenticationRequest")
			{
				lAnswer.AddObject("switchSummary", new GSRequestData().AddString("id", lPrevious.Id).AddString("displayName", lPrevious.DisplayName));
			}
			return lAnswer;
		}

		private static string Hash(string lText)
		{
			StringBuilder lHex = new StringBuilder();
			foreach (byte lByte in SHA1.HashData(Encoding.UTF8.GetBytes(lText)))
			{
				lHex.Append(lByte.ToString("x2"));
			}
			return lHex.ToString();
		}

		/// <summary>The text of a data file the stand-in ships (GameSparks/Data/NAME.json, copied beside the assembly as GameSparksData/).</summary>
		public static string Data(string lName)
		{
			return System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "GameSparksData", lName + ".json"));
		}

		// ---- built-in handlers: what the server keeps ----

		// What the game's play sends (one file each): matches, the economy (packs, store, adverts, cards), the social side.
		static partial void MatchEvents();
		static partial void EconomyEvents();
		static partial void SocialEvents();
		/// <summary>What the social side adds to the script data of a sign-in answer for this player.</summary>
		static partial void SignedIn(GSPlayer lPlayer, GSRequestData lScript);

		private static void BuiltIns()
		{
			On("TimeSync", lRequest => new GSRequestData().AddNumber("clientTimestamp", lRequest.GetLong("clientTimestamp") ?? 0).AddNumber("serverTimestamp", Now));
			On("SetPlayerDelta", lRequest =>
			{
				string lType = lRequest.GetString("DataType") ?? "Data";
				string lDoc;
				Player.Docs.TryGetValue(lType, out lDoc);
				return Store(lType, ApplyDelta(lDoc, lRequest.GetString("Delta"))).AddBoolean("Exists", true);
			});
			On("SetPlayerFreePacks", lRequest => Store("FreePackData", lRequest.GetString("jsonString") ?? "{}"));
			On("GetPlayerData", lRequest => Load("Data", lRequest));
			On("GetPlayerInventory", lRequest => Load("Inventory", lRequest));
			On("GetPlayerFreePacks", lRequest => Load("FreePackData", lRequest));
			On("ResetPlayerData", lRequest =>
			{
				Player.Docs.Clear();
				Player.DocTimestamps.Clear();
				return null;
			});
			On("SetPlayerServerData", lRequest =>
			{
				Player.ServerData[lRequest.GetString("DataType") ?? ""] = lRequest.GetString("Data");
				return null;
			});
			On("GetPlayerServerData", lRequest =>
			{
				string lDoc;
				return Player.ServerData.TryGetValue(lRequest.GetString("DataType") ?? "", out lDoc) ? new GSRequestData().AddString("Data", lDoc) : null;
			});
			On("ResetPlayerServerData", lRequest =>
			{
				List<string> lCleared = new List<string>(Player.ServerData.Keys);
				Player.ServerData.Clear();
				return new GSRequestData().AddStringList("ClearedDataTypes", lCleared);
			});
			On("CheckServerValidity", lRequest => null);
			// The server holds no newer static data than the game ships: "no update".
			On("GetStaticData", lRequest => null);
			On("StaticDataRetrieve", lRequest => null);
			On("StorePerformanceResults", lRequest =>
			{
				Player.State.AddObject("PerformanceResults", lRequest);
				return null;
			});
			OnRequest(".ChangeUserDetailsRequest", lRequest =>
			{
				Player.UserName = lRequest.GetString("userName") ?? Player.UserName;
				Player.Password = lRequest.GetString("newPassword") ?? Player.Password;
				return null;
			});
			OnRequest(".SocialDisconnectRequest", lRequest =>
			{
				Player.Logins.RemoveAll(lLogin => lLogin.StartsWith(lRequest.GetString("systemId") + ":"));
				return null;
			});
			OnRequest(".AnalyticsRequest", lRequest => null);
			// Receipts are never taken as valid here; a test may register its own handler.
			OnRequest(".GooglePlayBuyGoodsRequest", lRequest => { throw new GSServerException("verificationError", 1); });
			MatchEvents();
			EconomyEvents();
			SocialEvents();
		}

		private static GSRequestData Store(string lType, string lDoc)
		{
			Player.Docs[lType] = lDoc;
			Player.DocTimestamps[lType] = Now;
			return new GSRequestData().AddNumber("LatestTimestamp", Now);
		}

		/// <summary>Writes the players (logins, documents, wallets, session counts) to a JSON file.</summary>
		public static void SaveTo(string lFile)
		{
			JArray lPlayers = new JArray();
			foreach (GSPlayer lPlayer in s_Players)
			{
				lPlayers.Add(JObject.FromObject(new { lPlayer.Id, lPlayer.DisplayName, lPlayer.UserName, lPlayer.Password, lPlayer.SessionCount,
					lPlayer.Logins, lPlayer.Docs, lPlayer.DocTimestamps, lPlayer.ServerData, Wallet = lPlayer.Wallet.JSON, State = lPlayer.State.JSON }));
			}
			System.IO.File.WriteAllText(lFile, lPlayers.ToString());
		}

		/// <summary>Adds the players a SaveTo file holds (none signed in); a missing file adds none.</summary>
		public static void LoadFrom(string lFile)
		{
			if (!System.IO.File.Exists(lFile))
			{
				return;
			}
			foreach (JObject lOne in JArray.Parse(System.IO.File.ReadAllText(lFile)))
			{
				string lWallet = (string)lOne["Wallet"], lState = (string)lOne["State"];
				lOne.Remove("Wallet");
				lOne.Remove("State");
				GSPlayer lPlayer = lOne.ToObject<GSPlayer>();
				foreach (KeyValuePair<string, object> lPair in new GSRequestData(lWallet).BaseData)
				{
					lPlayer.Wallet.Add(lPair.Key, lPair.Value);
				}
				foreach (KeyValuePair<string, object> lPair in new GSRequestData(lState).BaseData)
				{
					lPlayer.State.Add(lPair.Key, lPair.Value);
				}
				s_Players.Add(lPlayer);
			}
		}

		/// <summary>Gives back a saved document as "Player" + type; a player without one gets the data file NewPlayer's
		/// (the slots the game's loaded data holds). When the request's PreviousTimestamp is the stored one (the game's
		/// cached copy is current) the document is sent empty: "no update", the game keeps its copy.</summary>
		private static GSData Load(string lType, GSRequestData lRequest)
		{
			if (!Player.Docs.ContainsKey(lType))
			{
				Store(lType, JObject.Parse(Data("NewPlayer"))[lType].ToString(Newtonsoft.Json.Formatting.None));
			}
			bool lCurrent = lRequest.GetLong("PreviousTimestamp") == Player.DocTimestamps[lType];
			return new GSRequestData().AddString("Player" + lType, lCurrent ? "" : Player.Docs[lType]).AddNumber("LatestTimestamp", Player.DocTimestamps[lType]);
		}

		/// <summary>
		/// Applies a JSON delta as the game's JsonDelta writes it: dotted paths rooted at "jsonString" (list
		/// items by index) mapped to new values, null removing a key. The path "jsonString" alone replaces the document.
		/// A path through a part the document lacks answers an error (the game then resends the whole document).
		/// </summary>
		public static string ApplyDelta(string lDoc, string lDelta)
		{
			JToken lRoot = string.IsNullOrEmpty(lDoc) ? new JObject() : JToken.Parse(lDoc);
			JObject lChanges = string.IsNullOrEmpty(lDelta) ? new JObject() : JObject.Parse(lDelta);
			foreach (JProperty lChange in lChanges.Properties())
			{
				string[] lPath = lChange.Name.Split('.');
				if (lPath.Length == 1)
				{
					lRoot = lChange.Value.DeepClone();
					continue;
				}
				JToken lNode = lRoot;
				for (int i = 1; i < lPath.Length - 1 && lNode != null; i++)
				{
					lNode = Child(lNode, lPath[i]);
				}
				if (!(lNode is JObject) && !(lNode is JArray && Child(lNode, lPath[lPath.Length - 1]) != null))
				{
					throw new GSServerException("Delta", "PATH_NOT_FOUND");
				}
				string lLast = lPath[lPath.Length - 1];
				if (lNode is JArray)
				{
					lNode[int.Parse(lLast)] = lChange.Value.DeepClone();
				}
				else if (lChange.Value.Type == JTokenType.Null)
				{
					((JObject)lNode).Remove(lLast);
				}
				else
				{
					lNode[lLast] = lChange.Value.DeepClone();
				}
			}
			return lRoot.ToString(Newtonsoft.Json.Formatting.None);
		}

		private static JToken Child(JToken lNode, string lKey)
		{
			int lIndex;
			if (lNode is JArray)
			{
				return int.TryParse(lKey, out lIndex) && lIndex >= 0 && lIndex < ((JArray)lNode).Count ? lNode[lIndex] : null;
			}
			return lNode is JObject ? lNode[lKey] : null;
		}

		// ---- messages ----

		/// <summary>Finds the message type by "@class" (and ScriptMessage_EXTCODE), builds it and calls its static Listener.</summary>
		private static void Dispatch(GSData lMessage)
		{
			string lClass = (lMessage.GetString("@class") ?? "").TrimStart('.');
			if (lClass == "ScriptMessage" && lMessage.GetString("extCode") != null)
			{
				Invoke("ScriptMessage_" + lMessage.GetString("extCode"), lMessage);
			}
			Invoke(lClass, lMessage);
		}

		private static void Invoke(string lTypeName, GSData lMessage)
		{
			foreach (System.Reflection.Assembly lAssembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type lType = lAssembly.GetType("GameSparks.Api.Messages." + lTypeName);
				if (lType != null)
				{
					System.Reflection.FieldInfo lField = lType.GetField("Listener", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly);
					Delegate lListener = lField == null ? null : (Delegate)lField.GetValue(null);
					if (lListener != null)
					{
						try
						{
							lListener.DynamicInvoke(Activator.CreateInstance(lType, lMessage));
						}
						catch (System.Reflection.TargetInvocationException lError)
						{
							System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(lError.InnerException).Throw();
						}
					}
					return;
				}
			}
		}
	}
}

namespace GameSparks.Unity
{
	/// <summary>Hidden object whose Update delivers the backend's queued answers once per engine frame.</summary>
	public class GSPump : UnityEngine.MonoBehaviour
	{
		private static GSPump s_Pump;

		internal static void Ensure()
		{
			if (s_Pump == null)
			{
				UnityEngine.GameObject lObject = new UnityEngine.GameObject("GameSparks");
				UnityEngine.Object.DontDestroyOnLoad(lObject);
				s_Pump = lObject.AddComponent<GSPump>();
			}
		}

		/// <summary>Drops the pump (one made while the engine was resetting is no longer in its loop); the next answer makes a new one.</summary>
		internal static void Forget()
		{
			if (s_Pump != null)
			{
				UnityEngine.Object.Destroy(s_Pump.gameObject);
			}
			s_Pump = null;
		}

		private void Update()
		{
			GameSparks.Core.GSServer.Pump();
		}
	}
}
