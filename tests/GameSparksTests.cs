/*
 * Exercises the GameSparks sign-in, time sync, player data, matchmaking and realtime packet code
 * against GSServer, whose players, clock, availability and received requests the tests set and
 * read. Most tests build the scene objects with MakeManager and sign in through the
 * AuthenticationManager. They then pump frames with Engine.RunUntil until a callback sets a
 * captured flag; a false return from RunUntil fails the assertion instead of leaving the test
 * waiting. The last three tests use no sign-in: two join two channels to one session and send
 * between them, and the third serialises packets straight into RTData and parses them back.
 */
using System;
using System.Collections.Generic;
using BriviRix.FixedMath;
using BriviRix.RTDataParsers;
using Fenmevo.Authentication;
using Fenmevo.GameSparks.Authentication;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using Xunit;

public class GameSparksTests
{
	/// <summary>
	/// xUnit makes a new instance for every test, so both resets run before each test and what one
	/// test changes in the engine or server doesn't reach the next.
	/// </summary>
	public GameSparksTests()
	{
		Engine.Reset();
		GSServer.Reset();
	}

	/// <summary>What the scene holds for sign-in: the GameSparksManager object with its modules, the
	/// metrics and the AuthenticationManager with the device module.</summary>
	private static GameSparksManager MakeManager()
	{
		new GameObject("Metrics").AddComponent<BrivaRo.Metrics.FenmevoMetrics>();
		AuthenticationManager lAuthentication = new GameObject("Authentication").AddComponent<AuthenticationManager>();
		// The serialized module list is private, so it is written by reflection; with only the
		// device module in it, sign-in goes through device authentication.
		MainSceneBoot.Set(lAuthentication, "m_AuthModules", new BaseAuthModule[] { ScriptableObject.CreateInstance<DeviceAuthModule>() });
		// GSTime and GSMatchmaking go on the same object as GameSparksManager, where the tests
		// later find them with GetModule.
		GameObject lObject = new GameObject("GameSparksManager");
		lObject.AddComponent<GSTime>();
		lObject.AddComponent<GSMatchmaking>();
		return lObject.AddComponent<GameSparksManager>();
	}

	/// <summary>Signs in as LoadingTask_Connection does and returns the answer it gets.</summary>
	private static AuthenticationResponse Authenticate()
	{
		GSRequestData lRequestData = new GSRequestData();
		lRequestData.AddString("language", "English");
		bool lAnswered = false;
		object lResult = null;
		// The answer can come on a later frame, so the callback only records it and RunUntil pumps
		// frames until the flag is set.
		SingletonMonoBehaviour<AuthenticationManager>.Instance.Authenticate(lRequestData, lResponse =>
		{
			lAnswered = true;
			lResult = lResponse;
		});
		Assert.True(Engine.RunUntil(() => lAnswered, 10));
		// The result is held as object inside the lambda and cast only here, after the wait has
		// confirmed an answer arrived.
		return (AuthenticationResponse)lResult;
	}

	/// <summary>
	/// For tests that only need a signed-in player; a failed sign-in fails the test at this point
	/// rather than in a later step.
	/// </summary>
	private static void SignIn()
	{
		Assert.False(Authenticate().HasErrors);
	}

	[Fact]
	public void DeviceSignInGivesAPlayerIdKeptForTheDevice()
	{
		GameSparksManager lManager = MakeManager();
		AuthenticationResponse lResponse = Authenticate();
		Assert.False(lResponse.HasErrors);
		string lUserId = lManager.authenticationData.UserId;
		Assert.False(string.IsNullOrEmpty(lUserId));
		// A new player here is the baseline: the second sign-in must report the same player as not
		// new.
		Assert.Equal(true, lResponse.NewPlayer);

		// The next session signs in with the device id the first one kept.
		string lDeviceId = GSServer.LocalDeviceId;
		// The current device id is changed, so the second sign-in can reach the same player only
		// through the id the first session kept. The finally block restores the id even if the
		// sign-in throws.
		GSServer.LocalDeviceId = "another-device";
		try
		{
			lResponse = Authenticate();
		}
		finally
		{
			GSServer.LocalDeviceId = lDeviceId;
		}
		Assert.Equal(lUserId, lManager.authenticationData.UserId);
		Assert.Equal(false, lResponse.NewPlayer);
	}

