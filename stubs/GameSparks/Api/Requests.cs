// Stand-in for GameSparks (Unity SDK, GameSparks.Api.Requests): the standard requests the game sends,
// each a fluent builder of the request JSON; Send hands it to the in-process backend (GSServer).
using System;
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
	{
		public LogEventRequest() : base(".LogEventRequest")
		{
		}

		public LogEventRequest SetEventKey(string value) { return Set("eventKey", value); }
		public LogEventRequest SetEventAttribute(string key, string value) { return Set(key, value); }
		public LogEventRequest SetEventAttribute(string key, long value) { return Set(key, value); }
	}

	public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
	{
		public DeviceAuthenticationRequest() : base(".DeviceAuthenticationRequest")
		{
			request.AddString("deviceId", GSServer.LocalDeviceId);
			// The device OS is always sent as "ANDROID" in this stub, whatever platform runs it,
			// and the device id comes from GSServer.LocalDeviceId; the SDK's request fills both
			// from the platform it runs on.
			request.AddString("deviceOS", "ANDROID");
		}
	}

	public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
	{
		public AuthenticationRequest() : base(".AuthenticationRequest")
		{
		}

		public AuthenticationRequest SetUserName(string value) { return Set("userName", value); }
		public AuthenticationRequest SetPassword(string value) { return Set("password", value); }
	}

	public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
	{
		public FacebookConnectRequest() : base(".FacebookConnectRequest")
		{
		}

		public FacebookConnectRequest SetAccessToken(string value) { return Set("accessToken", value); }
		public FacebookConnectRequest SetCode(string value) { return Set("code", value); }
		public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool value) { return Set("doNotLinkToCurrentPlayer", value); }
		public FacebookConnectRequest SetErrorOnSwitch(bool value) { return Set("errorOnSwitch", value); }
		public FacebookConnectRequest SetSwitchIfPossible(bool value) { return Set("switchIfPossible", value); }
		public FacebookConnectRequest SetSyncDisplayName(bool value) { return Set("syncDisplayName", value); }
	}

	public class GooglePlayConnectRequest : GSTypedRequest<GooglePlayConnectRequest, AuthenticationResponse>
	{
		public GooglePlayConnectRequest() : base(".GooglePlayConnectRequest")
		{
		}

		public GooglePlayConnectRequest SetCode(string value) { return Set("code", value); }
		public GooglePlayConnectRequest SetDisplayName(string value) { return Set("displayName", value); }
		public GooglePlayConnectRequest SetRedirectUri(string value) { return Set("redirectUri", value); }
		public GooglePlayConnectRequest SetSwitchIfPossible(bool value) { return Set("switchIfPossible", value); }
	}

	public class GameCenterConnectRequest : GSTypedRequest<GameCenterConnectRequest, AuthenticationResponse>
	{
		public GameCenterConnectRequest() : base(".GameCenterConnectRequest")
		{
		}

		public GameCenterConnectRequest SetDisplayName(string value) { return Set("displayName", value); }
		public GameCenterConnectRequest SetExternalPlayerId(string value) { return Set("externalPlayerId", value); }
		public GameCenterConnectRequest SetPublicKeyUrl(string value) { return Set("publicKeyUrl", value); }
		public GameCenterConnectRequest SetSalt(string value) { return Set("salt", value); }
		public GameCenterConnectRequest SetSignature(string value) { return Set("signature", value); }
		public GameCenterConnectRequest SetSwitchIfPossible(bool value) { return Set("switchIfPossible", value); }
		public GameCenterConnectRequest SetTimestamp(long value) { return Set("timestamp", value); }
	}

	public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
	{
		public ChangeUserDetailsRequest() : base(".ChangeUserDetailsRequest")
		{
		}

		public ChangeUserDetailsRequest SetUserName(string value) { return Set("userName", value); }
		public ChangeUserDetailsRequest SetNewPassword(string value) { return Set("newPassword", value); }
	}

	public class SocialDisconnectRequest : GSTypedRequest<SocialDisconnectRequest, SocialDisconnectResponse>
	{
		public SocialDisconnectRequest() : base(".SocialDisconnectRequest")
		{
		}

		public SocialDisconnectRequest SetSystemId(string value) { return Set("systemId", value); }
	}

	public class MatchmakingRequest : GSTypedRequest<MatchmakingRequest, MatchmakingResponse>
	{
		public MatchmakingRequest() : base(".MatchmakingRequest")
		{
		}

		public MatchmakingRequest SetAction(string value) { return Set("action", value); }
		public MatchmakingRequest SetMatchData(GSData value) { return Set("matchData", value); }
		public MatchmakingRequest SetMatchGroup(string value) { return Set("matchGroup", value); }
		public MatchmakingRequest SetMatchShortCode(string value) { return Set("matchShortCode", value); }
		public MatchmakingRequest SetParticipantData(GSData value) { return Set("participantData", value); }
		public MatchmakingRequest SetSkill(long value) { return Set("skill", value); }
	}

	public class ListVirtualGoodsRequest : GSTypedRequest<ListVirtualGoodsRequest, ListVirtualGoodsResponse>
	{
		public ListVirtualGoodsRequest() : base(".ListVirtualGoodsRequest")
		{
		}

		public ListVirtualGoodsRequest SetTags(List<string> value) { return Set("tags", value); }
	}

	public class BuyVirtualGoodsRequest : GSTypedRequest<BuyVirtualGoodsRequest, BuyVirtualGoodResponse>
	{
		public BuyVirtualGoodsRequest() : base(".BuyVirtualGoodsRequest")
		{
		}

		public BuyVirtualGoodsRequest SetCurrencyShortCode(string value) { return Set("currencyShortCode", value); }
		public BuyVirtualGoodsRequest SetQuantity(long value) { return Set("quantity", value); }
		public BuyVirtualGoodsRequest SetShortCode(string value) { return Set("shortCode", value); }
	}

	public class ConsumeVirtualGoodRequest : GSTypedRequest<ConsumeVirtualGoodRequest, ConsumeVirtualGoodResponse>
	{
		public ConsumeVirtualGoodRequest() : base(".ConsumeVirtualGoodRequest")
		{
		}

		public ConsumeVirtualGoodRequest SetQuantity(long value) { return Set("quantity", value); }
		public ConsumeVirtualGoodRequest SetShortCode(string value) { return Set("shortCode", value); }
	}

	public class GooglePlayBuyGoodsRequest : GSTypedRequest<GooglePlayBuyGoodsRequest, BuyVirtualGoodResponse>
	{
		public GooglePlayBuyGoodsRequest() : base(".GooglePlayBuyGoodsRequest")
		{
		}

		public GooglePlayBuyGoodsRequest SetSignature(string value) { return Set("signature", value); }
		public GooglePlayBuyGoodsRequest SetSignedData(string value) { return Set("signedData", value); }
	}

	public class AnalyticsRequest : GSTypedRequest<AnalyticsRequest, AnalyticsResponse>
	{
		public AnalyticsRequest() : base(".AnalyticsRequest")
		{
		}

		public AnalyticsRequest SetKey(string value) { return Set("key", value); }
		public AnalyticsRequest SetData(GSData value) { return Set("data", value); }
	}

	public class CreateTeamRequest : GSTypedRequest<CreateTeamRequest, CreateTeamResponse>
	{
		public CreateTeamRequest() : base(".CreateTeamRequest")
		{
		}

		public CreateTeamRequest SetTeamId(string value) { return Set("teamId", value); }
		public CreateTeamRequest SetTeamName(string value) { return Set("teamName", value); }
		public CreateTeamRequest SetTeamType(string value) { return Set("teamType", value); }
	}

	public class GetMyTeamsRequest : GSTypedRequest<GetMyTeamsRequest, GetMyTeamsResponse>
	{
		public GetMyTeamsRequest() : base(".GetMyTeamsRequest")
		{
		}

		public GetMyTeamsRequest SetOwnedOnly(bool value) { return Set("ownedOnly", value); }
		public GetMyTeamsRequest SetTeamTypes(List<string> value) { return Set("teamTypes", value); }
	}

	public class GetTeamRequest : GSTypedRequest<GetTeamRequest, GetTeamResponse>
	{
		public GetTeamRequest() : base(".GetTeamRequest")
		{
		}

		public GetTeamRequest SetOwnerId(string value) { return Set("ownerId", value); }
		public GetTeamRequest SetTeamId(string value) { return Set("teamId", value); }
		public GetTeamRequest SetTeamType(string value) { return Set("teamType", value); }
	}

	public class ListTeamsRequest : GSTypedRequest<ListTeamsRequest, ListTeamsResponse>
	{
		public ListTeamsRequest() : base(".ListTeamsRequest")
		{
		}

		public ListTeamsRequest SetEntryCount(long value) { return Set("entryCount", value); }
		public ListTeamsRequest SetOffset(long value) { return Set("offset", value); }
		public ListTeamsRequest SetTeamNameFilter(string value) { return Set("teamNameFilter", value); }
		public ListTeamsRequest SetTeamTypeFilter(string value) { return Set("teamTypeFilter", value); }
	}

	public class JoinTeamRequest : GSTypedRequest<JoinTeamRequest, JoinTeamResponse>
	{
		public JoinTeamRequest() : base(".JoinTeamRequest")
		{
		}

		public JoinTeamRequest SetOwnerId(string value) { return Set("ownerId", value); }
		public JoinTeamRequest SetTeamId(string value) { return Set("teamId", value); }
		public JoinTeamRequest SetTeamType(string value) { return Set("teamType", value); }
	}

	public class DropTeamRequest : GSTypedRequest<DropTeamRequest, DropTeamResponse>
	{
		public DropTeamRequest() : base(".DropTeamRequest")
		{
		}

		public DropTeamRequest SetTeamId(string value) { return Set("teamId", value); }
	}

	public class LeaveTeamRequest : GSTypedRequest<LeaveTeamRequest, LeaveTeamResponse>
	{
		public LeaveTeamRequest() : base(".LeaveTeamRequest")
		{
		}

		public LeaveTeamRequest SetOwnerId(string value) { return Set("ownerId", value); }
		public LeaveTeamRequest SetTeamId(string value) { return Set("teamId", value); }
		public LeaveTeamRequest SetTeamType(string value) { return Set("teamType", value); }
	}

	public class ListTeamChatRequest : GSTypedRequest<ListTeamChatRequest, ListTeamChatResponse>
	{
		public ListTeamChatRequest() : base(".ListTeamChatRequest")
		{
		}

		public ListTeamChatRequest SetEntryCount(long value) { return Set("entryCount", value); }
		public ListTeamChatRequest SetOffset(long value) { return Set("offset", value); }
		public ListTeamChatRequest SetOwnerId(string value) { return Set("ownerId", value); }
		public ListTeamChatRequest SetTeamId(string value) { return Set("teamId", value); }
		public ListTeamChatRequest SetTeamType(string value) { return Set("teamType", value); }
	}

	public class SendTeamChatMessageRequest : GSTypedRequest<SendTeamChatMessageRequest, SendTeamChatMessageResponse>
	{
		public SendTeamChatMessageRequest() : base(".SendTeamChatMessageRequest")
		{
		}

		public SendTeamChatMessageRequest SetMessage(string value) { return Set("message", value); }
		public SendTeamChatMessageRequest SetOwnerId(string value) { return Set("ownerId", value); }
		public SendTeamChatMessageRequest SetTeamId(string value) { return Set("teamId", value); }
		public SendTeamChatMessageRequest SetTeamType(string value) { return Set("teamType", value); }
	}

	public class CreateChallengeRequest : GSTypedRequest<CreateChallengeRequest, CreateChallengeResponse>
	{
		public CreateChallengeRequest() : base(".CreateChallengeRequest")
		{
		}

		public CreateChallengeRequest SetAccessType(string value) { return Set("accessType", value); }
		public CreateChallengeRequest SetChallengeShortCode(string value) { return Set("challengeShortCode", value); }
		public CreateChallengeRequest SetEndTime(DateTime value) { return Set("endTime", value); }
		public CreateChallengeRequest SetMaxPlayers(long value) { return Set("maxPlayers", value); }
		public CreateChallengeRequest SetMinPlayers(long value) { return Set("minPlayers", value); }
		public CreateChallengeRequest SetUsersToChallenge(List<string> value) { return Set("usersToChallenge", value); }
	}

	public class AcceptChallengeRequest : GSTypedRequest<AcceptChallengeRequest, AcceptChallengeResponse>
	{
		public AcceptChallengeRequest() : base(".AcceptChallengeRequest")
		{
		}

		public AcceptChallengeRequest SetChallengeInstanceId(string value) { return Set("challengeInstanceId", value); }
	}

	public class DeclineChallengeRequest : GSTypedRequest<DeclineChallengeRequest, DeclineChallengeResponse>
	{
		public DeclineChallengeRequest() : base(".DeclineChallengeRequest")
		{
		}

		public DeclineChallengeRequest SetChallengeInstanceId(string value) { return Set("challengeInstanceId", value); }
	}

	public class WithdrawChallengeRequest : GSTypedRequest<WithdrawChallengeRequest, WithdrawChallengeResponse>
	{
		public WithdrawChallengeRequest() : base(".WithdrawChallengeRequest")
		{
		}

		public WithdrawChallengeRequest SetChallengeInstanceId(string value) { return Set("challengeInstanceId", value); }
	}

	public class ListChallengeRequest : GSTypedRequest<ListChallengeRequest, ListChallengeResponse>
	{
		public ListChallengeRequest() : base(".ListChallengeRequest")
		{
		}

		public ListChallengeRequest SetShortCode(string value) { return Set("shortCode", value); }
		public ListChallengeRequest SetStates(List<string> value) { return Set("states", value); }
	}
}
