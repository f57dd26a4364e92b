// Stand-in for GameSparks (Unity SDK, GameSparks.Core): the GS facade, GS.Instance, typed request and
// response bases. Requests go to the in-process backend (GSServer); answers arrive on a later frame.
using System;
using System.Collections.Generic;

namespace GameSparks.Core
{
	/// <summary>The SDK connection: availability, sign-in state and the availability event.</summary>
	public class GSInstance
	{
		public event Action<bool> GameSparksAvailable;

		public bool Available { get; internal set; }
		public bool Authenticated { get { return AuthToken != null; } }
		public string AuthToken { get; internal set; }

		internal GSInstance()
		{
			Available = true;
		}

		internal void RaiseAvailable(bool lAvailable)
		{
			Available = lAvailable;
			if (GameSparksAvailable != null)
			{
				GameSparksAvailable(lAvailable);
			}
		}

	}

	/// <summary>Static facade over the one GSInstance.</summary>
	public static class GS
	{
		private static GSInstance s_Instance = new GSInstance();

		public static GSInstance Instance
		{
			get { return s_Instance; }
		}

		public static bool Available
		{
			get { return s_Instance.Available; }
		}

		public static bool Authenticated
		{
			get { return s_Instance.Authenticated; }
		}

		public static event Action<bool> GameSparksAvailable
		{
			add { s_Instance.GameSparksAvailable += value; }
			remove { s_Instance.GameSparksAvailable -= value; }
		}
	}

	/// <summary>Base of every response: the raw reply with its errors and script data.</summary>
	public class GSTypedResponse
	{
		protected GSData response;

		public GSTypedResponse(GSData lResponse)
		{
			response = lResponse ?? new GSData();
		}

		public bool HasErrors { get { return response.ContainsKey("error"); } }
		public GSData Errors { get { return response.GetGSData("error"); } }
		public GSData ScriptData { get { return response.GetGSData("scriptData"); } }
		public string JSONString { get { return response.JSON; } }

		protected GSEnumerable<T> List<T>(string lKey, Func<GSData, T> lCreate)
		{
			object lValue = response.GetObject(lKey);
			return lValue == null ? null : new GSEnumerable<T>(lValue as System.Collections.IList, lCreate);
		}
	}

	/// <summary>Base of every request: the request JSON and its fluent setters and Send forms.</summary>
	public class GSTypedRequest<TRequest, TResponse>
		where TRequest : GSTypedRequest<TRequest, TResponse>
		where TResponse : GSTypedResponse
	{
		protected GSRequestData request;

		protected GSTypedRequest(string lClassName)
		{
			request = new GSRequestData();
			request.AddString("@class", lClassName);
		}

		public Dictionary<string, object> JSONData
		{
			get { return request.BaseData; }
		}

		protected TRequest Set(string lKey, object lValue)
		{
			request.Add(lKey, lValue);
			return (TRequest)this;
		}

		public TRequest SetScriptData(GSData lData) { return Set("scriptData", lData); }
		public TRequest SetDurable(bool lDurable) { return Set("durable", lDurable); }

		/// <summary>The callback gets every answer, errors included.</summary>
		public void Send(Action<TResponse> lCallback)
		{
			Send(lCallback, null);
		}

		public void Send(Action<TResponse> lCallback, int lTimeoutMillis)
		{
			Send(lCallback, null);
		}

		/// <summary>Answers without errors go to lSuccess, answers with errors to lError.</summary>
		public void Send(Action<TResponse> lSuccess, Action<TResponse> lError)
		{
			GSData lRequest = new GSData((Dictionary<string, object>)GSJson.Plain(request.BaseData));
			GSServer.Submit(lRequest, lReply =>
			{
				TResponse lResponse = (TResponse)Activator.CreateInstance(typeof(TResponse), lReply);
				if (lResponse.HasErrors && lError != null)
				{
					lError(lResponse);
				}
				else if (lSuccess != null)
				{
					lSuccess(lResponse);
				}
			});
		}

		public void Send(Action<TResponse> lSuccess, Action<TResponse> lError, int lTimeoutSeconds)
		{
			Send(lSuccess, lError);
		}
	}
}

namespace GameSparks.Platforms
{
	/// <summary>A timer the SDK drives; the in-tree IControlledTimer extends it.</summary>
	public interface IGameSparksTimer
	{
	}
}

/// <summary>Stand-in for the SDK settings asset (global namespace, as in the SDK).</summary>
public static class GameSparksSettings
{
	public static string ApiKey = "local";
	public static bool PreviewBuild = true;
}

namespace GameSparks.Core
{
	/// <summary>Shared shape of the SDK's nested _Challenge types (one per message and response).</summary>
	public class GSChallengeView<TPlayer> : GSTypedResponse where TPlayer : GSPlayerDetailView
	{
		public GSChallengeView(GSData lData) : base(lData) { }
		public string ChallengeId { get { return response.GetString("challengeId"); } }
		public string State { get { return response.GetString("state"); } }
		public GSEnumerable<TPlayer> Accepted { get { return List("accepted", Player); } }

		public TPlayer Challenger
		{
			get
			{
				GSData lData = response.GetGSData("challenger");
				return lData == null ? null : Player(lData);
			}
		}

		private static TPlayer Player(GSData lData)
		{
			return (TPlayer)Activator.CreateInstance(typeof(TPlayer), lData);
		}
	}

	/// <summary>Shared shape of the SDK's nested _PlayerDetail types.</summary>
	public class GSPlayerDetailView : GSTypedResponse
	{
		public GSPlayerDetailView(GSData lData) : base(lData) { }
		public string Id { get { return response.GetString("id"); } }
		public string Name { get { return response.GetString("name"); } }
		public GSData ExternalIds { get { return response.GetGSData("externalIds"); } }
	}
}
