using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BriviRix;
using BriviRix.FixedMath;
using BriviRix.LocalServer;
using BriviRix.Physics2D;
using BriviRix.Visual;
using GameStates;
using UnityEngine;
using Xunit;

/// <summary>
/// A whole match without menus, started as FtuxLobbyMatch and BotStandardLobbyMatch start it: a
/// LocalServer.Server, a MatchSocket_Local on it and a Match, stepped each frame as LobbyMatch does.
/// </summary>
public class MatchTests
{
	public MatchTests()
	{
		MatchFlowTests.BootToMenu();
	}

	/// <summary>A bot match the server holds active for the player, asked for as the lobby asks; its id.</summary>
	static string BotMatchId()
	{
		string lId = null;
		new GameSparks.Api.Requests.LogEventRequest_CreateBotMatch().Send(r => lId = r.ScriptData.GetGSData("MatchData").GetString("MatchId"));
		Assert.True(Engine.RunUntil(() => lId != null, 10));
		return lId;
	}

	/// <summary>Stands in for the match's art: records each event and runs its callbacks (not the skip ones) a frame later.</summary>
	public class Vis : DispatchProxy
	{
		public List<string> Log = new List<string>();
		public List<Action> Later = new List<Action>();
		public Match.PlayerID? Turn;

		protected override object Invoke(MethodInfo lMethod, object[] lArgs)
		{
			Log.Add(lMethod.Name + " " + string.Join(" ", lArgs.Where(a => !(a is Delegate))));
			ParameterInfo[] lParams = lMethod.GetParameters();
			for (int i = 0; i < lArgs.Length; i++)
				if (lArgs[i] is Action a && !lParams[i].Name.Contains("Skip"))
					Later.Add(a);
			if (lMethod.Name == "Event_BeginReadInput")
				Turn = (Match.PlayerID)lArgs[1];
			return null;
		}
	}

	/// <summary>Player_Local's input: a puck and a drag, released on the next update.</summary>
	class Input : IMatchInput
	{
		public bool IsAtMaxForce { get { return false; } }
		public FpVector2 Force { get; set; }
		public float ForcePercentage { get { return 0; } }
		public bool Released { get; set; }
		public int SelectedPuckId { get; set; } = -1;
		public void Clear() { Force = FpVector2.zero; Released = false; SelectedPuckId = -1; }
		public void Update(float lDelta) { Released = SelectedPuckId >= 0 && !Released; }
	}

	static OP_MATCH_DATA_DATA.MatchParticipant Side(string lId, string lFormation, params string[] lPositions)
	{
		return new OP_MATCH_DATA_DATA.MatchParticipant(lId, lFormation, 1, lPositions.Select((p, i) => new OP_MATCH_DATA_DATA.MatchPuck(i + 1, p, 0, 1, (FpValue)20, false)).ToArray(), null, lId, 0, "Home", 0, null);
	}

	/// <summary>A full shot straight at the ball by the given local puck, or by the one lined up best behind the
	/// ball for the far goal; and the side a copy of the simulation shows scoring from it, if any.</summary>
	static Player.Shot Shot(ISimulation lSim, Match.PlayerID lMe, int lPuckId, out string lScorer)
	{
		PhysicsData.Box lGoal = PhysicsData.Instance.TeamBGoal.ScoreTrigger[0];
		FpVector2 lBall = lSim.Ball.Position, lToGoal = (new FpVector2(lGoal.X, lGoal.Y) - lBall).normalized;
		IPuck lPuck = lPuckId >= 0 ? lSim.GetPuck(lPuckId) : lSim.Pucks.Where(p => p.PlayerId == lMe).OrderBy(p => -FpVector2.Dot((lBall - p.Position).normalized, lToGoal)).First();
		Player.Shot lShot = new Player.Shot(lPuck, (lBall - lPuck.Position).normalized);
		ISimulation lCopy = lSim.Clone();
		string lBy = null;
		lCopy.Ev_GoalScored += (t, who) => lBy = lBy ?? who.ToString();
		lCopy.BeginSimulationTurn();
		lCopy.ApplyShot(new ShotData(lPuck.PuckId, lShot.Force));
		for (int i = 0; i < 30 && (i == 0 || lCopy.SimulationState != SimulationState.Resting) && lBy == null; i++)
			lCopy.Step(FpValue.one);
		lScorer = lBy;
		return lShot;
	}