	[Fact]
	public void DeviceSignInErrorReachesTheCallerWithoutSigningIn()
	{
		GameSparksManager lManager = MakeManager();
		// The server is made unavailable before sign-in, so the error has to come back through the
		// callback while authenticationData stays null and GS stays signed out.
		GSServer.SetAvailable(false);
		AuthenticationResponse lResponse = Authenticate();
		Assert.True(lResponse.HasErrors);
		Assert.Null(lManager.authenticationData);
		Assert.False(GS.Authenticated);
	}

	[Fact]
	public void ServerTimeIsSynchronisedThroughGSTime()
	{
		GSServer.Clock = () => DateTime.UtcNow.AddHours(1);
		GameSparksManager lManager = MakeManager();
		SignIn();
		GSTime lTime = lManager.GetModule<GSTime>();
		bool lUpdated = false;
		// The event is static, so the handler also checks that the update came from this manager's
		// module.
		Action<GSTime> lOnUpdated = lUpdatedTime => lUpdated = lUpdatedTime == lTime;
		GSTime.OnServerTimeUpdated += lOnUpdated;
		try
		{
			Assert.True(lTime.TrySync());
			Assert.True(Engine.RunUntil(() => lUpdated, 10));
		}
		finally
		{
			// The handler is removed in finally because the static event outlives this test's
			// objects.
			GSTime.OnServerTimeUpdated -= lOnUpdated;
		}
		Assert.InRange(lTime.ServerTimestamp - GSTime.Convert(DateTime.UtcNow), 3600000 - 2000, 3600000 + 2000);
	}

	[Fact]
	public void TimeSyncNeedsASignedInPlayer()
	{
		GSTime lTime = MakeManager().GetModule<GSTime>();
		Assert.False(lTime.TrySync());
		// Frames run after the refused sync give any request time to go out before the check that
		// no TimeSync event arrived.
		Engine.RunFrames(3);
		Assert.DoesNotContain(GSServer.Received, lRequest => lRequest.GetString("eventKey") == "TimeSync");
	}

	[Fact]
	public void ServerPlayerDataIsReadBackOnTheNextLoad()
	{
		MakeManager();
		SignIn();
		ServerData.ServerData<ServerData.PlayerDataV2> lSaved = new ServerData.ServerData<ServerData.PlayerDataV2>();
		lSaved.Data.MatchesPlayedCount = 3;
		lSaved.Data.FTUXProgress["Intro"] = "Step2";
		bool lDone = false;
		// Saving and then loading into a separate instance shows the data comes back through the
		// server and not from the object that saved it.
		lSaved.Save(lData => lDone = true);
		Assert.True(Engine.RunUntil(() => lDone, 10));

		ServerData.ServerData<ServerData.PlayerDataV2> lLoaded = null;
		new ServerData.ServerData<ServerData.PlayerDataV2>().Load(lData => lLoaded = lData);
		Assert.True(Engine.RunUntil(() => lLoaded != null, 10));
		Assert.Equal(3, lLoaded.Data.MatchesPlayedCount);
		Assert.Equal("Step2", lLoaded.Data.FTUXProgress["Intro"]);
	}

