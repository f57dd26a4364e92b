// Stand-in for GameSparks (Unity SDK, GameSparks.Api.Messages): messages the backend pushes, each type
// with its static Listener; GSServer.SendMessage delivers them by their "@class" (and ScriptMessage extCode).
using System;
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
	public class GSMessage : GSTypedResponse
	{
		/// <summary>
		/// GSMessage adds nothing here. In GameSparks, every message also carries MessageId, Title,
		/// Summary and Notification.
		/// </summary>
		public GSMessage(GSData lData) : base(lData) { }
	}

	/// <summary>A script message; the project's generated ScriptMessage_EXTCODE types derive from it.</summary>
	public class ScriptMessage : GSMessage
	{
		public static Action<ScriptMessage> Listener;

		public ScriptMessage(GSData lData) : base(lData) { }
		/// <summary>
		/// Only Data is read out. The GameSparks ScriptMessage also exposes ExtCode, Title and
		/// Summary, and those have no counterpart here.
		/// </summary>
		public GSData Data { get { return response.GetGSData("data"); } }
	}

	public class MatchFoundMessage : GSMessage
	{
		public static Action<MatchFoundMessage> Listener;

		public MatchFoundMessage(GSData lData) : base(lData) { }
		/// <summary>
		/// This message lacks some fields the GameSparks MatchFoundMessage offers, such as
		/// MatchShortCode and RoomId.
		/// </summary>
		public string MatchId { get { return response.GetString("matchId"); } }
		public string AccessToken { get { return response.GetString("accessToken"); } }
		public string Host { get { return response.GetString("host"); } }
		public long? Port { get { return response.GetLong("port"); } }
		public GSEnumerable<_Participant> Participants { get { return List("participants", lData => new _Participant(lData)); } }

		public class _Participant : GSTypedResponse
		{
			public _Participant(GSData lData) : base(lData) { }
			public string Id { get { return response.GetString("id"); } }
			public string DisplayName { get { return response.GetString("displayName"); } }
			public long? PeerId { get { return response.GetLong("peerId"); } }
		}
	}

	public class MatchNotFoundMessage : GSMessage
	{
		public static Action<MatchNotFoundMessage> Listener;

		public MatchNotFoundMessage(GSData lData) : base(lData) { }
	}

	public class SessionTerminatedMessage : GSMessage
	{
		public static Action<SessionTerminatedMessage> Listener;

		public SessionTerminatedMessage(GSData lData) : base(lData) { }
	}

	public class ChallengeIssuedMessage : GSMessage
	{
		public static Action<ChallengeIssuedMessage> Listener;

		public ChallengeIssuedMessage(GSData lData) : base(lData) { }
		public _Challenge Challenge { get { GSData lData = response.GetGSData("challenge"); return lData == null ? null : new _Challenge(lData); } }

		public class _Challenge : GSChallengeView<_Challenge._PlayerDetail>
		{
			public _Challenge(GSData lData) : base(lData) { }

			public class _PlayerDetail : GSPlayerDetailView
			{
				public _PlayerDetail(GSData lData) : base(lData) { }
			}
		}
	}

	public class ChallengeStartedMessage : GSMessage
	{
		public static Action<ChallengeStartedMessage> Listener;

		public ChallengeStartedMessage(GSData lData) : base(lData) { }
		public _Challenge Challenge { get { GSData lData = response.GetGSData("challenge"); return lData == null ? null : new _Challenge(lData); } }

		public class _Challenge : GSChallengeView<_Challenge._PlayerDetail>
		{
			public _Challenge(GSData lData) : base(lData) { }

			public class _PlayerDetail : GSPlayerDetailView
			{
				public _PlayerDetail(GSData lData) : base(lData) { }
			}
		}
	}

	public class ChallengeDeclinedMessage : GSMessage
	{
		public static Action<ChallengeDeclinedMessage> Listener;

		public ChallengeDeclinedMessage(GSData lData) : base(lData) { }
		public _Challenge Challenge { get { GSData lData = response.GetGSData("challenge"); return lData == null ? null : new _Challenge(lData); } }

		public class _Challenge : GSChallengeView<_Challenge._PlayerDetail>
		{
			public _Challenge(GSData lData) : base(lData) { }

			public class _PlayerDetail : GSPlayerDetailView
			{
				public _PlayerDetail(GSData lData) : base(lData) { }
			}
		}
	}

	public class ChallengeWithdrawnMessage : GSMessage
	{
		public static Action<ChallengeWithdrawnMessage> Listener;

		public ChallengeWithdrawnMessage(GSData lData) : base(lData) { }
		public _Challenge Challenge { get { GSData lData = response.GetGSData("challenge"); return lData == null ? null : new _Challenge(lData); } }

		public class _Challenge : GSChallengeView<_Challenge._PlayerDetail>
		{
			public _Challenge(GSData lData) : base(lData) { }

			public class _PlayerDetail : GSPlayerDetailView
			{
				public _PlayerDetail(GSData lData) : base(lData) { }
			}
		}
	}

	public class ChallengeWonMessage : GSMessage
	{
		public static Action<ChallengeWonMessage> Listener;

		public ChallengeWonMessage(GSData lData) : base(lData) { }
		public _Challenge Challenge { get { GSData lData = response.GetGSData("challenge"); return lData == null ? null : new _Challenge(lData); } }

		public class _Challenge : GSChallengeView<_Challenge._PlayerDetail>
		{
			public _Challenge(GSData lData) : base(lData) { }

			public class _PlayerDetail : GSPlayerDetailView
			{
				public _PlayerDetail(GSData lData) : base(lData) { }
			}
		}
	}

	public class ChallengeLostMessage : GSMessage
	{
		public static Action<ChallengeLostMessage> Listener;

		public ChallengeLostMessage(GSData lData) : base(lData) { }
		public _Challenge Challenge { get { GSData lData = response.GetGSData("challenge"); return lData == null ? null : new _Challenge(lData); } }

		public class _Challenge : GSChallengeView<_Challenge._PlayerDetail>
		{
			public _Challenge(GSData lData) : base(lData) { }

			public class _PlayerDetail : GSPlayerDetailView
			{
				public _PlayerDetail(GSData lData) : base(lData) { }
			}
		}
	}

	public class ChallengeDrawnMessage : GSMessage
	{
		public static Action<ChallengeDrawnMessage> Listener;

		public ChallengeDrawnMessage(GSData lData) : base(lData) { }
		public _Challenge Challenge { get { GSData lData = response.GetGSData("challenge"); return lData == null ? null : new _Challenge(lData); } }

		public class _Challenge : GSChallengeView<_Challenge._PlayerDetail>
		{
			public _Challenge(GSData lData) : base(lData) { }

			public class _PlayerDetail : GSPlayerDetailView
			{
				public _PlayerDetail(GSData lData) : base(lData) { }
			}
		}
	}

	public class ChallengeExpiredMessage : GSMessage
	{
		public static Action<ChallengeExpiredMessage> Listener;

		public ChallengeExpiredMessage(GSData lData) : base(lData) { }
		public _Challenge Challenge { get { GSData lData = response.GetGSData("challenge"); return lData == null ? null : new _Challenge(lData); } }

		public class _Challenge : GSChallengeView<_Challenge._PlayerDetail>
		{
			public _Challenge(GSData lData) : base(lData) { }

			public class _PlayerDetail : GSPlayerDetailView
			{
				public _PlayerDetail(GSData lData) : base(lData) { }
			}
		}
	}

	public class ChallengeLapsedMessage : GSMessage
	{
		public static Action<ChallengeLapsedMessage> Listener;

		public ChallengeLapsedMessage(GSData lData) : base(lData) { }
		public _Challenge Challenge { get { GSData lData = response.GetGSData("challenge"); return lData == null ? null : new _Challenge(lData); } }

		public class _Challenge : GSChallengeView<_Challenge._PlayerDetail>
		{
			public _Challenge(GSData lData) : base(lData) { }

			public class _PlayerDetail : GSPlayerDetailView
			{
				public _PlayerDetail(GSData lData) : base(lData) { }
			}
		}
	}
}