	/// <summary>Plays a match to its end as the lobby match steps it: each frame the match, then the local server,
	/// which confirms shots once the opponent's bot (if any) is idle. The local player shoots on its turns (the
	/// given puck, else the best lined-up one) and nudges its first puck on the opponent's. Returns the
	/// score, the physics hash and, per local shot, who the copy showed scoring.</summary>
	static string Play(Match.GameCategory lCategory, OP_MATCH_DATA_DATA lData, string lMatchId, int lPuckId, Player_SimulatedBot.Settings lBot, Vis lVis)
	{
		Server lServer = new Server(lData, lMatchId, lCategory != Match.GameCategory.Ftux);
		Simulation lSim = new Simulation(PhysicsData.Instance, null);
		Input lInput = new Input();
		BotSimulation lBotSim = new BotSimulation();
		Match lMatch = new Match(lCategory, new MatchSocket_Local(lServer, "A"), lSim, lInput, (IVisualization)lVis, m => new Player_Local(m),
			m => lBot == null ? new Player_Placeholder() : (Player)new Player_SimulatedBot(m, lBotSim, lBot), PositionStatCollection.Instance);
		OP_GAME_END_CONFIRM_DATA lEnd = null;
		lMatch.Ev_OnMatchEnd += e => lEnd = e;
		string lShots = "", lExpect = null;
		int lGoals = 0;
		for (int f = 0; f < 60 * 900 && lEnd == null; f++)
		{
			Engine.Frame();
			Action[] lLater = lVis.Later.ToArray();
			lVis.Later.Clear();
			Array.ForEach(lLater, a => a());
			if (lVis.Turn != null && lExpect != null)
			{
				// The local shot the copy showed scoring scored in the match.
				Assert.Equal(lGoals + 1, lExpect == "A" ? lMatch.PlayerAScore : lMatch.PlayerBScore);
				lExpect = null;
			}
			if (lVis.Turn == lMatch.LocalPlayer)
			{
				Player.Shot lShot = Shot(lSim, lMatch.LocalPlayer, lPuckId, out string lScorer);
				lShots += " " + (lScorer ?? "-");
				lExpect = lScorer;
				lGoals = lScorer == "A" ? lMatch.PlayerAScore : lMatch.PlayerBScore;
				lInput.SelectedPuckId = lShot.Puck.PuckId;
				lInput.Force = -lShot.Force;
			}
			else if (lVis.Turn != null)
			{
				lInput.SelectedPuckId = 0;
				lInput.Force = new FpVector2(FpValue.zero, FpValue.one / 4);
			}
			lVis.Turn = null;
			lMatch.Update(Time.deltaTime);
			System.Threading.SpinWait.SpinUntil(() => lBotSim.Idle, 5000);
			lServer.ReadyToConfirmShot = lBotSim.Idle;
			lServer.Update(Time.deltaTime);
		}
		Assert.NotNull(lEnd);
		Assert.True(lExpect == null || lGoals + 1 == (lExpect == "A" ? lMatch.PlayerAScore : lMatch.PlayerBScore));
		return lMatch.PlayerAScore + "-" + lMatch.PlayerBScore + " " + lSim.GetPhysHash() + lShots;
	}

	static Vis NewVis()
	{
		return DispatchProxy.Create<IVisualization, Vis>() as Vis;
	}

	[Fact]
	public void TheTutorialMatchPlaysTheShippedStagesAShotAtTheBallScoresAndTheMatchEndsOneNil()
	{
		// FtuxLobbyMatch's sides and server; the local player shoots with the puck the first stage points at.
		OP_MATCH_DATA_DATA lData = new OP_MATCH_DATA_DATA(Side("A", "1-2-2", "GK", "MF", "MF", "MF", "MF"), Side("B", "2-1-2", "MF", "MF", "MF", "MF", "MF"), 0, 0, null);
		int lPuck = ZenveVio.Singleton<FtuxController>.Instance[0].FingerAttachmentIndex;
		Vis lVis = NewVis();
		string lFirst = Play(Match.GameCategory.Ftux, lData, string.Empty, lPuck, null, lVis);

		Assert.StartsWith("1-0 ", lFirst);
		Assert.EndsWith(" A", lFirst);
		Assert.Contains("Event_GoalScored A 1 0", lVis.Log);
		Assert.Equal(lFirst, Play(Match.GameCategory.Ftux, lData, string.Empty, lPuck, null, NewVis()));
	}

	[Fact]
	public void ABotMatchRunsFromShotsToGoalsAndAResultTheSameShotsGivingTheSameHash()
	{
		// As BotStandardLobbyMatch: a match id, the opponent a simulated bot with the settings LobbyManager builds;
		// it does not nudge, so that a copy of the simulation can tell what a local shot makes.
		OP_MATCH_DATA_DATA lData = new OP_MATCH_DATA_DATA(Side("A", "2-2-1", "DF", "DF", "MF", "MF", "ST"), Side("B", "2-2-1", "DF", "DF", "MF", "MF", "ST"), 1, 0, null);
		Player_SimulatedBot.Settings lBot = new Player_SimulatedBot.Settings { Accuracy = (FpValue)0.9, ShotThinkTimeMin = (FpValue)0.5, ShotThinkTimeMax = FpValue.one, MaxPositionalNudges = 0, MaxShotBlockingNudges = 0 };
		Vis lVis = NewVis();
		string lFirst = Play(Match.GameCategory.Regular, lData, BotMatchId(), -1, lBot, lVis);

		// Turns went both ways, a local shot the copy showed scoring scored (checked in Play), and the result is
		// the goals the shots made.
		Assert.Contains("A", lFirst.Split(' ').Skip(2));
		Assert.Contains("Event_BeginReadInput A A False", lVis.Log);
		Assert.Contains("Event_BeginReadInput A B False", lVis.Log);
		string[] lScore = lFirst.Split(' ')[0].Split('-');
		Assert.Equal(int.Parse(lScore[0]), lVis.Log.Count(l => l.StartsWith("Event_GoalScored A")));
		Assert.Equal(int.Parse(lScore[1]), lVis.Log.Count(l => l.StartsWith("Event_GoalScored B")));
		Assert.Equal(lFirst, Play(Match.GameCategory.Regular, lData, BotMatchId(), -1, lBot, NewVis()));
	}
}