	[Fact]
	public void ServerPlayerDataStartsFreshAndFailsToLoadSignedOut()
	{
		ServerData.ServerData<ServerData.PlayerDataV2> lFresh = new ServerData.ServerData<ServerData.PlayerDataV2>();
		bool lAnswered = false;
		// lLoaded starts out as lFresh, so the null check shows that the callback really passed
		// null and wasn't just skipped.
		ServerData.ServerData<ServerData.PlayerDataV2> lLoaded = lFresh;
		lFresh.Load(lData => { lAnswered = true; lLoaded = lData; });
		Assert.True(Engine.RunUntil(() => lAnswered, 10));
		Assert.Null(lLoaded);

		MakeManager();
		SignIn();
		// The same instance loads again after sign-in and gets the defaults of a player with no
		// saved data.
		lFresh.Load(lData => lLoaded = lData);
		Assert.True(Engine.RunUntil(() => lLoaded != null, 10));
		Assert.False(lLoaded.Data.TrainingCampCompleted);
		Assert.Empty(lLoaded.Data.FTUXProgress);
	}

	[Fact]
	public void MatchmakingAnswersNoOpponent()
	{
		GameSparksManager lManager = MakeManager();
		SignIn();
		bool lAnswered = false;
		GSRealtimeChannel lChannel = null;
		// The error starts as "none", so a null afterwards proves the callback passed null for it.
		string lError = "none";
		lManager.GetModule<GSMatchmaking>().FindMatch("StandardMatch", (lFoundChannel, lFoundError) =>
		{
			lAnswered = true;
			lChannel = lFoundChannel;
			lError = lFoundError;
		}, 10, "League1");
		Assert.True(Engine.RunUntil(() => lAnswered, 10));
		Assert.Null(lChannel);
		Assert.Null(lError);
	}

	[Fact]
	public void MatchmakingErrorReachesTheCaller()
	{
		GameSparksManager lManager = MakeManager();
		SignIn();
		// Every matchmaking request now throws, and the error text passed to the caller must still
		// carry the code.
		GSServer.OnRequest(".MatchmakingRequest", lRequest => { throw new GSServerException("match", "NO_SKILL_BRACKET"); });
		string lError = null;
		lManager.GetModule<GSMatchmaking>().FindMatch("StandardMatch", (lFoundChannel, lFoundError) => lError = lFoundError);
		Assert.True(Engine.RunUntil(() => lError != null, 10));
		Assert.Contains("NO_SKILL_BRACKET", lError);
	}

	private static GSRealtimeChannel Join(RealtimeSessionInfo lSession)
	{
		// Each channel gets its own GameObject, named after the match id, and is initialised with
		// the session before it connects.
		GSRealtimeChannel lChannel = new GameObject("Channel_" + lSession.matchID).AddComponent<GSRealtimeChannel>();
		lChannel.InitializeChannel(lSession);
		lChannel.Connect();
		return lChannel;
	}

