/*
 * Scores candidate shots for a bot player in a puck-and-ball physics match by replaying each one
 * on a cloned simulation. ShotThink clones and snapshots the simulation, then starts a background
 * task that runs CalculateShots. CalculateShots builds five aimed shots per own puck, shuffles
 * them, and for each one restores the snapshot and runs ShotScore to the end. Results pass from
 * the worker task to the caller through a locked queue that the returned enumerator drains, and
 * m_PendingCount backs Idle. Weights come from m_ShotScores, and the trace helpers compile only
 * when TRACE_BOT_THINK is defined.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using BriviRix.FixedMath;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;

namespace BriviRix
{
    public class BotSimulation
    {
        /// <summary>
        /// Completed trace sets, appended under a lock on this list by EndTraceSet from any worker
        /// thread.
        /// </summary>
        public static List<TraceSet> TraceSets = new List<TraceSet>();
        /// <summary>
        /// Debug copy of score weights, touched only by the TRACE_BOT_THINK helpers under a lock on
        /// the dictionary; ShotScore reads m_ShotScores instead.
        /// </summary>
        public static Dictionary<string, int> ShotScores = new Dictionary<string, int>();

        public struct SimulatedNudge
        {
            public readonly NudgeData Data;
            public readonly int Score;

            public SimulatedNudge(NudgeData lData, int lScore)
            {
                Data = lData;
                Score = lScore;
            }
        }

        /// <summary>
        /// Immutable result of one candidate: the shot as applied and the last running score
        /// ShotScore yielded for it.
        /// </summary>
        public struct SimulatedShot
        {
            public readonly ShotData Data;
            public readonly int Score;

            public SimulatedShot(ShotData lData, int lScore)
            {
                Data = lData;
                Score = lScore;
            }
        }

        /// <summary>
        /// One named thinking session for a player, holding one Trace per evaluated shot when
        /// tracing is enabled.
        /// </summary>
        [Serializable]
        public class TraceSet
        {
            public string Name;
            public Match.PlayerID PlayerId;
            public List<Trace> Traces = new List<Trace>();
        }

        /// <summary>
        /// Record of one evaluated shot: the nudges, logged messages, and a per-step snapshot of
        /// ball and puck state with the running score.
        /// </summary>
        [Serializable]
        public class Trace
        {
            [Serializable]
            public class Puck
            {
                public Match.PlayerID PlayerId;
                public int PuckId;
                public FpVector2 Position;
                public FpValue Radius;
            }

            [Serializable]
            public class Ball
            {
                public FpVector2 Position;
                public FpValue Radius;
            }

            [Serializable]
            public class Frame
            {
                public float Score;
                public Ball Ball;
                public Puck[] Pucks;
            }

            public ShotData Shot;
            /// <summary>
            /// Key is the number of frames recorded when the message was logged, so messages line
            /// up with Frames.
            /// </summary>
            public List<KeyValuePair<int, string>> Messages = new List<KeyValuePair<int, string>>();
            public List<NudgeData> Nudges = new List<NudgeData>();
            public List<Frame> Frames = new List<Frame>();
        }

        /// <summary>
        /// Snapshot key captured once on the clone and restored before every candidate, so each
        /// shot starts from the same state.
        /// </summary>
        private const string SNAPSHOT_NAME = "init";

        private FpRandom m_Random = new FpRandom();
        /// <summary>
        /// ThreadLocal so each worker thread builds its own trace set and trace without sharing.
        /// </summary>
        private ThreadLocal<TraceSet> m_TraceSet = new ThreadLocal<TraceSet>();
        private ThreadLocal<Trace> m_Trace = new ThreadLocal<Trace>();
        /// <summary>
        /// Number of running think tasks; changed with Interlocked because the worker decrements it
        /// off the caller's thread.
        /// </summary>
        private int m_PendingCount;
		
		/// <summary>
		/// Convenience definition of the shot scores as a map to use when tweaking the AI
		/// </summary>
		private Dictionary<string, int> m_ShotScores;
		
		public static ISimulation SimulationObject;
		public static BotSimulation BotSimulationObject;

        public BotSimulation()
        {
            SetDefaultShotScores();
        }

        public bool Idle
        {
            get { return m_PendingCount == 0; }
        }
        
        /// <summary>
        /// Returns an enumerator to be advanced repeatedly until it ends; each advance yields the
        /// next SimulatedShot if one is ready, or null while the worker is still busy.
        /// </summary>
        public IEnumerator ShotThink(string lName, ISimulation lSimulation, Match.PlayerID lPlayerId)
        {
			// Publishes the caller's simulation, before cloning, together with this instance.
			SaveSimulationReference( lSimulation, this );
			
            // Every candidate runs on the object returned by Clone, so stepping and restoring act
            // on it rather than on the simulation passed in.
            lSimulation = lSimulation.Clone();
            lSimulation.CaptureSnapshot(SNAPSHOT_NAME);

            var lThink = CalculateShots(lName, lSimulation, lPlayerId);
            var lShots = new Queue<SimulatedShot>();
            // Resets the count to zero before this think's increment, discarding any count left by
            // an earlier call.
            Interlocked.Exchange(ref m_PendingCount, 0);

			// Incremented before Task.Run, so Idle reads false from here until the task ends.
			Interlocked.Increment(ref m_PendingCount);
			// Each MoveNext simulates one whole shot; the result is queued under the queue's lock
			// because the caller dequeues on another thread.
			Task lTask = Task.Run(() =>
			{
				while (lThink != null)
				{
					if (lThink.MoveNext())
					{
						lock (lShots)
							lShots.Enqueue(lThink.Current);
					}
					else
					{
						lThink = null;
					}
				}
				// Decremented only after the enumerator is exhausted, so Idle turns true once
				// every shot has been queued.
				Interlocked.Decrement(ref m_PendingCount);
			});

            return ShotThinkInternal(lTask, lShots);
        }

        private IEnumerator ShotThinkInternal(Task lTask, Queue<SimulatedShot> lShots)
        {
            // Keeps running after the task completes until the queue is empty, so shots queued
            // just before completion are still delivered.
            while (!lTask.IsCompleted || lShots.Count > 0)
            {
                if (lShots.Count > 0)
                {
                    SimulatedShot lShot;
                    lock (lShots)
                        lShot = lShots.Dequeue();
                    yield return lShot;
                }
                else
                    yield return null;
            }
        }

        /// <summary>
        /// Yields nothing when the simulation is not an IBotSimulation, because scoring needs its
        /// goal-line distances.
        /// </summary>
        private IEnumerator<SimulatedShot> CalculateShots(string lName, ISimulation lSimulation, Match.PlayerID lPlayerId)
        {
            IBotSimulation lBotSimulation = lSimulation as IBotSimulation;
            
            if (lBotSimulation == null)
                yield break;

            var lOppositionPlayerId = OppositionPlayerId(lPlayerId);

            var teamPucks = lSimulation.Pucks.Where(lPuck => lPuck.PlayerId == lPlayerId);

            BeginTraceSet("{0}: {1}", lPlayerId, lName);

            // Work out all the potential shots
            var potentialShots = new List<ShotData>();

            // For each kook work out shots at the ball
            foreach (var lPuck in teamPucks)
            {
                // Perpendicular offset direction
                FpVector2 lShotVector = lSimulation.Ball.Position - lPuck.Position;
                // Sideways vector perpendicular to the puck-to-ball line, half the sum of the
                // radii long: ball radius 1 and puck radius 2 give length 1.5.
                FpVector2 lPerpOffset = FpValue.half * (lSimulation.Ball.Radius + lPuck.Radius) * FpVector2.Create(-lShotVector.y, lShotVector.x).normalized;
                FpValue[] lForceMultipliers = { FpValue.one };
                // With the 1.5 example, the aim point shifts -1.5, -0.75, 0, 0.75 and 1.5 sideways
                // of the ball centre, giving five shots per puck.
                FpValue[] lOffsets = { -FpValue.one, -FpValue.half, FpValue.zero, FpValue.half, FpValue.one };

                // Directions are normalised before scaling, so each shot's strength equals its
                // force multiplier, here 1.
                potentialShots.AddRange(lForceMultipliers.SelectMany(lForceMultiplier => lOffsets.Select(lOffset => new ShotData(lPuck.PuckId, lForceMultiplier * (lShotVector + lOffset * lPerpOffset).normalized))));
            }

            // Shuffle!
            for (int i = 0; i < potentialShots.Count; i++)
            {
                // Swaps each slot with a randomly chosen one so the order in which shots reach the
                // caller varies between thinks.
                int j = m_Random.Next().rawValue % potentialShots.Count;
                var v = potentialShots[j];
                potentialShots[j] = potentialShots[i];
                potentialShots[i] = v;
            }

            foreach (var lShot in potentialShots)
            {
                // Restoring and starting a fresh turn before each shot keeps every score
                // independent of the previous shot's end state.
                lSimulation.RestoreFromSnapshot(SNAPSHOT_NAME);
                lSimulation.BeginSimulationTurn();

                var think = ShotScore(lPlayerId, lShot, lSimulation, lBotSimulation);
                int shotScore = 0;
                // Only the last yielded total, taken after the end-of-shot terms, is kept.
                while (think.MoveNext())
                    shotScore = think.Current;

                yield return new SimulatedShot(lShot, shotScore);
            }
        }

        /// <summary>
        /// Applies one shot, steps it until it stops or a goal is scored, and yields the running
        /// score after the start term, after each step and after the end terms.
        /// </summary>
        private IEnumerator<int> ShotScore(Match.PlayerID playerId, ShotData shot, ISimulation lSimulation, IBotSimulation lBotSimulation)
        {
            int shotScore = 0;
            bool stopThinking = false;
            FpValue STEP_SIZE = (FpValue)0.1f;

            var lOppositionPlayerId = OppositionPlayerId(playerId);

            // Number of times the puck hit the ball
            int lPuckHitBallCount = 0;

            // Starting at the maximum guarantees the first step's distance becomes the minimum.
            FpValue lClosestToOwnGoalLine = FpValue.MaxValue;
            FpValue lClosestToOppositionGoalLine = FpValue.MaxValue;

            //
            // Utility closures
            //
            Action<string> modifyScore = (lScoreKey) => {
                // Keys missing from the table add nothing, so removing a key disables that rule.
                if (m_ShotScores.ContainsKey(lScoreKey))
                {
                    var value = m_ShotScores[lScoreKey];
                    if (value != 0)
                        shotScore += value;
                }
            };

            Action<string, FpValue> modifyScoreWithMultiplier = (lScoreKey, lMultiplier) => {
                if (m_ShotScores.ContainsKey(lScoreKey))
                {
                    // The multiplier is scaled by 100 and truncated before the weight is applied:
                    // a multiplier of 0.25 gives 25, and with StartingScore 10000 adds 250000.
                    int v = (int)(lMultiplier * new FpValue("100"));
                    var value = m_ShotScores[lScoreKey] * v;
                    if (value != 0)
                        shotScore += value;
                }
            };
            
            // Event Handlers
            Action<FpValue, Match.PlayerID> lShotScored = (lSimulatedTime, scoringPlayerId) =>
            {
                if (scoringPlayerId == playerId)
                {
                    modifyScore("Goal");
                }
                else
                {
                    modifyScore("OwnGoal");
                }
                // Ends the stepping loop after the current step, since a goal settles the outcome.
                stopThinking = true;
            };

            BallHitBoundsDelegate lBallHitBounds = (contactPoint, velocity) =>
            {
                modifyScore("BallHitBounds");
            };

            PuckHitBallDelegate lPuckHitBall = (puckId, contactPoint, velocity) =>
            {
                lPuckHitBallCount++;
                // The count includes contacts by any puck, so the bonus applies only when the
                // kicked puck makes the shot's first ball contact; every other contact takes
                // BallHitPuck.
                if (puckId == shot.PuckId && lPuckHitBallCount == 1)
                {
                    modifyScore("KickerHitBallFirst");
                }
                else
                {
                    modifyScore("BallHitPuck");
                }
            };

            PuckHitBoundsDelegate lPuckHitBounds = (puckId, contactPoint, velocity) =>
            {
                // The kicked puck hitting the bounds is ignored; only other pucks are penalised.
                if (puckId != shot.PuckId)
                {
                    modifyScore("PuckHitBounds");
                }
            };

            PuckHitPuckDelegate lPuckHitPuck = (puckAId, puckBId, contactPoint, velocity) =>
            {
                // Only contacts with squared velocity above 100, a speed above 10, are scored.
                if (velocity.sqrMagnitude > new FpValue("100.0"))
                {
                    if (lSimulation.GetPuck(puckAId).PlayerId == lSimulation.GetPuck(puckBId).PlayerId)
                    {
                        modifyScore("PuckHitOwnPuck");
                    }
                    else
                    {
                        modifyScore("PuckHitOpponentPuck");
                    }
                }
            };

			Action lBallPassed = () => {
				modifyScore("BallPassed");
			};
			
			Action lBallIntercepted = () => {
				modifyScore("BallIntercepted");
			};

            // Hook up event handlers
            lSimulation.Ev_GoalScored += lShotScored;
            lSimulation.Ev_BallHitBounds += lBallHitBounds;
            lSimulation.Ev_PuckHitBall += lPuckHitBall;
            lSimulation.Ev_PuckHitBounds += lPuckHitBounds;
            lSimulation.Ev_PuckHitPuck += lPuckHitPuck;
			lSimulation.Ball.Ev_OnPass += lBallPassed;
			lSimulation.Ball.Ev_OnIntercept += lBallIntercepted;

            lSimulation.ApplyShot(shot);
        
            // Simulate the shot out
            FpValue lDistanceToBall = (lSimulation.GetPuck(shot.PuckId).Position - lSimulation.Ball.Position).magnitude;
			// Start term weighted by the puck-to-ball distance, passed through InverseLerp over 20
			// and 0 and clamped to 0..1.
			modifyScoreWithMultiplier("StartingScore", (FpMath.Clamp01(FpMath.InverseLerp(lDistanceToBall, (FpValue)20, (FpValue)0))));
            yield return shotScore;

            FpValue lDistanceToOwnGoalLine = FpValue.zero;
            FpValue lDistanceToOppositionGoalLine = FpValue.zero;


            // Stops when the simulation leaves Simulating or the goal handler sets stopThinking.
            while (lSimulation.SimulationState == SimulationState.Simulating && !stopThinking)
            {
                lSimulation.Step(STEP_SIZE);

                lDistanceToOwnGoalLine = lBotSimulation.DistanceToGoalLine(playerId, lSimulation.Ball.Position);
                lClosestToOwnGoalLine = FpMath.Min(lClosestToOwnGoalLine, lDistanceToOwnGoalLine);

                lDistanceToOppositionGoalLine = lBotSimulation.DistanceToGoalLine(lOppositionPlayerId, lSimulation.Ball.Position);
                lClosestToOppositionGoalLine = FpMath.Min(lClosestToOppositionGoalLine, lDistanceToOppositionGoalLine);

				// Added on every step, so longer-running shots accumulate more of these distance
				// terms.
				modifyScoreWithMultiplier("MidShotDistanceToOpponentGoalMultiplier", lDistanceToOwnGoalLine);
                modifyScoreWithMultiplier("MidShotDistanceToOwnGoalMultiplier", lDistanceToOppositionGoalLine);

                yield return shotScore;
            }

            // Reward / punish based on how close ball got to goalline
            modifyScoreWithMultiplier("ClosestDistanceToOpponentGoalMultipler", lClosestToOwnGoalLine);
            modifyScoreWithMultiplier("ClosestDistanceToOwnGoalMultipler", lClosestToOppositionGoalLine);

            // Reward / punish based on how close final position of ball is to goalline
            modifyScoreWithMultiplier("FinalDistanceToOpponentGoalMultipler", lDistanceToOwnGoalLine);
            modifyScoreWithMultiplier("FinalDistanceToOwnGoalMultipler", lDistanceToOppositionGoalLine);
            
            yield return shotScore;

            //
            // Detach event handlers
            //
            lSimulation.Ev_GoalScored -= lShotScored;
            lSimulation.Ev_BallHitBounds -= lBallHitBounds;
            lSimulation.Ev_PuckHitBall -= lPuckHitBall;
            lSimulation.Ev_PuckHitBounds -= lPuckHitBounds;
            lSimulation.Ev_PuckHitPuck -= lPuckHitPuck;
			lSimulation.Ball.Ev_OnPass -= lBallPassed;
			lSimulation.Ball.Ev_OnIntercept -= lBallIntercepted;
        }

        private Match.PlayerID OppositionPlayerId(Match.PlayerID lPlayerId)
        {
            // Maps player 0 to 1 and 1 to 0, which holds only for two players numbered 0 and 1.
            return ((Match.PlayerID)((((int)lPlayerId) + 1) % 2));
        }

		private void SetDefaultShotScores()
		{
			// Positive weights reward and negative ones penalise; Goal and OwnGoal are large
			// enough that a scoring shot outranks any other total.
			m_ShotScores = new Dictionary<string, int>
			{
				{ "Goal", 1000000 },
				{ "OwnGoal", -1000000 },
				{ "BallHitBounds", -2 },
				{ "BallHitPuck", -2 },
				{ "KickerHitBallFirst", 5000 },
				{ "PuckHitBounds", -1 },
				{ "PuckHitOwnPuck", -10 },
				{ "PuckHitOpponentPuck", 100 },
				{ "BallPassed", 2000 },
				{ "BallIntercepted", -20000 },
				{ "StartingScore", 10000 },
				{ "MidShotDistanceToOpponentGoalMultiplier", 1 }, // how far across they have passed your line mid shot
				{ "MidShotDistanceToOwnGoalMultiplier", -1 }, // how far they are from thier goal to stop being good

				{ "ClosestDistanceToOpponentGoalMultipler", 100 }, // how far they passed your line
				{ "ClosestDistanceToOwnGoalMultipler", -100 },  // how close to thier line they get
				{ "FinalDistanceToOpponentGoalMultipler", 200 }, // how far they are from attacking goal to get reward
				{ "FinalDistanceToOwnGoalMultipler", -200 } // how far they are from defending goal to stop getting punished
			};
		}

        /// <summary>
        /// Conditional removes these calls, including argument evaluation, unless TRACE_BOT_THINK
        /// is defined; Log needs a current trace set by BeginTrace on the same thread.
        /// </summary>
        [Conditional("TRACE_BOT_THINK")]
        void Log(string lFormat, params object[] lArgs)
        {
            var m = string.Format(lFormat, lArgs);
            m_Trace.Value.Messages.Add(new KeyValuePair<int, string>(m_Trace.Value.Frames.Count, m));
        }

        [Conditional("TRACE_BOT_THINK")]
        void BeginTraceSet(string lFormat, Match.PlayerID lPlayerId, params object[] lArgs)
        {
            m_TraceSet.Value = new TraceSet()
            {
                Name = string.Format(lFormat, lArgs),
                PlayerId = lPlayerId
            };
        }

        [Conditional("TRACE_BOT_THINK")]
        void EndTraceSet()
        {
            // Publishes this thread's set to the shared list and clears it so a new set can begin.
            lock (TraceSets)
                TraceSets.Add(m_TraceSet.Value);
            m_TraceSet.Value = null;
        }

        [Conditional("TRACE_BOT_THINK")]
        void BeginTrace(ShotData lShotData, IEnumerable<NudgeData> lNudges)
        {
            m_Trace.Value = new Trace()
            {
                Shot = lShotData,
                Nudges = lNudges != null ? new List<NudgeData>(lNudges) : new List<NudgeData>()
            };
        }

        [Conditional("TRACE_BOT_THINK")]
        void EndTrace()
        {
            lock (m_TraceSet.Value)
                m_TraceSet.Value.Traces.Add(m_Trace.Value);
            m_Trace.Value = null;
        }

        [Conditional("TRACE_BOT_THINK")]
        void UpdateTrace(ISimulation lSimulation, int shotScore)
        {
            // Appends one frame of ball and puck state plus the running score to this thread's
            // current trace.
            var lTrace = m_Trace.Value;
            var lFrame = new Trace.Frame();

            lFrame.Ball = new Trace.Ball()
            {
                Position = lSimulation.Ball.Position,
                Radius = lSimulation.Ball.Radius
            };
            lFrame.Pucks = lSimulation.Pucks.Select(lPuck => new Trace.Puck()
            {
                PlayerId = lPuck.PlayerId,
                PuckId = lPuck.PuckId,
                Position = lPuck.Position,
                Radius = lPuck.Radius
            }).ToArray();
            lFrame.Score = shotScore;

            lTrace.Frames.Add(lFrame);
        }

        [Conditional("TRACE_BOT_THINK")]
        private void GetDebugScores(ref Dictionary<string, int> lScores)
        {
            lock (ShotScores)
                foreach (var lKey in ShotScores.Keys.ToArray())
                    lScores[lKey] = ShotScores[lKey];
        }

        [Conditional("TRACE_BOT_THINK")]
        private void StoreDebugScores(Dictionary<string, int> lScores)
        {
            lock (ShotScores)
                ShotScores = lScores;
        }

        [Conditional("TRACE_BOT_THINK")]
        public static void SetDebugScore(string lKey, int lValue)
        {
            lock (ShotScores)
                ShotScores[lKey] = lValue;
        }
		
		/// <summary>
		/// The static fields expose the simulation passed to the latest ShotThink call and the bot
		/// that received it.
		/// </summary>
		private void SaveSimulationReference(ISimulation lSimulation, BotSimulation lBotSimulation)
		{
			SimulationObject = lSimulation;
			BotSimulationObject = lBotSimulation;
		}
    }
}
