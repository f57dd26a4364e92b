// Stand-in for GameSparks (Unity SDK, GameSparks.Api.Responses / Types): typed views over the backend's
// JSON replies (errors under "error", script data under "scriptData").
using System;
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Types;

namespace GameSparks.Api.Responses
{
	public class AuthenticationResponse : GSTypedResponse
	{
		public AuthenticationResponse(GSData lData) : base(lData) { }
		public string AuthToken { get { return response.GetString("authToken"); } }
		public string DisplayName { get { return response.GetString("displayName"); } }
		public bool? NewPlayer { get { return response.GetBoolean("newPlayer"); } }
		public string UserId { get { return response.GetString("userId"); } }
		public GSData SwitchSummary { get { return response.GetGSData("switchSummary"); } }
	}

	public class LogEventResponse : GSTypedResponse
	{
		public LogEventResponse(GSData lData) : base(lData) { }
	}

	public class ChangeUserDetailsResponse : GSTypedResponse
	{
		public ChangeUserDetailsResponse(GSData lData) : base(lData) { }
	}

	public class SocialDisconnectResponse : GSTypedResponse
	{
		public SocialDisconnectResponse(GSData lData) : base(lData) { }
	}

	public class MatchmakingResponse : GSTypedResponse
	{
		public MatchmakingResponse(GSData lData) : base(lData) { }
	}

	public class AnalyticsResponse : GSTypedResponse
	{
		public AnalyticsResponse(GSData lData) : base(lData) { }
	}

	public class BuyVirtualGoodResponse : GSTypedResponse
	{
		public BuyVirtualGoodResponse(GSData lData) : base(lData) { }
	}

	public class ConsumeVirtualGoodResponse : GSTypedResponse
	{
		public ConsumeVirtualGoodResponse(GSData lData) : base(lData) { }
	}

	public class GetTeamResponse : GSTypedResponse
	{
		public GetTeamResponse(GSData lData) : base(lData) { }
	}

	public class ListTeamsResponse : GSTypedResponse
	{
		public ListTeamsResponse(GSData lData) : base(lData) { }
	}

	public class DropTeamResponse : GSTypedResponse
	{
		public DropTeamResponse(GSData lData) : base(lData) { }
	}

	public class ListTeamChatResponse : GSTypedResponse
	{
		public ListTeamChatResponse(GSData lData) : base(lData) { }
	}

	public class SendTeamChatMessageResponse : GSTypedResponse
	{
		public SendTeamChatMessageResponse(GSData lData) : base(lData) { }
	}

	public class AcceptChallengeResponse : GSTypedResponse
	{
		public AcceptChallengeResponse(GSData lData) : base(lData) { }
	}

	public class DeclineChallengeResponse : GSTypedResponse
	{
		public DeclineChallengeResponse(GSData lData) : base(lData) { }
	}

	public class WithdrawChallengeResponse : GSTypedResponse
	{
		public WithdrawChallengeResponse(GSData lData) : base(lData) { }
	}

	public class CreateTeamResponse : GSTypedResponse
	{
		public CreateTeamResponse(GSData lData) : base(lData) { }
		public string TeamId { get { return response.GetString("teamId"); } }
	}

	public class JoinTeamResponse : GSTypedResponse
	{
		public JoinTeamResponse(GSData lData) : base(lData) { }
		public string TeamId { get { return response.GetString("teamId"); } }
	}

	public class LeaveTeamResponse : GSTypedResponse
	{
		public LeaveTeamResponse(GSData lData) : base(lData) { }
		public string TeamId { get { return response.GetString("teamId"); } }
	}

	public class GetMyTeamsResponse : GSTypedResponse
	{
		public GetMyTeamsResponse(GSData lData) : base(lData) { }
		public GSEnumerable<Team> Teams { get { return List("teams", lData => new Team(lData)); } }
	}

	public class CreateChallengeResponse : GSTypedResponse
	{
		public CreateChallengeResponse(GSData lData) : base(lData) { }
		public string ChallengeInstanceId { get { return response.GetString("challengeInstanceId"); } }
	}

	public class ListChallengeResponse : GSTypedResponse
	{
		public ListChallengeResponse(GSData lData) : base(lData) { }
		public GSEnumerable<_Challenge> ChallengeInstances { get { return List("challengeInstances", lData => new _Challenge(lData)); } }

		public class _Challenge : GSChallengeView<_Challenge._PlayerDetail>
		{
			public _Challenge(GSData lData) : base(lData) { }

			public class _PlayerDetail : GSPlayerDetailView
			{
				public _PlayerDetail(GSData lData) : base(lData) { }
			}
		}
	}

	public class ListVirtualGoodsResponse : GSTypedResponse
	{
		public ListVirtualGoodsResponse(GSData lData) : base(lData) { }
		public GSEnumerable<_VirtualGood> VirtualGoods { get { return List("virtualGoods", lData => new _VirtualGood(lData)); } }

		/// <summary>
		/// Only these virtual good fields can be read through this stub; the SDK's virtual good
		/// type exposes more fields than these.
		/// </summary>
		public class _VirtualGood : GSTypedResponse
		{
			public _VirtualGood(GSData lData) : base(lData) { }
			public string ShortCode { get { return response.GetString("shortCode"); } }
			public string Name { get { return response.GetString("name"); } }
			public string Description { get { return response.GetString("description"); } }
			public string Tags { get { return response.GetString("tags"); } }
			public string GooglePlayProductId { get { return response.GetString("googlePlayProductId"); } }
			public string IosAppStoreProductId { get { return response.GetString("iosAppStoreProductId"); } }
			public GSData CurrencyCosts { get { return response.GetGSData("currencyCosts"); } }
			public GSEnumerable<_BundledGood> BundledGoods { get { return List("bundledGoods", lData => new _BundledGood(lData)); } }

			public class _BundledGood : GSTypedResponse
			{
				public _BundledGood(GSData lData) : base(lData) { }
				public string ShortCode { get { return response.GetString("shortCode"); } }
				public int? Qty { get { return response.GetInt("qty"); } }
			}
		}
	}
}

namespace GameSparks.Api.Types
{
	public class Team : GSTypedResponse
	{
		public Team(GSData lData) : base(lData) { }
		public string TeamId { get { return response.GetString("teamId"); } }
	}
}
