/*
 * Turns a player's intent into shots and nudges for a match, whether that intent comes from local
 * input, from nothing, or from a bot. A caller arms a player by passing callbacks to TakeShot or
 * TakeNudge, then drives it every frame through Update; StopInput disarms it. The local player
 * reads the match's selected puck and drag force on each Update. While the drag is held it sends
 * previews and provisional nudges, and on release it sends a final shot or nudge. The bot runs its
 * decisions as an enumerator stepped once per Update. It consumes scored shots from a
 * BotSimulation that is restarted whenever the match raises its kickoff or normal-turn event.
 */
namespace BriviRix
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using BriviRix.FixedMath;
    using BriviRix.Physics2D;
    using UnityEngine;

    public abstract class Player
    {
        /// <summary>
        /// A puck paired with the force to apply to it; ToShotData reduces it to the puck's id and
        /// that force.
        /// </summary>
        public class Shot
        {
            public IPuck Puck;
            public FpVector2 Force;

            public Shot(IPuck lPuck, FpVector2 lForce)
            {
                Puck = lPuck;
                Force = lForce;
            }

            public ShotData ToShotData()
            {
                return new ShotData(Puck.PuckId, Force);
            }
        }

        /// <summary>
        /// A puck paired with a push direction; ToNudgeData reduces it to the puck's id and that
        /// direction.
        /// </summary>
        public class Nudge
        {
            public IPuck Puck;
            public FpVector2 NormalisedDirection;

            public Nudge(IPuck lPuck, FpVector2 lNormalisedDirection)
            {
                Puck = lPuck;
                NormalisedDirection = lNormalisedDirection;
            }

            public NudgeData ToNudgeData()
            {
                return new NudgeData(Puck.PuckId, NormalisedDirection);
            }
        }
        #region Public, PlayerID

        /// <summary>
        /// The bot reads this to choose its formation and to filter its own team's pucks.
        /// </summary>
        public Match.PlayerID PlayerID { get; set; }

        /// <summary>
        /// No-op by default; subclasses poll input or step their thinking here, once per frame.
        /// </summary>
        public virtual void Update(float lElapsedTime)
        {
            
        }
        
        /// <summary>
        /// In the local and bot players, the preview callback can fire many times before the final
        /// shot callback, which fires at most once per decision in the bot.
        /// </summary>
        public abstract void TakeShot(Action<Shot> lShotPreviewCallback, Action<Shot> lShotCallback);
        public abstract void TakeNudge(Action<Nudge, bool> lNudgeCallback);

        public abstract void StopInput();
        #endregion
    }

    public class Player_Local : Player
    {
        private Match m_Match;

        private Action<Nudge, bool> m_CurrentNudgeCallback;
        private Action<Shot> m_CurrentShotPreviewCallback;
        private Action<Shot> m_CurrentShotCallback;

        /// <summary>
        /// A single Shot instance that is mutated and passed to the preview callback each frame, so
        /// receivers always see the same object; StopInput does not clear it.
        /// </summary>
        private Shot m_ShotPreviewCache;
        #region Construction

        public Player_Local(Match lMatch)
        {
            m_Match = lMatch;
        }
        #endregion
        #region Public, StopInput

        public override void StopInput()
        {
            m_CurrentNudgeCallback = null;
            m_CurrentShotCallback = null;
            m_CurrentShotPreviewCallback = null;
        }
        #endregion
        #region Public, TakeNudge

        public override void TakeNudge(Action<Nudge, bool> lNudgeCallback)
        {
            // Clearing first means arming a nudge drops any pending shot callbacks, so only one
            // mode is live at a time.
            StopInput();
            m_CurrentNudgeCallback = lNudgeCallback;
        }
        #endregion
        #region Public, TakeShot

        public override void TakeShot(Action<Shot> lShotPreviewCallback, Action<Shot> lShotCallback)
        {
            // Clearing first drops any armed nudge callback, for the same reason as in TakeNudge.
            StopInput();
            m_CurrentShotCallback = lShotCallback;
            m_CurrentShotPreviewCallback = lShotPreviewCallback;
        }
        #endregion

        public override void Update(float lElapsedTime)
        {
            // The selected puck is looked up by id every frame; with no selection, or an id not in
            // the simulation, nothing fires at all.
            IPuck lInputPuck = m_Match.Simulation.Pucks.Where(p => p.PuckId == m_Match.Input.SelectedPuckId).FirstOrDefault();

            if (lInputPuck == null)
            {
                return;
            }

            if (m_Match.Input.Released)
            {
                // A shot takes priority on release when armed and the drag is at least 0.05 long.
                // The force is negated, so the puck travels opposite to the drag. A shorter but
                // non-zero drag falls through to a nudge in the drag direction, flagged true.
                if (m_CurrentShotCallback != null && m_Match.Input.Force.magnitude >= new FpValue("0.05"))
                {
                    m_CurrentShotCallback(new Shot(lInputPuck, -m_Match.Input.Force));
                }
                else if (m_CurrentNudgeCallback != null && m_Match.Input.Force != FpVector2.zero)
                {
                    m_CurrentNudgeCallback(new Nudge(lInputPuck, m_Match.Input.Force.normalized), true);
                }
            }
            else
            {
                // While held, an armed nudge fires every frame with flag false once the drag
                // reaches 0.05. The preview fires every frame regardless, with its force zeroed
                // below that length: a drag of (0.03, 0.02) has length of about 0.036, so it
                // previews as zero.
                if (m_CurrentNudgeCallback != null && m_Match.Input.Force.magnitude >= new FpValue("0.05"))
                {
                    m_CurrentNudgeCallback(new Nudge(lInputPuck, m_Match.Input.Force.normalized), false);
                }

                if (m_CurrentShotPreviewCallback != null)
                {
                    m_ShotPreviewCache = m_ShotPreviewCache ?? new Shot(lInputPuck, -m_Match.Input.Force);

                    m_ShotPreviewCache.Puck = lInputPuck;
                    m_ShotPreviewCache.Force = -m_Match.Input.Force;

                    if (m_ShotPreviewCache.Force.magnitude < new FpValue("0.05"))
                    {
                        m_ShotPreviewCache.Force = FpVector2.zero;
                    }

                    m_CurrentShotPreviewCallback(m_ShotPreviewCache);
                }
            }
        }
    }

    /// <summary>
    /// Ignores every request and keeps the base no-op Update, so it never produces a shot or nudge.
    /// </summary>
    public class Player_Placeholder : Player
    {
        public override void TakeNudge(Action<Nudge, bool> lNudgeCallback)
        {
            
        }

        public override void TakeShot(Action<Shot> lShotPreviewCallback, Action<Shot> lShotCallback)
        {
            
        }

        public override void StopInput()
        {
            
        }
    }

    public class Player_SimulatedBot : Player
    {
        #region Protected, PossibleNudge

        /// <summary>
        /// CompareTo orders by the raw Score value, ascending, so List.Sort puts the lowest score
        /// first; a null or non-PossibleNudge argument compares as smaller.
        /// </summary>
        public class PossibleNudge : IComparable
        {
            public readonly Nudge Nudge;
            public readonly FpValue Score;

            public PossibleNudge (Nudge lNudge, FpValue lScore)
            {
                Nudge = lNudge;
                Score = lScore;
            }

            public int CompareTo(object obj)
            {
                if (obj == null)
                {
                    return 1;
                }

                PossibleNudge lPossibleNudge = obj as PossibleNudge;

                if (lPossibleNudge != null)
                {
                    return Score.rawValue.CompareTo(lPossibleNudge.Score.rawValue);
                }

                return 1;
            }
        }
        #endregion
        #region Public, Settings

        /// <summary>
        /// Accuracy weights each perturbation: 1 keeps the intended direction and force, lower
        /// values add more randomness. ShotThinkTimeMin and ShotThinkTimeMax bound the random shot
        /// think time, and the two Max counts cap the nudges made per category.
        /// </summary>
        [Serializable]
        public class Settings
        {
            public FpValue Accuracy;
            public FpValue ShotThinkTimeMin;
            public FpValue ShotThinkTimeMax;
            public Int32 MaxPositionalNudges;
            public Int32 MaxShotBlockingNudges;
            public Dictionary<string, Int32> ShotScoreModifiers;
        }
        #endregion
        #region Private

        private Match m_Match;
        private BotSimulation m_BotSimulation;

        private FpRandom m_Random;

        private Settings m_Settings;
        #endregion
        #region Construction

        public Player_SimulatedBot(Match lMatch, BotSimulation lBotSimulation, Settings lSettings)
        {
            m_Match = lMatch;
            m_BotSimulation = lBotSimulation;

            // The bot's random choices come from a generator seeded with the match's seed.
            m_Random = new FpRandom(lMatch.RandomSeed);

            m_Settings = lSettings;

            // Each turn event starts the simulation's ShotThink for the current shot player, who
            // may not be this bot. NudgeThink reads the resulting enumerator to anticipate the
            // opponent's shot, and ShotThink reads it to choose its own.
            m_Match.Ev_OnReadyForKickoff += (int lTurnIndex) =>
            {
                #region Kickoff
                m_SimulatedShots = m_BotSimulation.ShotThink($"Kickoff Turn {lTurnIndex + 1} - Player {m_Match.ShotPlayer.PlayerID}", m_Match.Simulation, m_Match.ShotPlayer.PlayerID);
                #endregion
            };

            m_Match.Ev_OnReadyForNormalTurn += (int lTurnIndex) =>
            {
                #region NormalTurn
                m_SimulatedShots = m_BotSimulation.ShotThink($"Turn {lTurnIndex + 1} - Player {m_Match.ShotPlayer.PlayerID}", m_Match.Simulation, m_Match.ShotPlayer.PlayerID);
                #endregion
            };
        }
        #endregion
        #region Public, StopInput

        public override void StopInput()
        {
            m_Think = null;
        }
        #endregion
        #region Public, TakeNudge

        public override void TakeNudge(Action<Nudge, bool> lNudgeCallback)
        {
            // Assigning replaces any running think enumerator, which is then abandoned mid-step.
            m_Think = NudgeThink(lNudgeCallback);
        }
        #endregion
        #region Public, TakeShot

        public override void TakeShot(Action<Shot> lShotPreviewCallback, Action<Shot> lShotCallback)
        {
            m_Think = ShotThink(lShotPreviewCallback, lShotCallback);
        }
        /// <summary>
        /// The elapsed time is stored for ShotThink, which consumes and zeroes it. The enumerator
        /// advances one step per frame and is dropped once it finishes.
        /// </summary>
        public override void Update(float lElapsedTime)
        {
            m_ThinkTime = (FpValue)lElapsedTime;

            if (m_Think != null)
            {
                m_Think = m_Think.MoveNext() ? m_Think : null;
            }
        }
        #endregion

        /// <summary>
        /// Picks a random unit vector and flips it into the same half-plane as the force, then
        /// blends it toward the force's direction by the clamped accuracy and rescales by the
        /// original length. At accuracy 1 the direction is unchanged; at 0 it is random but within
        /// 90 degrees of the intent.
        /// </summary>
        private FpVector2 PerturbNudge(FpVector2 lForce, FpValue lAccuracy)
        {
            FpVector2 lPerturbVector = m_Random.OnUnitCircle();

            FpVector2 lForceDir = lForce.normalized;
            FpValue lForceMag = lForce.magnitude;

            if (FpVector2.Dot(lForceDir, lPerturbVector) < FpValue.zero)
            {
                lPerturbVector = -lPerturbVector;
            }

            FpVector2 lForcePerturbedDir = FpVector2.Lerp(lPerturbVector, lForceDir, FpMath.Clamp01(lAccuracy));

            FpVector2 lPerturbedForce = lForceMag * lForcePerturbedDir;

            return lPerturbedForce;
        }

        #region Private, Think
        private IEnumerator m_Think;
        private FpValue m_ThinkTime;
        /// <summary>
        /// Yields SimulatedShot items as the simulation produces them, and null when none are
        /// queued yet.
        /// </summary>
        private IEnumerator m_SimulatedShots;

        /// <summary>
        /// Builds positional nudges toward the formation and blocking nudges across the opponent's
        /// likely shot line. It waits for the simulation to finish, then fires blocking nudges
        /// first and positional ones second, each capped by settings and limited to one nudge per
        /// puck.
        /// </summary>
        private IEnumerator NudgeThink(Action<Nudge, bool> callback)
        {
            FpValue lShotLineExtLength = (FpValue)100f;
            FpValue lMaxPuckInterceptSqrDistance = (FpValue)100f;
            FpValue lMaxPuckFormationSqrDistance = (FpValue)16f;

            // Team B mirrors its formation in x, and team A mirrors its formation in y.
            Formation lFormation = PlayerID == Match.PlayerID.A ? m_Match.Simulation.TeamAFormation : m_Match.Simulation.TeamBFormation;
            bool lFlipFormation = PlayerID == Match.PlayerID.B;

            IBall lBall = m_Match.Simulation.Ball;
            IEnumerable<IPuck> lTeamPucks = m_Match.Simulation.Pucks.Where(lPuck => lPuck.PlayerId == PlayerID);

            int lPuckIndex = 0;
            List<PossibleNudge>  lPositionalNudges = new List<PossibleNudge>();
            foreach (IPuck lPuck in lTeamPucks)
            {
                // Formation slots are matched to team pucks in the order they appear in Pucks, so
                // the formation needs at least as many positions as the team has pucks.
                FpVector2 lPositionalTargetPosition = lFormation.Positions[lPuckIndex].position;

                if (PlayerID == Match.PlayerID.B)
                {
                    lPositionalTargetPosition.x = -lPositionalTargetPosition.x;
                }
                else
                {
                    lPositionalTargetPosition.y = -lPositionalTargetPosition.y;
                }

                FpVector2 lPositionalForce = lPositionalTargetPosition - lPuck.Position;

                // Only pucks more than 4 units from their formation spot (squared distance 16) are
                // candidates; the offset is normalised before being stored as the direction.
                if (lPositionalForce.sqrMagnitude > lMaxPuckFormationSqrDistance)
                {
                    lPositionalNudges.Add(new PossibleNudge(new Nudge(lPuck, lPositionalForce.normalized), lPositionalForce.sqrMagnitude));
                }

                lPuckIndex ++;
            }

            // Yields a frame at a time until the simulation is idle, so every shot for this turn
            // exists before it is read.
            while (!m_BotSimulation.Idle)
            {
                yield return null;
            }

            List<BotSimulation.SimulatedShot> lSimulatedShots = new List<BotSimulation.SimulatedShot>();

            if (m_SimulatedShots != null)
            {
                // Idle is set just before the worker's task completes, so the enumerator may still
                // hand out a null (nothing queued) once the last shot is taken.
                while (m_SimulatedShots.MoveNext() && m_SimulatedShots.Current != null)
                {
                    lSimulatedShots.Add((BotSimulation.SimulatedShot)m_SimulatedShots.Current);
                }
            }

            Func<ShotData> getBestShot = () =>
            {
                if (lSimulatedShots.Count > 0)
                {
                    return lSimulatedShots.OrderByDescending(lSimulatedShot => lSimulatedShot.Score).First().Data;
                }

                return null;
            };

            ShotData lEstimatedShot = getBestShot();

            List<PossibleNudge> lShotBlockingNudges = new List<PossibleNudge>();

            // The line runs from the shooting puck through the ball and 100 units beyond. Each
            // team puck within 10 units of it (squared distance under 100) but not exactly on it
            // becomes a candidate pushing toward its closest point, scored by squared distance.
            if (lEstimatedShot != null)
            {
                IPuck lShotPuck = m_Match.Simulation.Pucks.Where(lPuck => lPuck.PuckId == lEstimatedShot.PuckId).First();

                FpVector2 lOriginToTarget = (lBall.Position - lShotPuck.Position).normalized;
                Line lShotLine = new Line(lShotPuck.Position, lBall.Position + lShotLineExtLength * lOriginToTarget);

                foreach (IPuck lTeamPuck in lTeamPucks)
                {
                    FpVector2 lClosestPoint = lShotLine.GetClosestPointOnLine(lTeamPuck.Position);
                    FpValue lSqrDist = (lClosestPoint - lTeamPuck.Position).sqrMagnitude;

                    if (lSqrDist > FpValue.zero && lSqrDist  < lMaxPuckInterceptSqrDistance)
                    {
                        FpVector2 lForce = (lClosestPoint - lTeamPuck.Position).normalized;

                        lShotBlockingNudges.Add(new PossibleNudge(new Nudge(lTeamPuck, lForce), lSqrDist));
                    }

                }
            }

            // Blocking candidates stay ascending, so the pucks nearest the line go first.
            // Positional ones are reversed, so the pucks farthest from their slot go first.
            lShotBlockingNudges.Sort();
            lPositionalNudges.Sort();

            lPositionalNudges.Reverse();

            // Because blocking runs first, a puck that qualifies for both lists is only ever
            // nudged to block.
            List<int> lPucksNudged = new List<int>();

            int lPositionalNudgesMade = 0;
            int lShotBlockingNudgesMade = 0;

            foreach (PossibleNudge lPossibleNudge in lShotBlockingNudges)
            {
                if (lShotBlockingNudgesMade >= m_Settings.MaxShotBlockingNudges)
                {
                    break;
                }

                if (!lPucksNudged.Contains(lPossibleNudge.Nudge.Puck.PuckId))
                {
                    lShotBlockingNudgesMade ++;

                    lPucksNudged.Add(lPossibleNudge.Nudge.Puck.PuckId);

                    // Each chosen direction is perturbed by the accuracy setting before it is
                    // handed to the callback with flag true.
                    lPossibleNudge.Nudge.NormalisedDirection = PerturbNudge(lPossibleNudge.Nudge.NormalisedDirection, m_Settings.Accuracy);

                    callback(lPossibleNudge.Nudge, true);
                }
            }

            foreach (PossibleNudge lPossibleNudge in lPositionalNudges)
            {
                if (lPositionalNudgesMade >= m_Settings.MaxPositionalNudges)
                {
                    break;
                }

                if (!lPucksNudged.Contains(lPossibleNudge.Nudge.Puck.PuckId))
                {
                    lPositionalNudgesMade ++;

                    lPucksNudged.Add(lPossibleNudge.Nudge.Puck.PuckId);

                    lPossibleNudge.Nudge.NormalisedDirection = PerturbNudge(lPossibleNudge.Nudge.NormalisedDirection, m_Settings.Accuracy);

                    callback(lPossibleNudge.Nudge, true);
                }
            }

            UnityEngine.Debug.Log($"PositionalNudgesMade: {lPositionalNudgesMade}, ShotBlockingNudgesMade: {lShotBlockingNudgesMade}");
        }

        /// <summary>
        /// Thinks for a random time between the configured bounds. It repeatedly picks a candidate
        /// shot and previews a wobbling version of it, then waits for the simulation to go idle and
        /// fires its final choice.
        /// </summary>
        private IEnumerator ShotThink(Action<Shot> lShotPreview, Action<Shot> lShot)
        {
            FpValue lMinPreviewTime = new FpValue("1.0");
            FpValue lMaxPreviewTime = new FpValue("3.0");

            FpValue lTimer = m_Random.Range(m_Settings.ShotThinkTimeMin, m_Settings.ShotThinkTimeMax);
            FpValue lPreviewTimer = FpValue.half;

            List<BotSimulation.SimulatedShot> lSimulatedShots = new List<BotSimulation.SimulatedShot>();
            ShotData lShotChoiceData = null;
            Shot lShotChoice = null;

            Shot lPreviewShot = null;

            #region Func, Delegates

            Func<FpVector2, FpValue, FpVector2> perturbShot = (lForce, lAccuracy) =>
            {
                FpVector2 lPerturbVector = m_Random.OnUnitCircle();

                FpVector2 lForceDir = lForce.normalized;
                FpValue lForceMag = lForce.magnitude;

                // Length is scaled by a random factor in [0.8, 1.2] blended toward 1 by accuracy;
                // at accuracy 1 the factor is exactly 1.
                lForceMag *= FpMath.Lerp(m_Random.Range((FpValue)0.8f, (FpValue)1.2f), FpValue.one, lAccuracy);

                if (FpVector2.Dot(lForceDir, lPerturbVector) < FpValue.zero)
                {
                    lPerturbVector = -lPerturbVector;
                }

                FpVector2 lForcePerturbedDir = FpVector2.Lerp(lPerturbVector, lForceDir, FpMath.Clamp01(lAccuracy));

                FpVector2 lPerturbedForce = lForceMag * lForcePerturbedDir;

                return lPerturbedForce;
            };

            Func<ShotData, Shot> shotFromShotData = (lShotData) =>
            {
                return new Shot(m_Match.Simulation.Pucks.Where(p => p.PuckId == lShotData.PuckId).First(), lShotData.Force);
            };

            Func<ShotData> getBestShot = () =>
            {
                if (lSimulatedShots.Count > 0)
                {
                    return lSimulatedShots.OrderByDescending(lSimulatedShot => lSimulatedShot.Score).First().Data;
                }

                return null;
            };

            Func<ShotData> getRandomShot = () =>
            {
                if (lSimulatedShots.Count > 0)
                {
                    // Indexes by the raw random value modulo the count; half the time the chosen
                    // shot is returned with zero force.
                    ShotData lShotData = lSimulatedShots[m_Random.Next().rawValue % lSimulatedShots.Count].Data;

                    return m_Random.Next() > FpValue.half ? lShotData : new ShotData(lShotData.PuckId, FpVector2.zero);
                }

                return null;
            };

            Action updateShots = () =>
            {
                while (m_SimulatedShots.MoveNext() && m_SimulatedShots.Current != null)
                {
                    lSimulatedShots.Add((BotSimulation.SimulatedShot)m_SimulatedShots.Current);
                }

                // The preview timer resets to the smaller of the remaining time and a random 1 to
                // 3 seconds. With 2.5 left and a roll of 2, 2.5 - 2 = 0.5 < 1, so it takes the
                // best shot; with 5 left and 1.5 rolled it takes a random one.
                if (lTimer < FpValue.zero || lPreviewTimer < FpValue.zero)
                {
                    if (lSimulatedShots.Count > 0)
                    {
                        lPreviewTimer = FpMath.Min(lTimer, m_Random.Range(lMinPreviewTime, lMaxPreviewTime));

                        ShotData lShotData = lTimer - lPreviewTimer < FpValue.one ? getBestShot() : getRandomShot();

                        // This is a reference comparison, so getting the same best ShotData again
                        // keeps the current choice and its perturbation; a new choice is perturbed
                        // once at full accuracy.
                        if (lShotChoiceData != lShotData)
                        {
                            lShotChoiceData = lShotData;
                            lShotChoice = shotFromShotData(lShotChoiceData);
                            lShotChoice.Force = perturbShot(lShotChoice.Force, m_Settings.Accuracy);
                            lPreviewShot = new Shot(lShotChoice.Puck, lShotChoice.Force);
                        }
                    }
                }
            };

            #endregion

            while (lTimer > FpValue.zero)
            {
                lTimer -= m_ThinkTime;
                lPreviewTimer -= m_ThinkTime;
                // Zeroing ensures one frame's elapsed time is subtracted only once.
                m_ThinkTime = FpValue.zero;

                updateShots();

                if (lShotChoice != null && lPreviewShot != null)
                {
                    // The preview's accuracy blends from 1 toward the setting by 0.5 ×
                    // clamp01(time left − 1). With accuracy 0.4 and 2 seconds left, the weight is
                    // 0.5, giving 0.7; in the final second it is 1, so the preview settles on the
                    // real choice.
                    lPreviewShot.Force = perturbShot(lShotChoice.Force, FpMath.Lerp(FpValue.one, m_Settings.Accuracy, FpValue.half * FpMath.Clamp01(lTimer - FpValue.one)));

                    lShotPreview(lPreviewShot);
                }

                yield return null;
            }

            while (!m_BotSimulation.Idle)
            {
                yield return null;
            }

            // Here the timer has run out. If it is below zero, the preview timer equals it and the
            // difference is 0, so the best of all collected shots is chosen.
            updateShots();

            // If no shots were ever collected, no shot callback fires.
            if (lShotChoice != null)
            {
                lShot(lShotChoice);
            }
        }
        #endregion
    }
}