	[Fact]
	public void RealtimePacketIsReadBackThroughItsParser()
	{
		RealtimeSessionInfo lSession = new RealtimeSessionInfo("127.0.0.1", 5000, "token", "match1", new List<RealtimeSessionInfo.RTPlayer>());
		GSRealtimeChannel lSender = Join(lSession);
		GSRealtimeChannel lReceiver = Join(lSession);
		Assert.True(Engine.RunUntil(() => lSender.isReady && lReceiver.isReady, 10));
		RTData_OpPing lReceived = null;
		// The handler is set after both channels are ready and before the send. Op code 1009 is
		// the same in both places, so the ping is routed to it.
		lReceiver.SetPacketHandler(1009, lPacket => lReceived = new RTData_OpPing(lPacket.Data));

		RTData_OpPing lPing = new RTData_OpPing();
		lPing.PingId = 7;
		lPing.DebugStatusData = new RTData_DebugStatusData { CurrentState = 3, ConnectedPlayers = "A,B" };
		lSender.SendData(1009, lPing.ToRTData());

		Assert.True(Engine.RunUntil(() => lReceived != null, 10));
		Assert.Equal(7, lReceived.PingId);
		Assert.Equal(3, lReceived.DebugStatusData.CurrentState);
		Assert.Equal("A,B", lReceived.DebugStatusData.ConnectedPlayers);
	}
	[Fact]
	public void ArrayOfParsedObjectsTravelsInOnePacket()
	{
		RealtimeSessionInfo lSession = new RealtimeSessionInfo("127.0.0.1", 5001, "token", "match2", new List<RealtimeSessionInfo.RTPlayer>());
		GSRealtimeChannel lSender = Join(lSession);
		GSRealtimeChannel lReceiver = Join(lSession);
		Assert.True(Engine.RunUntil(() => lSender.isReady && lReceiver.isReady, 10));
		RTData_OpTauntData[] lReceived = null;
		// Each element is rebuilt by the factory; the later check on 2 and 5 also shows that the
		// order is kept.
		lReceiver.SetPacketHandler(1010, lPacket => lReceived = BrivaRo.GSRTParser.UnpackArrayOfObjects(lPacket.Data, lData => new RTData_OpTauntData(lData)));

		RTData_OpTauntData[] lTaunts = { new RTData_OpTauntData { TauntIndex = 2 }, new RTData_OpTauntData { TauntIndex = 5 } };
		lSender.SendData(1010, BrivaRo.GSRTParser.PackArrayOfObjects(lTaunts));

		Assert.True(Engine.RunUntil(() => lReceived != null, 10));
		Assert.Equal(new[] { 2, 5 }, Array.ConvertAll(lReceived, lTaunt => lTaunt.TauntIndex));
	}

	[Fact]
	public void NudgeAndPhysicsStatePacketsAreReadBackWhole()
	{
		FpVector2 lForce = new FpVector2((FpValue)0.5, (FpValue)(-2));
		MultipleNudgeDataPacketParameters lNudges = new MultipleNudgeDataPacketParameters();
		lNudges.AddNudge(1, 3, lForce, true);
		GameSparks.RT.RTData lNudgeData = new GameSparks.RT.RTData();
		GameSparks.RT.RTData[] lEntries = null;
		RTDataPacketUtil.SerialiseMultipleNudgeData(lNudgeData, lNudges, ref lEntries);
		MultipleNudgeDataPacket lNudgePacket = new MultipleNudgeDataPacket();

		// TryReceive parses the RTData written above; the single nudge has to match all four
		// fields at once through the tuple comparison.
		Assert.True(lNudgePacket.TryReceive(lNudgeData));
		NudgeData lNudge = Assert.Single(lNudgePacket.parameters.nudges);
		Assert.Equal((1, 3, true, lForce), (lNudge.teamIndex, lNudge.puckIndex, lNudge.jump, lNudge.force));

		PhysicsStateDataPacketParameters lState = new PhysicsStateDataPacketParameters();
		lState.physicsState.positionBall = lForce;
		lState.physicsState.rotationBall = (FpValue)1.5;
		// Entries at indices 4 and 2 get non-default values, so the read-back shows that array
		// slots keep their positions.
		lState.physicsState.positionsTeamB[4] = new FpVector2((FpValue)3, (FpValue)4);
		lState.physicsState.rotationsTeamA[2] = (FpValue)0.25;
		GameSparks.RT.RTData lStateData = new GameSparks.RT.RTData();
		RTDataPacketUtil.SerialisePhysicsState(1, lStateData, lState, new GameSparks.RT.RTData());
		PhysicsStateDataPacket lStatePacket = new PhysicsStateDataPacket();

		Assert.True(lStatePacket.TryReceive(lStateData));
		PhysicsStateData lRead = lStatePacket.parameters.physicsState;
		Assert.Equal((lForce, (FpValue)1.5), (lRead.positionBall, lRead.rotationBall));
		Assert.Equal(new FpVector2((FpValue)3, (FpValue)4), lRead.positionsTeamB[4]);
		Assert.Equal((FpValue)0.25, lRead.rotationsTeamA[2]);
	}
}
