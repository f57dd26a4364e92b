/*
 * Runs one networked match on the client as a state machine. Server socket messages, simulation
 * events and per-frame updates all reach Match, which checks that a current state exists,
 * validates most socket payloads, and forwards each one to that state's virtual handler. A regular
 * match runs Begin, Intro, WaitForTurn, ReadInput and Simulate, then goes to Replay after a goal
 * or back to WaitForTurn, and finishes in End. ReSync rebuilds the match by re-simulating
 * confirmed turns, while Error and Suspended handle failures and app suspension. A separate Ftux
 * set of states runs a scripted tutorial driven by FtuxController stages. All states read and
 * write the shared Match fields directly, and many transitions call ChangeState and then pass a
 * held message to Context.CurrentState.
 */
using BriviRix.FixedMath;
using BriviRix.Patterns;
using BriviRix.Visual;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using System.Reflection;
using ZenveVio;
using BriviRix;
using ZenveVio.Validation;
using BrivaRo.Metrics;

namespace BriviRix
{
    using PlayerID = Match.PlayerID;
    using Vec3 = Vector3;

    /// <summary>
    /// Holds all per-match data shared by the nested states. Each nested MatchState reaches it
    /// through Context and reads or writes its private fields directly, so changing a field's
    /// meaning affects every state that touches it.
    /// </summary>
    public class Match : StateMachine<Match, Match.MatchState>
    {
        /// <summary>
        /// One instance of each state is created in the constructor and reused for the whole match.
        /// A state's own fields therefore survive between visits unless its BeginState resets them.
        /// </summary>
        private MatchState_Begin m_StateBegin;
        private MatchState_Intro m_StateIntro;
        private MatchState_Error m_StateError;
        private MatchState_ReadInput m_StateReadInput;
        private MatchState_Replay m_StateReplay;
        private MatchState_Suspended m_StateSuspended;
        private MatchState_ReSync m_StateReSync;
        private MatchState_Simulate m_StateSimulate;
        private MatchState_WaitForTurn m_StateWaitForTurn;
        private MatchState_End m_StateEnd;
        private MatchState_FtuxLoad m_StateFtuxLoad;
        private MatchState_FtuxReadInput m_StateFtuxReadInput;
        private MatchState_FtuxSimulate m_StateFtuxSimulate;
        private MatchState_FtuxWaitForTurn m_StateFtuxWaitForTurn;
        private MatchState_FtuxSuspended m_StateFtuxSuspended;

        /// <summary>
        /// Factories called when match data arrives, in Begin or FtuxLoad, to build the local and
        /// remote Player objects once the local side is known.
        /// </summary>
        private Func<Match, Player> m_GetPlayerLocal;
        private Func<Match, Player> m_GetPlayerRemote;
        /// <summary>
        /// Player objects stored by side rather than by role. ShotPlayer and NudgePlayer pick
        /// between them from m_ActivePlayer.
        /// </summary>
        private Player m_PlayerA;
        private Player m_PlayerB;
        /// <summary>
        /// Side played by this client. It is A when PlayerA.PlayerId in the match data equals the
        /// socket's LocalPlayerId, and B in every other case.
        /// </summary>
        private PlayerID m_LocalPlayer;
        private MatchSocket m_Socket;
        private ISimulation m_Simulation;
        private IMatchInput m_Input;
        private IVisualization m_Visualization;
        /// <summary>
        /// Starts as Normal. Simulate moves it to BriviRix and then to SuddenDeath when the clock
        /// runs out on a draw.
        /// </summary>
        private Phase m_Phase;
        /// <summary>
        /// Clock for the current phase in fixed-point time. Simulation steps, goals and
        /// SimulationOver events reduce it, and every reduction is clamped at zero.
        /// </summary>
        private FpValue m_RemainingTime;
        /// <summary>
        /// Set to -1 before the first turn. ReadInput.BeginState increments it, so the first live
        /// turn is 0, and ReSync rebuilds it the same way from -1.
        /// </summary>
        private int m_TurnIndex;
        /// <summary>
        /// Kickoff at match start and after each goal. ReadInput.EndState turns it into Play, so a
        /// kickoff covers one turn. While it is Kickoff, WaitForTurn resets formations and
        /// SwitchPlayerTurn leaves the shooter unchanged.
        /// </summary>
        private TurnType m_TurnType;
        /// <summary>
        /// Side that shoots this turn. The other side nudges.
        /// </summary>
        private PlayerID m_ActivePlayer;
        private int m_RandomSeed;
        private PositionStatCollection m_PositionStats;
        /// <summary>
        /// Recorded by HandleGoalScored so that Replay can play the celebration for the scorer.
        /// </summary>
        private PlayerID m_LastScoringPlayer;
        private GameCategory m_MatchCategory;
        /// <summary>
        /// When true, WaitForTurn clears it and goes straight to ReadInput instead of sending
        /// OP_CLIENT_READY. The intro skip and timeout paths set it after they have already sent
        /// ready, and a turn start during a replay also sets it. Replay.BeginState clears it.
        /// </summary>
        private bool m_HasSkippedIntro_Replay;
        private bool m_WasRejoined;
        /// <summary>
        /// Last confirmed shot and nudges. Simulate, FtuxSimulate and every Replay pass animate
        /// this turn from them.
        /// </summary>
        private ShotData m_PrevTurnShot;
        private NudgeData[] m_PrevTurnNudges;
        /// <summary>
        /// A non-null value marks a friendly match (see IsFriendly). In a friendly, an absent
        /// opponent is not played by this client.
        /// </summary>
        private string m_FriendInstanceId;
        /// <summary>
        /// Counted from the local view. Nudges applied on a turn the local player shot count as
        /// received, and all others count as sent. ReSync's match data resets both counters.
        /// </summary>
        private int m_NudgesSent;
        private int m_NudgesReceived;

        public enum TurnType
        {
            Play,
            Kickoff
        }

        public enum GameCategory
        {
            Regular,
            Ftux 
        }

        /// <summary>
        /// Handles the simulation's pass event. If the receiving puck belongs to the shooting side,
        /// Simulate.EndState skips the turn switch, so the same player shoots again next turn.
        /// </summary>
        private void PuckPass(int lPuckPassFromId, int lPuckPassToId) {
            IPuck lPuckPassTo = Simulation.GetPuck(lPuckPassToId);

            if (lPuckPassTo.PlayerId == ActivePlayer) {
                m_StateSimulate.m_hasPassed = true;
            }
        }

        /// <summary>
        /// Base for all states. Unexpected events are only logged, while suspend, resume, new match
        /// data, resync requests and fatal errors trigger a transition by default. Concrete states
        /// override only what they need.
        /// </summary>
        public abstract class MatchState : State
        {
            public MatchState(Match lContext) :
                base(lContext)
            {
            }

            public virtual void Update(float lElapsedTime)
            {

            }

            public virtual void GoalScored(FpValue lSimulationTime, PlayerID lPlayer)
            {
                Debug.LogWarning("[MatchState] " + GetType().Name + ": Unhandled event 'GoalScored'.");
            }

            public virtual void SimulationOver(FpValue lSimulationTime)
            {
                Debug.LogError("[MatchState] " + GetType().Name + ": Unhandled event 'SimulationOver'.");
            }

            /// <summary>
            /// By default suspension enters Suspended. Suspended overrides nothing, so a later
            /// resume reaches the base AppResume below.
            /// </summary>
            public virtual void AppSuspend()
            {
                Debug.LogWarning("[MatchState] " + GetType().Name + ":  AppSuspend, switching to Suspended state.");
                Context.ChangeState(Context.m_StateSuspended);
            }

            /// <summary>
            /// Asks the server for a resync before entering ReSync. ReSync does nothing further
            /// until an OP_MATCH_DATA reaches it.
            /// </summary>
            public virtual void AppResume()
            {
                Debug.LogWarning("[MatchState] " + GetType().Name + ":  AppResume - switching to Resync state.");
                Context.m_Socket.OP_REQUEST_RESYNC();
                Context.ChangeState(Context.m_StateReSync);
            }

            /// <summary>
            /// Match data arriving outside Begin, ReSync or FtuxLoad restarts synchronisation. It
            /// enters ReSync first and then sends the same message back through
            /// Match.OP_MATCH_DATA, so it is validated again and reaches ReSync's override.
            /// </summary>
            public virtual void OP_MATCH_DATA(OP_MATCH_DATA_DATA lMessageData)
            {
                Context.ChangeState(Context.m_StateReSync);
                Context.OP_MATCH_DATA(lMessageData);
            }

            public virtual void OP_TURN_START(OP_TURN_START_DATA lMessageData)
            {
                Debug.LogWarning("[MatchState] " + GetType().Name + ": Unhandled event 'OP_TURN_START'.");
            }

            public virtual void OP_SHOT_CONFIRM(OP_SHOT_CONFIRM_DATA lMessageData)
            {
                Debug.LogWarning("[MatchState] " + GetType().Name + ": Unhandled event 'OP_SHOT_CONFIRM'.");
            }

            public virtual void OP_SHOT_CONFIRM_HIST(OP_SHOT_CONFIRM_HIST_DATA lMessageData)
            {
                Debug.LogError("[MatchState] " + GetType().Name + ": OP_SHOT_CONFIRM_HIST unhandled.");
            }

            /// <summary>
            /// Enters ReSync directly. Unlike AppResume, it sends no OP_REQUEST_RESYNC to the
            /// server.
            /// </summary>
            public virtual void OP_CLIENT_MUST_RESYNC(OP_CLIENT_MUST_RESYNC_DATA lMessageData)
            {
                Debug.LogWarning("[MatchState] " + GetType().Name + ":  OP_CLIENT_MUST_RESYNC - triggering Ev_ErrorRestartRequired.");
                Context.ChangeState(Context.m_StateReSync);
            }

            /// <summary>
            /// The state change comes first, so Error.BeginState has already unloaded the
            /// visualization and disconnected the socket before Ev_ErrorFatal listeners run.
            /// </summary>
            public virtual void OP_GAME_EXCEPTION_FATAL(OP_GAME_EXCEPTION_FATAL_DATA lMessageData)
            {
                Debug.LogWarning("[MatchState] " + GetType().Name + ":  OP_GAME_EXCEPTION_FATAL - the current match must be abandoned. Triggering Ev_ErrorFatal");
                Context.ChangeState(Context.m_StateError);
                if(Context.Ev_ErrorFatal != null) {
                    Context.Ev_ErrorFatal();
                }
            }

            public virtual void OP_SERVER_READY(OP_SERVER_READY_DATA lMessageData)
            {
                Debug.LogWarning("[MatchState] " + GetType().Name + ": Unhandled event 'OP_SERVER_READY'.");
            }

            public virtual void OP_GAME_END_CONFIRM(OP_GAME_END_CONFIRM_DATA lMessageData)
            {
                Debug.LogWarning("[MatchState] " + GetType().Name + ": Unhandled event 'OP_GAME_END_CONFIRM'.");
            }

            /// <summary>
            /// Only reports the inconsistency and raises the event. The match stays in its current
            /// state.
            /// </summary>
            public virtual void OP_SHOT_OUTCOME_MISMATCH(OP_SHOT_OUTCOME_MISMATCH_DATA lMessageData)
            {
                Debug.LogError("[MatchState] " + GetType().Name + ": OP_SHOT_OUTCOME_MISMATCH  Server reported turn data inconsistent across clients.");
                Context.Ev_MatchDeterminismInconsistency?.Invoke();
            }

            public virtual void OP_SHOT_PREVIEW(OP_SHOT_PREVIEW_DATA lMessageData)
            {
                Debug.LogWarning("[MatchState] " + GetType().Name + ": Unhandled event 'OP_SHOT_PREVIEW'.");
            }

            public virtual void OP_CLIENT_READY()
            {
                Debug.LogWarning("[MatchState] " + GetType().Name + ": Unhandled event 'OP_CLIENT_READY'.");
            }
        }


        /// <summary>
        /// First regular state. It waits for OP_MATCH_DATA and buffers every shot confirmation,
        /// live or history, that arrives earlier so none is dropped.
        /// </summary>
        public class MatchState_Begin : MatchState
        {
            OP_MATCH_DATA_DATA.MatchParticipant m_PlayerA;
            OP_MATCH_DATA_DATA.MatchParticipant m_PlayerB;
            List<OP_SHOT_CONFIRM_DATA> m_EarlyShotData;

            public MatchState_Begin(Match lContext) : base(lContext) 
            {
            }

            /// <summary>
            /// A fresh buffer is created on every entry.
            /// </summary>
            public override void BeginState() 
            {
                m_EarlyShotData = new List<OP_SHOT_CONFIRM_DATA>();
            }

            /// <summary>
            /// Passes the buffered confirmations to Context.CurrentState in arrival order. If there
            /// is no current state, it only logs how many were left unhandled. The buffer is then
            /// released.
            /// </summary>
            public override void EndState() 
            {
                if (Context.CurrentState != null) {
                    for (int i = 0; i < m_EarlyShotData.Count; ++i) {
                        Context.CurrentState.OP_SHOT_CONFIRM(m_EarlyShotData[i]);
                    }
                }
                else if(m_EarlyShotData.Count > 0) {
                    Debug.LogError("[MatchState_Begin] Forced resunc likely, as potentially ignoring " + m_EarlyShotData.Count + " OP_SHOT_CONFIRM messages.");
                }
                m_EarlyShotData = null;
            }

            /// <summary>
            /// History confirmations are buffered like live ones, because the history data type is
            /// passed to OP_SHOT_CONFIRM.
            /// </summary>
            public override void OP_SHOT_CONFIRM_HIST(OP_SHOT_CONFIRM_HIST_DATA lMessageData)
            {
                OP_SHOT_CONFIRM(lMessageData);
            }

            public override void OP_SHOT_CONFIRM(OP_SHOT_CONFIRM_DATA lMessageData)
            {
                m_EarlyShotData.Add(lMessageData);
            }

            /// <summary>
            /// Sets up a match from server data. It picks the local side, builds both Players, and
            /// resets phase, clock (MATCH_LENGTH_MAIN), turn index, turn type (Kickoff) and shooter
            /// (A) before the intro starts. ReSync.OP_MATCH_DATA resets the same values.
            /// </summary>
            public override void OP_MATCH_DATA(OP_MATCH_DATA_DATA lMessageData)
            {
                Context.m_FriendInstanceId = lMessageData.FriendInstanceId;
                Context.m_RandomSeed = lMessageData.RandomSeed;
                // Example: if PlayerA.PlayerId equals the socket's id, local is A, so m_PlayerA
                // comes from m_GetPlayerLocal and m_PlayerB from m_GetPlayerRemote. Otherwise the
                // two are swapped.
                Context.m_LocalPlayer = lMessageData.PlayerA.PlayerId == Context.m_Socket.LocalPlayerId ? PlayerID.A : PlayerID.B;
                // Stored on the socket because Intro, End, ReSync and the final report all read
                // the match data from there.
                Context.m_Socket.ServerMatchData = lMessageData;
                Context.m_PlayerA = (Context.m_LocalPlayer == PlayerID.A) ? Context.m_GetPlayerLocal(Context) : Context.m_GetPlayerRemote(Context);
                Context.m_PlayerB = (Context.m_LocalPlayer == PlayerID.B) ? Context.m_GetPlayerLocal(Context) : Context.m_GetPlayerRemote(Context);
                // Player IDs are assigned by side after construction, whichever factory built each
                // object.
                Context.m_PlayerA.PlayerID = Match.PlayerID.A;
                Context.m_PlayerB.PlayerID = Match.PlayerID.B;
                Context.m_Phase = Match.Phase.Normal;
                Context.RemainingTime = Match.MATCH_LENGTH_MAIN;
                // Set to -1 so that the first ReadInput.BeginState increment yields turn 0.
                Context.m_TurnIndex = -1;
                Context.m_TurnType = Match.TurnType.Kickoff;
                Context.m_ActivePlayer = Match.PlayerID.A;

                Context.ChangeState(Context.m_StateIntro);
            }

            /// <summary>
            /// The existing comment explains why this is ignored. Staying in Begin keeps the buffer
            /// of early confirmations intact.
            /// </summary>
            public override void OP_CLIENT_MUST_RESYNC(OP_CLIENT_MUST_RESYNC_DATA lMessageData)
            {
                // we receive this when the client is re-syncing 
                // The next message should be either a turn start or a full resync
                Debug.LogWarning("[MatchState_Begin] " + GetType().Name + ":  OP_CLIENT_MUST_RESYNC - Ignoring.");
            }
        }


        /// <summary>
        /// Final regular state. It sends the game-end report on entry and plays the end
        /// visualization. It finishes only after both the server's confirmation and the
        /// visualization callback have arrived, in either order.
        /// </summary>
        public class MatchState_End : MatchState
        {
            /// <summary>
            /// Splits the flat puck list into two teams: positions 0 to 4 go to the first entry and
            /// positions 5 to 9 to the second.
            /// </summary>
            private const int PUCKS_PER_TEAM = 5;

            private bool m_HasFinishedVisulisationMatchEnd;
            private OP_GAME_END_CONFIRM_DATA m_GameEndConfirmData;

            public MatchState_End(Match lContext) : base(lContext)
            {
            }
            
            public override void BeginState()
            {
                // The report goes out before the end visualization starts, so the server's
                // confirmation can arrive while the visualization is still playing.
                SendOpGameEndMessage();

                Context.m_Visualization.Event_BeginMatchEnd(() => {
                    FenmevoMetrics.Instance.LogMatch_TimeUpEnd();
                    m_HasFinishedVisulisationMatchEnd = true;
                    FinaliseMatch();
                    if (CrowdController.Instance != null) {
                        CrowdController.Instance.StopCrowd();
                    }
                });
            }

            /// <summary>
            /// Builds one entry per side holding its player id, score and per-puck stats. A puck's
            /// position in Simulation.Pucks decides both its side and its slot. Example: i = 7 goes
            /// to entry 7 / 5 = 1 (side B) at slot 7 % 5 = 2.
            /// </summary>
            private void SendOpGameEndMessage()
            {
                GameEndPlayerData[] lGameEndData = new GameEndPlayerData[2];
                lGameEndData[0] = new GameEndPlayerData(Context.m_Socket.ServerMatchData.PlayerA.PlayerId, Context.PlayerAScore, new PuckStat[PUCKS_PER_TEAM]);
                lGameEndData[1] = new GameEndPlayerData(Context.m_Socket.ServerMatchData.PlayerB.PlayerId, Context.PlayerBScore, new PuckStat[PUCKS_PER_TEAM]);
                IPuck[] lPucks = Context.Simulation.Pucks.ToArray();
                for (int i = 0; i < lPucks.Length; ++i)
                {
                    int lPuckIndex = i % PUCKS_PER_TEAM;
                    lGameEndData[i / PUCKS_PER_TEAM].PuckStats[lPuckIndex] = new PuckStat(lPucks[i].PuckId, (int)lPucks[i].Stamina);
                }

                // The report carries the final turn index and the simulation's physics hash as
                // text, along with both sides' data.
                Context.m_Socket.OP_GAME_END(new OP_GAME_END_DATA(Context.m_TurnIndex, Context.m_Simulation.GetPhysHash().ToString(), lGameEndData));
            }

            /// <summary>
            /// Stores the confirmation and tries to finish. FinaliseMatch does nothing until the
            /// visualization callback has also run.
            /// </summary>
            public override void OP_GAME_END_CONFIRM(OP_GAME_END_CONFIRM_DATA lGameEndConfirmData)
            {
                m_GameEndConfirmData = lGameEndConfirmData;
                FinaliseMatch();
            }

            /// <summary>
            /// A resync request after the match ended would rebuild the match, so it is only
            /// logged.
            /// </summary>
            public override void OP_CLIENT_MUST_RESYNC(OP_CLIENT_MUST_RESYNC_DATA lMessageData)
            {
                Debug.LogWarning("[MatchState_End] Received OP_CLIENT_MUST_RESYNC. Ignoring since match has ended.");
            }

            /// <summary>
            /// Only error code 518 still goes through the base handler, which enters Error and
            /// raises Ev_ErrorFatal. Every other fatal code is only logged once the match has
            /// ended.
            /// </summary>
            public override void OP_GAME_EXCEPTION_FATAL(OP_GAME_EXCEPTION_FATAL_DATA lMessageData)
            {
                if (lMessageData.ErrorCode == 518) {
                    base.OP_GAME_EXCEPTION_FATAL(lMessageData);
                    return;
                }

                Debug.LogWarning("[MatchState_End] Received OP_GAME_EXCEPTION_FATAL: " + lMessageData.ErrorCode + ". Ignoring since match has ended.");
            }

            /// <summary>
            /// Resume and suspend are ignored here, so the base handlers cannot move an ended match
            /// into ReSync or Suspended.
            /// </summary>
            public override void AppResume()
            {
                Debug.LogWarning("[MatchState_End] Received AppResume. Ignoring since match has ended.");
            }

            public override void AppSuspend()
            {
                Debug.LogWarning("[MatchState_End] Received AppSuspend. Ignoring since match has ended.");
            }

            /// <summary>
            /// Called from both the confirmation handler and the visualization callback. It acts
            /// only when both the confirmation data and the finished flag are present, so whichever
            /// arrives second unloads the visuals, disconnects and raises Ev_OnMatchEnd with the
            /// server's data.
            /// </summary>
            private void FinaliseMatch()
            {
                if (m_GameEndConfirmData != null && m_HasFinishedVisulisationMatchEnd)
                {
                    Context.m_Visualization.Unload();
                    Context.m_Socket.Disconnect();

                    if (Context.Ev_OnMatchEnd != null)
                        Context.Ev_OnMatchEnd(m_GameEndConfirmData);

                }
            }
        }

        /// <summary>
        /// Terminal state after a fatal error. It unloads and disconnects on entry, then only logs
        /// later resync requests, fatal errors and suspends. AppResume keeps the base behaviour.
        /// </summary>
        public class MatchState_Error : MatchState
        {
            public MatchState_Error(Match lContext)
                : base(lContext)
            {
            }

            public override void BeginState()
            {
                Context.m_Visualization.Unload();
                Context.m_Socket.Disconnect();
            }

            public override void OP_CLIENT_MUST_RESYNC(OP_CLIENT_MUST_RESYNC_DATA lMessageData)
            {
                Debug.LogWarning("[MatchState_Error] Received OP_CLIENT_MUST_RESYNC. Ignoring since match has errored.");
            }

            public override void OP_GAME_EXCEPTION_FATAL(OP_GAME_EXCEPTION_FATAL_DATA lMessageData)
            {
                Debug.LogWarning("[MatchState_Error] Received OP_GAME_EXCEPTION_FATAL: "+lMessageData.ErrorCode+". Ignoring since match has errored.");
            }

            public override void AppSuspend()
            {
                Debug.LogWarning("[MatchState_Error] Received AppSuspend. Ignoring since match has errored.");
            }

        }


        /// <summary>
        /// Loads the simulation and visualization from the stored match data, plays the intro, and
        /// sorts out the races between loading, the intro, early shot confirmations and early turn
        /// starts. A confirmation seen here means turns have already been played, so once loading
        /// ends the state moves to ReSync as a rejoin.
        /// </summary>
        public class MatchState_Intro : MatchState
        {
            OP_MATCH_DATA_DATA.MatchParticipant m_PlayerA;
            OP_MATCH_DATA_DATA.MatchParticipant m_PlayerB;
            /// <summary>
            /// Holds a turn start that arrived before the visualization finished loading.
            /// OnGameLoaded acts on it.
            /// </summary>
            OP_TURN_START_DATA m_RecievedTurnStart;

            /// <summary>
            /// Confirmations collected during loading and the intro. MoveToResyncState feeds them
            /// to ReSync after the match data.
            /// </summary>
            List<OP_SHOT_CONFIRM_DATA> m_EarlyShotData;

            /// <summary>
            /// These flags are not reset in BeginState, so they keep their values from earlier
            /// entries.
            /// </summary>
            private bool m_ResyncRequired;
            private bool m_IntroPlaying;
            private bool m_VisulizationLoaded;
            
            private bool m_Skipped;
            /// <summary>
            /// Seconds after the intro starts before this client declares itself ready without
            /// waiting for a skip.
            /// </summary>
            private const float INTROTIME = 8;
            private float m_ElapsedTime;
            public MatchState_Intro(Match lContext) : base(lContext)
            {
            }

            /// <summary>
            /// Raises the loading event, looks up both teams and their puck card ids, and loads the
            /// simulation with each side's formation and the ball at the origin. It then starts an
            /// asynchronous visualization load that calls OnGameLoaded when done.
            /// </summary>
            public override void BeginState()
            {
                if (Context.Ev_OnMatchConfirmedAndLoading != null) {
                    Context.Ev_OnMatchConfirmedAndLoading();
                }
                m_EarlyShotData = new List<OP_SHOT_CONFIRM_DATA>();

                OP_MATCH_DATA_DATA lMatchData = Context.m_Socket.ServerMatchData;

                Team lTeamA = TeamLookupController.Instance[lMatchData.PlayerA.ClubId];
                int[] lPuckLibraryCardsA = (from p in lMatchData.PlayerA.Pucks select p.CardId).ToArray();

                Team lTeamB = TeamLookupController.Instance[lMatchData.PlayerB.ClubId];
                int[] lPuckLibraryCardsB = (from p in lMatchData.PlayerB.Pucks select p.CardId).ToArray();

                m_ElapsedTime = 0.0f;
                m_Skipped = false;

                var statsController = ZenveVio.Singleton<PositionStatCollection>.Instance;
                var allPucksFromA = lMatchData.PlayerA.Pucks.Select(p => statsController[p.Position][p.Tier][p.Level]).ToArray();
                var allPucksFromB = lMatchData.PlayerB.Pucks.Select(p => statsController[p.Position][p.Tier][p.Level]).ToArray();

                m_PlayerA = lMatchData.PlayerA;
                m_PlayerB = lMatchData.PlayerB;
                Context.m_Simulation.Load(lMatchData.RandomSeed, 
                    ZenveVio.Singleton<FormationController>.Instance[lMatchData.PlayerA.Formation], 
                    ZenveVio.Singleton<FormationController>.Instance[lMatchData.PlayerB.Formation], 
                    FpVector2.zero,
                    lMatchData.PlayerA.Pucks,
                    lMatchData.PlayerB.Pucks, Context.m_PositionStats);
                Context.m_Visualization.Load(
                    Context.m_Simulation,
                    Context,
                    Context.m_Socket,
                    lTeamA,
                    lTeamB,
                    lPuckLibraryCardsA,
                    lPuckLibraryCardsB,
                    lMatchData.PlayerA.KitSelection,
                    lMatchData.PlayerB.KitSelection,
                    lMatchData.PlayerA.EventLevel,
                    lMatchData.PlayerB.EventLevel,
                    OnGameLoaded);
            }

            /// <summary>
            /// The timer runs only once the intro is playing (or was skipped). Because a skip is
            /// only possible while the intro plays, the 8 second limit is always measured from the
            /// intro's start, not from the skip.
            /// </summary>
            public override void Update(float lElapsedTime)
            {
                if (!m_IntroPlaying && !m_Skipped)
                    return;

                m_ElapsedTime += lElapsedTime;
                if(m_ElapsedTime > INTROTIME) {
                    m_Skipped = true;
                    Context.m_HasSkippedIntro_Replay = true;
                    // Ready messages carry Attack when the local side is the current shooter and
                    // Defend otherwise. Every state that sends OP_CLIENT_READY uses this same
                    // rule.
                    Context.m_Socket.OP_CLIENT_READY(new OP_CLIENT_READY_DATA(Context.m_LocalPlayer == Context.m_ActivePlayer ? eShotMode.Attack : eShotMode.Defend));
                    Context.m_Visualization.Event_IntroTimeout();
                }
            }

            /// <summary>
            /// History confirmations are treated like live ones.
            /// </summary>
            public override void OP_SHOT_CONFIRM_HIST(OP_SHOT_CONFIRM_HIST_DATA lMessageData)
            {
                OP_SHOT_CONFIRM(lMessageData);
            }

            /// <summary>
            /// Any confirmation during the intro means the match has moved on. The state flags a
            /// resync, keeps the message for ReSync, and cuts short an intro that is already
            /// playing.
            /// </summary>
            public override void OP_SHOT_CONFIRM(OP_SHOT_CONFIRM_DATA lMessageData)
            {
                m_ResyncRequired = true;
                m_EarlyShotData.Add(lMessageData); // store the shot for later
                if(m_IntroPlaying) {
                    Debug.Log("[MatchState_Intro] Skipping active introduction as a resync will be performed.");
                    Context.m_Visualization.Event_SkipActiveIntro();
                }
            }

            /// <summary>
            /// Callback for the finished visualization load. It reports player details and resets
            /// formations, then either starts the intro (no confirmation seen yet) or goes straight
            /// to ReSync. Finally it acts on a turn start held during loading.
            /// </summary>
            private void OnGameLoaded()
            {
                m_VisulizationLoaded = true;
                if (Context.Ev_OnPlayerDetailsReceived != null)
                {
                    Context.Ev_OnPlayerDetailsReceived(m_PlayerA, m_PlayerB);
                }

                Context.Simulation.ResetFormations();

                // If we resync, there is no intro
                if (!m_ResyncRequired)
                {
                    // The first callback runs when the intro finishes. It resyncs if a
                    // confirmation arrived meanwhile, and otherwise attaches the visualization to
                    // the simulation. The second moves to WaitForTurn only while Intro is still
                    // current; if ReSync or a turn start already left Intro, it only logs the skip
                    // metric.
                    Context.m_Visualization.Event_BeginMactchIntro(delegate
                    {  
                        // Handle when we finish intro
                        if (m_ResyncRequired)
                        {
                            Debug.Log("[MatchState_Intro] Introduction complete, resyncing.");
                            MoveToResyncState();
                        }
                        else
                        {
                            Debug.Log("[MatchState_Intro] Introduction complete, waiting for turn.");
                            Context.m_Visualization.Event_AttachCallbacks(Context.m_Simulation);
                        }                        
                    },
                    delegate
                    {
                        if (Context.CurrentState == Context.m_StateIntro)
                        {
                            Context.ChangeState(Context.m_StateWaitForTurn);
                        }
                        else
                        {
                            FenmevoMetrics.Instance.LogMatch_IntroSkipped();
                        }        
                        
                        FenmevoMetrics.Instance.LogMatch_IntroFinished();
                    },

                    // Called when we click skip
                    delegate
                    {
                        // The guard means ready is sent at most once, whether the player presses
                        // skip or the 8 second timeout fires first.
                        if (!Context.m_HasSkippedIntro_Replay && !m_Skipped)
                        {
                            Context.m_Socket.OP_CLIENT_READY(new OP_CLIENT_READY_DATA(Context.m_LocalPlayer == Context.m_ActivePlayer ? eShotMode.Attack : eShotMode.Defend));
                            Context.m_HasSkippedIntro_Replay = true;
                            m_Skipped = true;
                        }
                    });
                    m_IntroPlaying = true;
                }

                // Raised even when the match goes straight to resync below.
                if (Context.Ev_OnMatchBegin != null)
                {
                    Context.Ev_OnMatchBegin();
                }

                // Once the game is loaded, if we need to resync, so the player doesn't think they went into a match,
                // We don't play the intro
                if (m_ResyncRequired)
                {
                    Debug.Log("[MatchState_Intro] Entirely skipping introduction as a resync will be performed.");
                    MoveToResyncState();
                }

                // If we receieve a turn start while loading, we can continue without a resync - The replay would be weird
                if (m_RecievedTurnStart != null)
                {
                    Debug.Log("[MatchState_Intro] We received a TURN_START BEFORE the visulization was loaded enacting now.");
                    SkipReplayAfterTurnStart(m_RecievedTurnStart);
                }
            }

            /// <summary>
            /// The opponent has signalled ready, which is shown as an opponent skip.
            /// </summary>
            public override void OP_CLIENT_READY()
            {
                Context.m_Visualization.Event_OpponentSkip();
            }

            /// <summary>
            /// Ignored so the intro keeps running. A later turn start or a full match data message
            /// drives the next step.
            /// </summary>
            public override void OP_CLIENT_MUST_RESYNC(OP_CLIENT_MUST_RESYNC_DATA lMessageData)
            {
                // we receive this when the client is re-syncing
                // The next message should be either a turn start or a full resync
                Debug.LogWarning("[MatchState_Intro] " + GetType().Name + ":  OP_CLIENT_MUST_RESYNC - Ignoring.");
            }

            /// <summary>
            /// Once the visuals are loaded, the turn starts at once. Before that, only the latest
            /// turn start is kept, because a newer one overwrites the older, until OnGameLoaded
            /// acts on it.
            /// </summary>
            public override void OP_TURN_START(OP_TURN_START_DATA lMessageData)
            {
                if (m_VisulizationLoaded)
                {
                    Debug.Log("[MatchState_Intro] We received a TURN_START AFTER the visulization was loaded enacting now.");
                    SkipReplayAfterTurnStart(lMessageData);
                }
                else
                {
                    m_RecievedTurnStart = lMessageData;
                }
            }

            /// <summary>
            /// Enters WaitForTurn, whose BeginState either sends ready or, after an intro skip or
            /// timeout, goes straight on to ReadInput. The turn start is then passed to whichever
            /// state is current. Either way it reaches ReadInput: WaitForTurn's own handler also
            /// moves to ReadInput and forwards it.
            /// </summary>
            private void SkipReplayAfterTurnStart(OP_TURN_START_DATA lMessageData)
            {
                // We've recieved a turn start whilst loading - Rather than replay the match, we need to stop the replay
                Context.ChangeState(Context.m_StateWaitForTurn);
                Context.m_Visualization.Event_SkipActiveIntro();
                Context.CurrentState.OP_TURN_START(lMessageData);
                m_RecievedTurnStart = null;
            }

            /// <summary>
            /// Marks ReSync as a rejoin, which gives it the rejoin visuals and timer, then enters
            /// it. Next it replays the stored match data so ReSync resets the match and learns the
            /// history length. Last it feeds the buffered confirmations; that order matters because
            /// ReSync's match data handler discards any turn data already held.
            /// </summary>
            private void MoveToResyncState()
            {
                Context.m_StateReSync.Rejoining = true;
                Context.ChangeState(Context.m_StateReSync);
                Context.CurrentState.OP_MATCH_DATA(Context.m_Socket.ServerMatchData);

                // Feed the late data through
                foreach (var item in m_EarlyShotData)
                {
                    Context.CurrentState.OP_SHOT_CONFIRM(item);
                }
            }
        }


        /// <summary>
        /// Handles one turn of input. The local shooter aims or the local nudger nudges; previews
        /// are drawn locally and streamed to the server, and time limits force a submission.
        /// OP_SHOT_CONFIRM then applies the server's shot and nudges and moves on to Simulate. When
        /// the server reports an absent opponent in a non-friendly match, this client also drives
        /// the opponent's input.
        /// </summary>
        public class MatchState_ReadInput : MatchState
        {
            /// <summary>
            /// Set when a turn start flags an absent opponent in a non-friendly match. Previews
            /// sent from then on may be flagged as coming from the forced opponent.
            /// </summary>
            private bool m_SimulatingOpponent;
            /// <summary>
            /// Reset to -1 each turn, so the first aim of a turn always sets the active puck in the
            /// visualization.
            /// </summary>
            private int m_ActivePuck;
            /// <summary>
            /// While true, opponent shot previews are drawn. It is cleared once the server confirms
            /// the turn.
            /// </summary>
            private bool m_AllowPreview;
            /// <summary>
            /// Seconds between OP_SHOT_PREVIEW messages while an aim is held.
            /// </summary>
            readonly float SHOT_PREVIEW_INTERVAL = 0.6f;

            /// <summary>
            /// Number of preview tasks running in the background. A new task starts only when it is
            /// zero.
            /// </summary>
            private int m_PendingCount;
            /// <summary>
            /// m_LastPoints is the latest background result, assigned on the main thread through
            /// the dispatcher queue. m_LastRenderPoints is built from it with ToList when the first
            /// result arrives and is then eased toward each newer result.
            /// </summary>
            private List<ShotPreviewPoints> m_LastPoints;
            private List<ShotPreviewPoints> m_LastRenderPoints;

            /// <summary>
            /// Each timeout runs once per turn; these flags stop it from firing again on later
            /// frames.
            /// </summary>
            private bool m_TurnShotTimeExceeded;
            private bool m_TurnNudgeTimeExceeded;
            /// <summary>
            /// m_ElapsedTime counts from state entry. m_ServerTurnStartTime records its value when
            /// OP_TURN_START arrives. The shot limit is measured from the turn start, while the
            /// nudge limit is measured from state entry.
            /// </summary>
            private float m_ElapsedTime;
            private float m_ServerTurnStartTime;

            /// <summary>
            /// Both limits are read from the game configuration on each access, so a change to the
            /// configuration applies mid-turn.
            /// </summary>
            private float TURN_TIME_NUDGE
            {
                get { return (float)SingletonMonoBehaviour<GameController>.Instance.GenericConfiguration.TurnTimeNudge;  }
            }

            private float TURN_TIME_SHOT
            {
                get { return (float)SingletonMonoBehaviour<GameController>.Instance.GenericConfiguration.TurnTimeShot; }
            }

            public OP_SHOT_CONFIRM_DATA m_LastShotConfirmData;

            /// <summary>
            /// Latest aim, which may be null. It is resent every SHOT_PREVIEW_INTERVAL and
            /// submitted automatically when the shot time runs out.
            /// </summary>
            private Player.Shot m_ShotPreviewCache;

            /// <summary>
            /// Only set when a shot has been made.
            /// </summary>
            private Player.Shot m_ShotTaken;

            private float m_ShotPreviewUpdateTimer;

            /// <summary>
            /// Released local nudges keyed by puck id, so a later nudge on the same puck replaces
            /// the earlier one. They are compared with the server's list when the turn is
            /// confirmed.
            /// </summary>
            private Dictionary<int, NudgeData> m_CurrentNudges;

            /// <summary>
            /// Private copy of the simulation that background previews run on, keeping the live
            /// simulation out of worker threads. It is created on the first entry only, and later
            /// turns reuse the same copy.
            /// </summary>
            private ISimulation m_Simulation;

            /// <summary>
            /// Guards the dispatcher queue, which background tasks write to and UpdateShotPreview
            /// reads on the main thread.
            /// </summary>
            private object locker = new object();
            private Queue<Action> m_mainThreadDispatcher = new Queue<Action>();

            public MatchState_ReadInput(Match lContext) : base(lContext) 
            {
            }

            /// <summary>
            /// Resets every per-turn field, advances the turn index, and starts input on the
            /// locally controlled role. If the local player is the shooter, its Player takes a
            /// shot; otherwise the nudger must be the local player, and it takes nudges.
            /// </summary>
            public override void BeginState() 
            {
                //deep cahche the simulation and use that
                if (m_Simulation == null) {
                    m_Simulation = Context.Simulation.Clone();
                }

                m_ActivePuck = -1;
                m_AllowPreview = true;
                m_ShotTaken = null;
                m_TurnShotTimeExceeded = false;
                m_TurnNudgeTimeExceeded = false;
                m_ElapsedTime = 0;
                m_CurrentNudges = new Dictionary<int, NudgeData>();
                m_SimulatingOpponent = false;
                m_PendingCount = 0;
                m_LastPoints = null;
                m_LastRenderPoints = null;

                // Example: after Begin sets -1 this gives 0 for the first turn. ReSync increments
                // in the same way as it replays, so live and rebuilt indices agree.
                Context.m_TurnIndex++;

                if (Context.ShotPlayer.PlayerID == Context.LocalPlayer) {
                    Context.ShotPlayer.TakeShot(OnShotPreviewUpdate, OnShotTaken);
                }
                else {
                    Context.NudgePlayer.TakeNudge(OnNudge);
                }

                Context.m_Visualization.Event_BeginReadInput(Context.LocalPlayer, Context.ActivePlayer, false);
                Context.m_Visualization.Event_ClearInput();
                Context.Input.Clear();
            }

            /// <summary>
            /// Stops both players' input and clears the input buffers. It also ends a kickoff by
            /// setting the turn type to Play; a goal in the following Simulate sets Kickoff again.
            /// </summary>
            public override void EndState()
            {
                Context.ShotPlayer.StopInput();
                Context.NudgePlayer.StopInput();
                Context.Input.Clear();
                Context.m_TurnType = Match.TurnType.Play;

                m_ShotPreviewCache = null;
                m_PendingCount = 0;
                m_LastPoints = null;
                m_LastRenderPoints = null;

                Context.m_Visualization.Event_EndReadInput(false);
                Context.m_Visualization.Event_DisplayWaitingForOpponent(false);
            }

            /// <summary>
            /// The server asks for readiness, and the client answers with its role for this turn.
            /// </summary>
            public override void OP_SERVER_READY(OP_SERVER_READY_DATA lMessageData) 
            {
                Context.m_Socket.OP_CLIENT_READY(new OP_CLIENT_READY_DATA(Context.m_LocalPlayer == Context.m_ActivePlayer ? eShotMode.Attack : eShotMode.Defend));
            }

            /// <summary>
            /// For a non-friendly match with an absent opponent, raises the kickoff or normal-turn
            /// event with the turn index. It then attaches the non-local Player's input through the
            /// ForceOpponent callbacks, so that side's messages go out flagged as forced. It always
            /// records the turn start time, which starts the shot countdown.
            /// </summary>
            public override void OP_TURN_START(OP_TURN_START_DATA lMessageData)
            {
                if (lMessageData.AbsentOpponent && !Context.IsFriendly)
                {
                    if (Context.m_TurnType == Match.TurnType.Kickoff)
                    {
                        if (Context.Ev_OnReadyForKickoff != null)
                        {
                            Context.Ev_OnReadyForKickoff(Context.m_TurnIndex);
                        }
                            
                    }
                    else
                    {
                        if (Context.Ev_OnReadyForNormalTurn != null)
                        {
                            Context.Ev_OnReadyForNormalTurn(Context.m_TurnIndex);
                        }
                    }

                    m_SimulatingOpponent = true;
                    // If the opponent is the shooter, its shot is driven locally; otherwise the
                    // local player shoots and the opponent's nudges are driven locally.
                    if (Context.ShotPlayer.PlayerID != Context.LocalPlayer) {
                        Context.ShotPlayer.TakeShot(OnShotPreviewUpdate, OnShotTaken_ForceOpponent);
                    }
                    else {
                        Context.NudgePlayer.TakeNudge(OnNudge_ForceOpponent);
                    }
                }

                m_ServerTurnStartTime = m_ElapsedTime;
            }
            
            private void OnNudge(Player.Nudge lNudge, bool lRelease)
            {
                OnNudge(lNudge, lRelease, false);
            }

            private void OnNudge_ForceOpponent(Player.Nudge lNudge, bool lRelease)
            {
                OnNudge(lNudge, lRelease, true);
            }

            /// <summary>
            /// Rejects a zero direction and any nudge on the shooting side's pucks. A released
            /// nudge is sent, with its direction normalised again and a flag set when forced, and
            /// is remembered per puck. A held nudge only updates the arrow drawn for local pucks.
            /// </summary>
            private void OnNudge(Player.Nudge lNudge, bool lRelease, bool lForceOpponent)
            {         
                if(lNudge.NormalisedDirection == FpVector2.zero) {
                    Debug.LogError("[MatchState_ReadInput] Recived nudge with zero vector.");
                    return;
                }

                if(lNudge.Puck.PlayerId == Context.ActivePlayer) {
                    Debug.LogError("[MatchState_ReadInput] Recived nudge for active player puck, ignoring.");
                    return;
                }

                if (lRelease)
                {
                    OP_NUDGE_DATA lMessageData = new OP_NUDGE_DATA(lNudge.Puck.PuckId, lNudge.NormalisedDirection.normalized, lForceOpponent);
                    Context.m_Socket.OP_NUDGE(lMessageData);
                    m_CurrentNudges[lNudge.Puck.PuckId] = lNudge.ToNudgeData();
                }

                // display nudge arrow on the puck - even if the nudge wasn't released
                if (lNudge.Puck.PlayerId == Context.LocalPlayer) {
                    Context.m_Visualization.Event_InputNudge(lNudge, lRelease);
                }
            }

            private void OnShotTaken(Player.Shot lShotData)
            {
                OnShotTaken(lShotData, false);
            }

            private void OnShotTaken_ForceOpponent(Player.Shot lShotData)
            {
                OnShotTaken(lShotData, true);
            }

            private void OnShotPreviewCalculated(List<ShotPreviewPoints> lPoints) {
                lock (locker) {
                    m_mainThreadDispatcher.Enqueue(() => {
                        m_LastPoints = lPoints;
                    });
                }
            }

            /// <summary>
            /// A null shot, meaning no aim existed when the time ran out, is submitted as puck 0
            /// with zero force. Only the local player's own non-null shot is kept in m_ShotTaken,
            /// which the shot timeout checks before submitting again, and only that shot is masked
            /// in the visualization until the server confirms it.
            /// </summary>
            private void OnShotTaken(Player.Shot lShotData, bool lForceOpponent)
            {
                OP_SHOT_SUBMIT_DATA lMessageData = (lShotData == null) 
                    ? new OP_SHOT_SUBMIT_DATA(0, FpVector2.zero, lForceOpponent)
                    : new OP_SHOT_SUBMIT_DATA(lShotData.Puck.PuckId, lShotData.Force, lForceOpponent);
                    
                Context.m_Socket.OP_SHOT_SUBMIT(lMessageData);
                
                // The submitted shot also becomes the cached preview, so periodic preview messages
                // now carry the final aim.
                OnShotPreviewUpdate(lShotData);
                
                Context.m_Visualization.Event_StopPreviewSimulationInput();

                //send the final shot to be masked until confirmed
                if(!lForceOpponent) {
                    m_ShotTaken = lShotData;
                    if(m_ShotTaken != null) {
                        Context.m_Visualization.Event_LatencyMask(m_ShotTaken);
                    }
                }
            }

            /// <summary>
            /// Triggered on local player input. Visualise, then pass on to opponent / server.
            /// </summary>
            private void OnShotPreviewUpdate(Player.Shot lShotPreviewData)
            {
                // Null clears the cache and stops here. For the local shooter, a background
                // preview starts only if none is running, so an aim made while one is in flight is
                // not simulated. The eased points from earlier results are drawn on every call.
                m_ShotPreviewCache = lShotPreviewData;

                if (lShotPreviewData == null)
                {
                    return;
                }
                            
                if (lShotPreviewData.Puck.PlayerId == Context.LocalPlayer) {
                    Context.m_Visualization.Event_InputShot(lShotPreviewData, false);
                }

                // Update the current active puck when you first pull back
                int lPuckID = lShotPreviewData.Puck.PuckId;
                // The visualization is told only when the aimed puck changes, not on every aim
                // update.
                if (Context.m_ActivePlayer == Context.LocalPlayer && m_ActivePuck != lPuckID)
                {
                    m_ActivePuck = lPuckID;
                    Context.m_Visualization.Event_SetActivePuck(lPuckID);
                }

                if (Context.m_ActivePlayer == Context.LocalPlayer) {
                    if (m_PendingCount == 0) {
                        RunPreviewTask(lShotPreviewData, lPuckID);
                    }

                    if (m_LastRenderPoints != null) {
                        Context.ApplyInputPreview(m_LastRenderPoints);
                    }
                }
            }

            private void RunPreviewTask(Player.Shot lShotPreviewData, int lPuckID) {
                // The counter is raised before Task.Run, so no second task starts on the same
                // simulation copy while this one runs.
                Interlocked.Increment(ref m_PendingCount);
                Task task = Task.Run(() => {
                    List<ShotPreviewPoints> points = new List<ShotPreviewPoints>();
                    // The task simulates on the private copy and passes its result to
                    // OnShotPreviewCalculated. The counter drops only after the result is queued,
                    // and from then on the next aim can start a new task.
                    ShotPreviewProcessor.StartSimulateInputPreview(m_Simulation, Context, lShotPreviewData, lPuckID, points);
                    OnShotPreviewCalculated(points);
                    Interlocked.Decrement(ref m_PendingCount);
                });
            }

            /// <summary>
            /// Thins each path by dropping interior points where the direction barely changes.
            /// Walking backwards from Count-2 down to index 2, point j is removed when the unit
            /// directions into and out of it have a dot product above 0.95, a turn of under about
            /// 18 degrees. The first two and last points are always kept.
            /// </summary>
            private void CleanUpSimulationList(List<List<Vec3>> lPuckPoints, List<Vec3> lBallPoints) {                
                // Remove Delay functions between puck points
                for (int i = 0; i < m_Simulation.Pucks.Count; ++i) {
                    List<Vec3> list = lPuckPoints[i];

                    for (int j = list.Count - 2; j > 1; j--) {
                        Vector3 dirA = (list[j] - list[j - 1]).normalized;
                        Vector3 dirB = (list[j + 1] - list[j]).normalized;

                        if (Vector3.Dot(dirA, dirB) > 0.95f) {
                            list.RemoveAt(j);
                        }
                    }
                }

                // Remove Delay functions between ball points
                for (int j = lBallPoints.Count - 2; j > 1; j--) {
                    Vector3 dirA = (lBallPoints[j] - lBallPoints[j - 1]).normalized;
                    Vector3 dirB = (lBallPoints[j + 1] - lBallPoints[j]).normalized;

                    if (Vector3.Dot(dirA, dirB) > 0.95f) {
                        lBallPoints.RemoveAt(j);
                    }
                }
            }

            /// <summary>
            /// Sends the ball path, then one path per puck by simulation index.
            /// </summary>
            private void ApplyInputPreview(List<Vec3> lBallPoints, List<List<Vec3>> lPuckPoints) {
                Context.m_Visualization.Event_InputBallSimulatePreview(lBallPoints);
                for (int i = 0; i < m_Simulation.Pucks.Count; ++i) {
                    Context.m_Visualization.Event_InputPuckSimulatePreview(i, lPuckPoints[i]);
                }
            }

            /// <summary>
            /// Applies the server's agreed turn. It stops input, opens a simulation turn, applies
            /// the shot (or clears the active puck and hides indicators when there is none), and
            /// applies the nudges. It updates the nudge counters and records the turn for replay.
            /// Finally it moves to Simulate: after the nudge lock-in animation if the local player
            /// shot, otherwise at once after flagging nudge mismatches.
            /// </summary>
            public override void OP_SHOT_CONFIRM(OP_SHOT_CONFIRM_DATA lMessageData)
            {                
                m_LastShotConfirmData = lMessageData;

                Context.ShotPlayer.StopInput();
                Context.NudgePlayer.StopInput();

                Context.Simulation.BeginSimulationTurn();

                // Both shot and nudges are looked up for the current shooter, so a confirmation is
                // read relative to m_ActivePlayer.
                ShotData lShotData = lMessageData.GetShotData(Context.m_ActivePlayer);
                if (lShotData != null)
                {
                    Context.m_Visualization.Event_SetActivePuck(lShotData.PuckId);
                    Context.m_Simulation.ApplyShot(lShotData);
                }
                else{ 
                    Context.m_Visualization.Event_SetActivePuck(0);
                    Context.m_Visualization.Event_HideShotIndicators();
                }



                NudgeData[] lNudgeData = lMessageData.GetNudgeData(Context.m_ActivePlayer);
                if (lNudgeData != null)
                {
                    Context.m_Simulation.ApplyNudge(lNudgeData);
                    // If the local player shot, these nudges came from the opponent and count as
                    // received.
                    if (Context.ShotPlayer.PlayerID == Context.LocalPlayer) {
                        Context.m_NudgesReceived += lNudgeData.Length;
                    }
                    else {
                        Context.m_NudgesSent += lNudgeData.Length;
                    }
                }

                //metrics required in end state
                Context.m_PrevTurnShot = lShotData;
                Context.m_PrevTurnNudges = lNudgeData;

                //if local player was the one shooting
                if (Context.ShotPlayer.PlayerID == Context.LocalPlayer)
                {
                    Context.m_Visualization.Event_LockInNudges(lShotData, lNudgeData, delegate { SwitchStateToSimulate(); });
                }
                else
                {
                    // Only the local nudger has local nudges to compare, so mismatches are checked
                    // on this path alone.
                    int[] lInfractions = GetPuckIdsWithClientServerNudgeConflicts(lNudgeData);
                    if (lInfractions.Length > 0)
                    {
                        Context.m_Visualization.Event_DisplayMissingNudgeWarning(lInfractions);
                    }

                    Context.m_Visualization.Event_ClearInput();
                    SwitchStateToSimulate();
                }

                // Stops opponent previews from being drawn if the state is still current while the
                // lock-in animation plays.
                m_AllowPreview = false;
            }

            private void SwitchStateToSimulate()
            {
                Context.ChangeState(Context.m_StateSimulate);
            }
            
            /// <summary>
            /// Applies any finished background preview first, then advances input, the timers and
            /// both players. Preview sending and the two timeouts are checked afterwards.
            /// </summary>
            public override void Update(float lElapsedTime)
            {
                UpdateShotPreview();

                Context.Input.Update(lElapsedTime);

                m_ElapsedTime += lElapsedTime;
                Context.ShotPlayer.Update(lElapsedTime);
                Context.NudgePlayer.Update(lElapsedTime);

                // UI Timer. Note: We want to count down from TURN_TIME, not from 0, each turn
                // hence the little subtraction below
                bool lIsMyShotTime = Context.ShotPlayer.PlayerID == Context.LocalPlayer;
                float lCountdownEnd = lIsMyShotTime ? TURN_TIME_SHOT : TURN_TIME_NUDGE;
                // Example: if TURN_TIME_SHOT is 20 and the turn start arrived 1.5 s after entry,
                // then at m_ElapsedTime 5 the shooter's timer shows 20 - 3.5 = 16.5. The nudger's
                // timer shows TURN_TIME_NUDGE - 5.
                float lCountdownStart = lIsMyShotTime ? (m_ElapsedTime - m_ServerTurnStartTime) : m_ElapsedTime;
                Context.m_Visualization.Event_UpdateTimers(lCountdownEnd - lCountdownStart, lCountdownEnd);

                // Shot predictions timers and checks
                m_ShotPreviewUpdateTimer -= lElapsedTime;
                // While an aim is cached, a preview goes out every 0.6 s. This also happens after
                // submission, because the submitted shot stays in the cache.
                if (m_ShotPreviewCache != null && m_ShotPreviewUpdateTimer < 0 && m_ShotPreviewCache.Force.sqrMagnitude >= FpValue.zero)
                {
                    // The preview is flagged as forced only when this client is playing an absent
                    // opponent and that opponent is the shooter.
                    bool lForceOpponent = m_SimulatingOpponent && !(Context.ShotPlayer.PlayerID == Context.LocalPlayer);
                    OP_SHOT_PREVIEW_DATA lMessageData = new OP_SHOT_PREVIEW_DATA(m_ShotPreviewCache.Puck.PuckId, m_ShotPreviewCache.Force, lForceOpponent);
                    Context.m_Socket.OP_SHOT_PREVIEW(lMessageData);

                    m_ShotPreviewUpdateTimer = SHOT_PREVIEW_INTERVAL;
                }

                // The nudge timeout applies only to the local nudger and fires once. It stops
                // nudge input, locks in the nudges released so far, and shows the waiting message
                // if ReadInput is still current when the animation ends.
                if (Context.NudgePlayer.PlayerID == Context.LocalPlayer && m_ElapsedTime >= TURN_TIME_NUDGE && m_TurnNudgeTimeExceeded == false)
                {
                    m_TurnNudgeTimeExceeded = true;

                    Context.NudgePlayer.StopInput();
                    if (Context.LocalPlayer == Context.NudgePlayer.PlayerID) {
                        Context.m_Visualization.Event_EndReadInput(false);
                        Context.m_Visualization.Event_LockInNudges(null, m_CurrentNudges.Values.ToArray(), delegate
                        {
                            if (Context.CurrentState == Context.m_StateReadInput)
                            {
                                Context.m_Visualization.Event_DisplayWaitingForOpponent(true);
                            }
                        });
                    }
                }
                
                // The shot timeout is measured from the server's turn start and fires once. If
                // nothing was submitted it sends the cached aim, or puck 0 with zero force when
                // there is none, and flags it as forced when the local player is the nudger.
                if (m_ElapsedTime - m_ServerTurnStartTime >= TURN_TIME_SHOT && m_TurnShotTimeExceeded == false)
                {
                    m_TurnShotTimeExceeded = true;
                    Context.ShotPlayer.StopInput();

                    //if the player hasn't shot, take the preview shot
                    if (m_ShotTaken == null) {
                        OnShotTaken(m_ShotPreviewCache, Context.LocalPlayer == Context.NudgePlayer.PlayerID);
                    }
                }
            }

            /// <summary>
            /// Runs at most one queued result per frame under the lock. The first result also
            /// creates m_LastRenderPoints. Every frame each drawn point then moves halfway toward
            /// the latest result, so after n frames 1/2^n of the original gap remains (1/8 after
            /// three frames).
            /// </summary>
            private void UpdateShotPreview() {
                lock (locker) {
                    if (m_mainThreadDispatcher.Any()) {
                        m_mainThreadDispatcher.Dequeue()();
                        if (m_LastRenderPoints == null) {
                            m_LastRenderPoints = m_LastPoints.ToList();
                        }
                    }
                }

                if (m_LastRenderPoints != null) {
                    //this lerps to the final position
                    for (int i = 0; i < m_LastPoints.Count; ++i) {
                        for (int j = 0; j < m_LastPoints[i].points.Count; ++j) {
                            m_LastRenderPoints[i].points[j] = Vector3.Lerp(m_LastRenderPoints[i].points[j], m_LastPoints[i].points[j], 0.5f);
                        }
                    }
                }
            }

            /// <summary>
            /// Opponent previews are drawn only when the local player is nudging and the turn is
            /// not yet confirmed. The aim is rebuilt on the live simulation's puck.
            /// </summary>
            public override void OP_SHOT_PREVIEW(OP_SHOT_PREVIEW_DATA lMessageData)
            {
                if(Context.LocalPlayer == Context.ActivePlayer) {
                    return;
                }

                if(!m_AllowPreview) {
                    return;
                }

                Player.Shot lShotPreview = new Player.Shot(Context.m_Simulation.GetPuck(lMessageData.PuckID), lMessageData.Force);
                Context.m_Visualization.Event_InputShot(lShotPreview, true);
            }

            /// <summary>
            /// Compares local released nudges with the server's list by puck id only; directions
            /// are not compared. A server nudge with no local match is reported as missing locally,
            /// and a local nudge left unmatched is reported as missing on the server. Example:
            /// local {3, 7} and server {7, 9} give [9, 3].
            /// </summary>
            private int[] GetPuckIdsWithClientServerNudgeConflicts(NudgeData[] lRemoteNudges)
            {
                List<int> lInfractions = new List<int>();
                Dictionary<int, FpVector2> lNudges = new Dictionary<int, FpVector2>();
                if (m_CurrentNudges != null)
                {
                    foreach (NudgeData nudge in m_CurrentNudges.Values)
                    {
                        lNudges[nudge.PuckId] = nudge.NormalisedDirection;
                    }
                }

                if (lRemoteNudges != null)
                {
                    for (int i = 0; i < lRemoteNudges.Length; ++i)
                    {
                        if (lNudges.ContainsKey(lRemoteNudges[i].PuckId))
                        {
                            lNudges.Remove(lRemoteNudges[i].PuckId);
                        }
                        else
                        {
                            Debug.Log("[MatchState_ReadInput] MISSING_NUDGE: Local is missing one or more nudges entirely.");
                            lInfractions.Add(lRemoteNudges[i].PuckId);
                        }
                    }
                }

                if (lNudges.Values.Count > 0)
                {
                    Debug.Log("[MatchState_ReadInput] MISSING_NUDGE: Server is missing one or more nudges entirely.");
                    lInfractions.AddRange(lNudges.Keys);
                }

                return lInfractions.ToArray();
            }
        }
        


        /// <summary>
        /// Runs after a scoring turn. It plays a celebration, then replays the turn from the
        /// turn-start snapshot SHOT_REPLAY_COUNT times, and finally hands over to End or
        /// WaitForTurn. The sub-steps advance partly by timers in Update and partly by
        /// visualization callbacks.
        /// </summary>
        public class MatchState_Replay : MatchState
        {
            private enum eReplaySubState
            {
                CelebrationStart,
                CelebrationPlay,
                CelebrationEnd,
                ShotStart,
                ShotPlay,
                ShotEnd
            }

            /// <summary>
            /// Celebration time, number of shot replays, and how long the simulation must stay at
            /// rest before one replay counts as finished.
            /// </summary>
            public static readonly FpValue CELEBRATION_LENGTH = (FpValue)2.5f;
            public static readonly int SHOT_REPLAY_COUNT = 2;
            public static readonly FpValue RESTING_TIME = (FpValue)1.0f;

            FpValue m_SimulationTime;
            FpValue m_CelebrationTime;
            FpValue m_RestingTime;
            eReplaySubState m_ReplaySubState;

            int m_ShotReplayCount;
            /// <summary>
            /// A turn start received during the replay, forwarded to WaitForTurn when the replay
            /// ends.
            /// </summary>
            OP_TURN_START_DATA m_TurnStarData;

            public MatchState_Replay(Match lContext) : base(lContext) 
            {
            }

            public override void BeginState()
            {
                // Cleared on entry, so only a skip made during this replay is logged as one in
                // EndState.
                Context.m_HasSkippedIntro_Replay = false;
                SetState(eReplaySubState.CelebrationStart);
                m_TurnStarData = null;
            }

            /// <summary>
            /// Clears the simulation snapshots captured for this turn, logs the replay metrics, and
            /// raises Ev_OnReplayEnd.
            /// </summary>
            public override void EndState()
            {
                Context.m_Simulation.ClearSnapshots();

                if (Context.m_HasSkippedIntro_Replay)
                {
                    FenmevoMetrics.Instance.LogMatch_ReplaySkipped();
                }

                FenmevoMetrics.Instance.LogMatch_ReplayFinished();

                if (Context.Ev_OnReplayEnd != null)
                {
                    Context.Ev_OnReplayEnd();
                }
            }
            
            public override void Update(float lElapsedTime)
            {
                // Only CelebrationPlay and ShotPlay advance with time. The other sub-steps wait
                // for visualization callbacks to call SetState.
                switch(m_ReplaySubState)
                {
                case eReplaySubState.CelebrationStart:
                    break;

                case eReplaySubState.CelebrationPlay:
                    m_CelebrationTime -= (FpValue)lElapsedTime;
                    if(m_CelebrationTime <= FpValue.zero)
                    {
                        SetState(eReplaySubState.CelebrationEnd);
                    }
                    break;

                case eReplaySubState.CelebrationEnd:
                    break;

                case eReplaySubState.ShotStart:
                    break;

                case eReplaySubState.ShotPlay:
                    // Elapsed time is accumulated, and whatever Step returns is subtracted, so any
                    // remainder carries over to the next frame.
                    m_SimulationTime += (FpValue)lElapsedTime;
                    FpValue lSimulationStep = Context.Simulation.Step(m_SimulationTime);
                    m_SimulationTime -= lSimulationStep;

                    if (Context.Simulation.SimulationState == SimulationState.Resting)
                    {
                        // Example with SHOT_REPLAY_COUNT 2: after the first rest of 1 s the count
                        // drops to 1 and ShotStart replays again. After the second rest it drops
                        // to 0 and ShotEnd follows.
                        m_RestingTime += (FpValue)lElapsedTime;
                        if (m_RestingTime >= RESTING_TIME)
                        {
                            m_ShotReplayCount--;
                            if (m_ShotReplayCount <= 0)
                            {
                                SetState(eReplaySubState.ShotEnd);
                            }
                            else
                            {
                                SetState(eReplaySubState.ShotStart);
                            }
                        }
                    }
                    break;

                case eReplaySubState.ShotEnd:
                    break;
                }
            }

            /// <summary>
            /// Ready is not answered here; SkipReplay sends it instead.
            /// </summary>
            public override void OP_SERVER_READY(OP_SERVER_READY_DATA lMessageData)
            {
                // During replay, we want to do nothing
            }

            public override void OP_CLIENT_READY()
            {
                Context.m_Visualization.Event_OpponentSkip();
            }

            /// <summary>
            /// Goals during a replay only drive visuals. Scores and clock are left alone because
            /// HandleGoalScored is not called.
            /// </summary>
            public override void GoalScored(FpValue lSimulationTime, PlayerID lPlayer)
            {
                Context.m_Visualization.Event_ReplayGoal(true);
                Context.m_Visualization.Event_PlayersCelebrate(lPlayer);
            }

            public override void SimulationOver(FpValue lSimulationTime)
            {
                // This is handled by skipping the replay
            }

            /// <summary>
            /// A turn start during the replay means the opponent is already playing. The state
            /// keeps the message, marks the replay as skipped so WaitForTurn will not send ready
            /// again, and jumps to ShotEnd.
            /// </summary>
            public override void OP_TURN_START(OP_TURN_START_DATA lMessageData)
            {
                m_TurnStarData = lMessageData;

                // A player has started their turn early; we need to skip the remainder of the replay
                Context.m_HasSkippedIntro_Replay = true;
                SetState(eReplaySubState.ShotEnd);
            }

            /// <summary>
            /// Runs the entry action for the requested sub-step and then records it as the current
            /// sub-step.
            /// </summary>
            private void SetState(eReplaySubState lReplaySubState)
            {
                switch (lReplaySubState)
                {
                case eReplaySubState.CelebrationStart:
                    Context.m_Visualization.Event_PlayersCelebrate(Context.m_LastScoringPlayer);
                    Context.m_Visualization.Event_ReplayCelebrationStart(
                        delegate 
                        { 
                            //onCelebrationStart
                        },
                        delegate 
                        { 
                            SetState(eReplaySubState.CelebrationPlay); 
                        },

                        null
                    );

                    // Reset for each visit: simulation time from zero, a full celebration, and the
                    // full replay count.
                    m_SimulationTime = FpValue.zero;
                    m_CelebrationTime = CELEBRATION_LENGTH;
                    m_ShotReplayCount = SHOT_REPLAY_COUNT;

                    if (Context.Ev_OnReplayStart != null)
                    {
                        Context.Ev_OnReplayStart();
                    }
                    break;

                case eReplaySubState.CelebrationPlay:
                    break;

                // The first callback logs the start, starts the replay with SkipReplay as the skip
                // handler, and restores the turn-start snapshot. The second begins ShotPlay.
                case eReplaySubState.CelebrationEnd:
                    Context.m_Visualization.Event_ReplayCelebrationEnd(
                            delegate
                            { 
                                FenmevoMetrics.Instance.LogMatch_ReplayStarted();
                                Context.m_Visualization.Event_StartReplay(SkipReplay);

                                //reset the match state to the shot and then replay
                                Context.m_Simulation.RestoreFromSnapshot("Snapshot_TurnStart");
                            }
                            ,delegate 
                            {
                                SetState(eReplaySubState.ShotPlay); 
                            }
                        );
                    break;

                // For each further replay, restores the snapshot again behind the transition,
                // resets simulation time and clears the goal overlay. The resting timer is reset
                // only when play resumes.
                case eReplaySubState.ShotStart:
                    Context.m_Visualization.Event_ReplayTransition(delegate  
                    {
                        Context.m_Visualization.Event_StartReplay(SkipReplay);

                        m_SimulationTime = FpValue.zero;
                        Context.m_Simulation.RestoreFromSnapshot("Snapshot_TurnStart");
                        Context.m_Visualization.Event_ReplayGoal(false);
                    }, 
                    delegate 
                    { 
                        m_RestingTime = FpValue.zero;
                        SetState(eReplaySubState.ShotPlay); 
                    });
                    break;

                // Animates the previous turn's shot and nudges over the restored state, matching
                // the live Simulate.
                case eReplaySubState.ShotPlay:
                    Context.m_Visualization.Event_BeginAnimTurn(Context.m_PrevTurnShot, Context.m_PrevTurnNudges);
                    break;

                case eReplaySubState.ShotEnd:
                    Debug.Log("[MatchState_Replay] SetState: ShotEnd ");
                    Context.m_Visualization.Event_ReplayGoal(false);
                    // Only the covered callback is supplied. It decides where the match goes next.
                    Context.m_Visualization.Event_ReplayEnd(
                        ReplayEndOnCoveredCallback,

                        null //onUncoveredCallback
                    );
                    break;
                }

                m_ReplaySubState = lReplaySubState;
            }
            
            /// <summary>
            /// Acts only if Replay is still current. With under one unit of time left it goes to
            /// End; otherwise it goes to WaitForTurn and forwards any turn start held during the
            /// replay. Example: RemainingTime 0.4 leads to End.
            /// </summary>
            private void ReplayEndOnCoveredCallback() {
                if (Context.CurrentState == Context.m_StateReplay) {
                    Debug.Log("[MatchState_Replay] ReplayEndOnCoveredCallback ");
                    Context.Input.Clear();
                    Context.m_Visualization.Event_TurnStart();
                    if (Context.m_RemainingTime < FpValue.one) {
                        Context.ChangeState(Context.m_StateEnd);
                    }
                    else {
                        Debug.Log("[MatchState_Replay] ReplayEndOnCoveredCallback: Changing state to m_StateWaitForTurn ");
                        {
                            Context.ChangeState(Context.m_StateWaitForTurn);
                            if(m_TurnStarData != null) {
                                Context.CurrentState.OP_TURN_START(m_TurnStarData);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// With under one unit left, the match ends at once. Otherwise it only sends ready and
            /// stays in Replay; the server's turn start then jumps to ShotEnd, whose callback
            /// leaves the state.
            /// </summary>
            private void SkipReplay()
            {
                // if there isn't enough time for players to take another turn, then just go to the end of the match
                if (Context.m_RemainingTime < FpValue.one) {
                    Context.ChangeState(Context.m_StateEnd);
                } // if enough time hasn't elapsed then go take another shot
                else {
                    Context.m_Socket.OP_CLIENT_READY(new OP_CLIENT_READY_DATA(Context.m_LocalPlayer == Context.m_ActivePlayer ? eShotMode.Attack : eShotMode.Defend));
                }
            }
        }

        /// <summary>
        /// Rebuilds the match from scratch. OP_MATCH_DATA resets the shared state and gives the
        /// history length, and confirmations (live or history) are collected by turn index. Update
        /// then re-simulates one recorded turn per frame through Simulate's helpers until the
        /// history is covered, then hands over to WaitForTurn.
        /// </summary>
        public class MatchState_ReSync : MatchState
        {
            /// <summary>
            /// m_MaxTurnIndex is the highest turn index seen in a confirmation or in the history
            /// length. m_MaxHistoryTurnIndex is the last turn the server reported as already
            /// played.
            /// </summary>
            int m_MaxTurnIndex;
            int m_MaxHistoryTurnIndex;
            OP_TURN_START_DATA m_TurnStartData;
            /// <summary>
            /// Replaced by every OP_MATCH_DATA, so only confirmations arriving after the match data
            /// are kept.
            /// </summary>
            Dictionary<int, OP_SHOT_CONFIRM_DATA> m_TurnData = new Dictionary<int, OP_SHOT_CONFIRM_DATA>();
            /// <summary>
            /// Time since entry, shown on the rejoin timer.
            /// </summary>
            float m_ResyncDuration;
            public MatchState_ReSync(Match lContext) : base(lContext) 
            {
            }

            /// <summary>
            /// Detaches the visualization from the simulation while turns are re-simulated;
            /// EndState attaches it again. It resets the turn index to -1, marks the match as
            /// rejoined, and waits for match data before replaying.
            /// </summary>
            public override void BeginState() 
            {
                Context.m_Visualization.Event_DetachCallbacks(Context.m_Simulation);
                if(Rejoining) {
                    Context.m_Visualization.Event_BeginRejoin();
                }
                else {
                    Context.m_Visualization.Event_BeginResync();
                }

                Context.m_TurnIndex = -1;
                Context.m_WasRejoined = true;
                m_ResyncDuration = 0.0f;
                m_TurnStartData = null;
                m_ReadyToResync = false;
            }

            public override void Update(float lElapsedTime)
            {
                m_ResyncDuration += lElapsedTime;

                if (Rejoining) {
                    Context.m_Visualization.Event_UpdateRejoinTimer(m_ResyncDuration);
                }

                // Nothing is replayed until match data has arrived. After that, one turn is
                // re-simulated per frame.
                if(m_ReadyToResync) {
                    bool lIsSimulating = SyncroniseNextTurn();

                    // Finished when the index reaches the last history turn and that turn has come
                    // to rest. Example: with no history (CurrentTurnCount 0, so -1) and no stored
                    // turn 0, the first call logs a missing turn and the check at -1 finishes at
                    // once.
                    if (Context.m_TurnIndex == m_MaxHistoryTurnIndex) { 
                        if(!lIsSimulating) {
                            Debug.Log("[MatchState_Resync] Resync has completed, waiting for the next move before merging back into the main match loop.");
                            MoveOntoWaitingForTurn();
                        }
                    }
                }
            }

            /// <summary>
            /// Replays turn m_TurnIndex + 1 if its confirmation is stored. It resets formations on
            /// a kickoff, opens the turn, and applies shot and nudges for the current shooter. It
            /// then runs Simulate.UpdateSimulation once with 1000 s of time. If the turn came to
            /// rest, it switches players as a live turn would; it returns true only while the turn
            /// is still running.
            /// </summary>
            private bool SyncroniseNextTurn() {
                Debug.Log("[MatchState_Resync] SyncroniseNextTurn: Syncing turn index " + (Context.m_TurnIndex+1));

                if (m_TurnData.ContainsKey(Context.m_TurnIndex + 1)) {
                    Context.m_TurnIndex++;

                    if (Context.m_TurnType == TurnType.Kickoff) {
                        Context.Simulation.ResetFormations();
                    }
                    Context.Simulation.BeginSimulationTurn();
                    // Set before simulating. A goal during the step calls HandleGoalScored, which
                    // sets Kickoff and the conceding shooter again, so SwitchPlayerTurn then
                    // leaves that shooter unchanged.
                    Context.m_TurnType = TurnType.Play;

                    ShotData lShotData = m_TurnData[Context.m_TurnIndex].GetShotData(Context.m_ActivePlayer);
                    NudgeData[] lNudgeData = m_TurnData[Context.m_TurnIndex].GetNudgeData(Context.m_ActivePlayer);

                    if (lShotData != null) {
                        Context.Simulation.ApplyShot(lShotData);
                    }

                    if (lNudgeData != null) {
                        Context.Simulation.ApplyNudge(lNudgeData);
                    }

                    // Clears Simulate's goal flag, time and pause so each replayed turn starts
                    // fresh.
                    Context.m_StateSimulate.PrepareForUpdate();
                    bool lIsSimulating = Context.m_StateSimulate.UpdateSimulation(1000f);
                    if (!lIsSimulating) {
                        Context.m_StateSimulate.SwitchPlayerTurn();
                    }
                    else {
                        //we are still simulating so just pass back from here doesn't bother with
                        //calling exit and enter on the state
                        return true;
                    }
                }
                else {
                    Debug.LogError("[MatchState_Resync] Missing turn data for index " + (Context.m_TurnIndex + 1));
                }

                return false;
            }

            /// <summary>
            /// Refreshes the HUD with the rebuilt scores and clock and ends the rejoin or resync
            /// visuals. It skips the intro, attaches the visualization again, and clears Rejoining
            /// so that a later resync not started by Intro shows the resync visuals.
            /// </summary>
            public override void EndState()
            {
                Context.m_Visualization.Event_RefreshHUD(Context);
                
                if(Rejoining) {
                    Context.m_Visualization.Event_EndRejoin();
                }
                else { 
                    Context.m_Visualization.Event_EndResync();
                }  
                Context.m_Visualization.Event_SkipIntroEntirely();
                Context.m_Visualization.Event_AttachCallbacks(Context.m_Simulation);
                Rejoining = false;
            }

            /// <summary>
            /// Catches up on confirmations beyond the history. Example: history to 4, confirmations
            /// to 6. With a turn start held, turns 5 and 6 are replayed and the turn start is
            /// forwarded. Without one, only turn 5 is replayed, and turn 6 is forwarded to the new
            /// state as a live confirmation.
            /// </summary>
            private void MoveOntoWaitingForTurn()
            {
                int lMaxKnownTurnIndex = m_TurnStartData != null
                    ? m_MaxTurnIndex
                    : m_MaxTurnIndex - 1;
                
                bool lIsSimulating = false;
                for(int lTurnDataToSimulate = m_MaxHistoryTurnIndex; lTurnDataToSimulate < lMaxKnownTurnIndex; ++lTurnDataToSimulate) {
                    // Once a replayed turn is still simulating, no further turns are started and
                    // the state stays in ReSync.
                    if(!lIsSimulating) {
                        lIsSimulating = SyncroniseNextTurn();
                    }
                }

                if(!lIsSimulating) {
                    Context.ChangeState(Context.m_StateWaitForTurn);
                    if(m_TurnStartData != null) {
                        Context.CurrentState.OP_TURN_START(m_TurnStartData);
                    }

                    // Treats the entry count minus one as the highest stored index, which matches
                    // when confirmations are stored for every turn from 0.
                    if(m_TurnData.Count-1 > Context.m_TurnIndex) {
                        Debug.Log("[MatchState_Resync] EndState: Forwarding OP_SHOT_CONFIRM to next State, turn index " + (Context.m_TurnIndex + 1));
                        Context.CurrentState.OP_SHOT_CONFIRM(m_TurnData[Context.m_TurnIndex + 1]);
                    }
                }
            }

            /// <summary>
            /// Goals and SimulationOver during replay go to Simulate's logic, so scores, kickoff
            /// and clock are rebuilt without live visuals.
            /// </summary>
            public override void GoalScored(FpValue lSimulationTime, PlayerID lPlayer)
            {
                Context.m_StateSimulate.HandleGoalScored(lSimulationTime, lPlayer);
            }

            public override void SimulationOver(FpValue lSimulationTime)
            {
                Context.m_StateSimulate.SimulationOver(lSimulationTime);
            }

            /// <summary>
            /// A duplicate turn index is logged and the later message replaces the earlier. The
            /// highest index is tracked for MoveOntoWaitingForTurn.
            /// </summary>
            public override void OP_SHOT_CONFIRM(OP_SHOT_CONFIRM_DATA lMessageData)
            {
                if (m_TurnData.ContainsKey(lMessageData.TurnIndex))
                {
                    Debug.LogError("[MatchState_Resync] Duplicate OP_SHOT_CONFIRM(_HIST)_DATA message received for TurnIndex " + lMessageData.TurnIndex);
                }
                m_TurnData[lMessageData.TurnIndex] = lMessageData;
                m_MaxTurnIndex = m_MaxTurnIndex >= lMessageData.TurnIndex ? m_MaxTurnIndex : lMessageData.TurnIndex;
                Debug.Log("[MatchState_Resync] OP_SHOT_CONFIRM For TurnIndex. " + lMessageData.TurnIndex);
            }

            public override void OP_SHOT_CONFIRM_HIST(OP_SHOT_CONFIRM_HIST_DATA lMessageData)
            {
                OP_SHOT_CONFIRM(lMessageData);
            }

            public override void OP_CLIENT_MUST_RESYNC(OP_CLIENT_MUST_RESYNC_DATA lMessageData)
            {
                // at the moment this should be client to server only - therefore server shouldn't tell us to resync
            }

            /// <summary>
            /// Only the latest turn start is kept; MoveOntoWaitingForTurn passes it on.
            /// </summary>
            public override void OP_TURN_START(OP_TURN_START_DATA lMessageData)
            {
                m_TurnStartData = lMessageData;
            }
            
            /// <summary>
            /// False until OP_MATCH_DATA arrives. Update only advances the timer until then.
            /// </summary>
            private bool m_ReadyToResync;

            /// <summary>
            /// Set by Intro before it enters this state and cleared in EndState. It chooses rejoin
            /// or resync visuals.
            /// </summary>
            public bool Rejoining { get; set; }

            /// <summary>
            /// Resets everything the replay will rebuild, with the same starting values as Begin
            /// plus scores and nudge counters, then starts the replay. Example: CurrentTurnCount 5
            /// gives a history target of 4, so turns 0 to 4 are re-simulated.
            /// </summary>
            public override void OP_MATCH_DATA(OP_MATCH_DATA_DATA lMessageData)
            {
                Context.m_Socket.ServerMatchData = lMessageData;
                Context.m_Phase = Match.Phase.Normal;
                Context.RemainingTime = Match.MATCH_LENGTH_MAIN;
                Context.m_TurnIndex = -1;
                Context.m_TurnType = Match.TurnType.Kickoff;
                Context.m_ActivePlayer = Match.PlayerID.A;
                Context.PlayerAScore = 0;
                Context.PlayerBScore = 0;
                Context.m_NudgesReceived = 0;
                Context.m_NudgesSent = 0;
                m_TurnData = new Dictionary<int, OP_SHOT_CONFIRM_DATA>();
                m_MaxHistoryTurnIndex = Context.m_Socket.ServerMatchData.CurrentTurnCount - 1;
                // Keeps the higher value, since confirmations from earlier messages may already
                // point past the history.
                m_MaxTurnIndex = Mathf.Max(m_MaxTurnIndex, m_MaxHistoryTurnIndex);
                Debug.Log("[MatchState_Resync] Resyncing up to turn " + m_MaxHistoryTurnIndex);

                m_ReadyToResync = true;
            }
        }
        
        /// <summary>
        /// Steps the physics after a confirmed turn. It drains the match clock, handles goals and
        /// phase changes, reports the outcome hash, and picks the next state. ReSync also calls
        /// UpdateSimulation, PrepareForUpdate, HandleGoalScored and SwitchPlayerTurn directly.
        /// </summary>
        public class MatchState_Simulate : MatchState
        {
            private FpValue m_SimulationTime;
            private FpValue m_SimulationEndPause;
            private readonly FpValue MINUMUM_SIMULATION_TIME_COST = new FpValue("3.0");
            /// <summary>
            /// Only the first goal of a turn counts. Once set, the clock no longer drains during
            /// the simulation.
            /// </summary>
            private bool m_GoalScored;
            /// <summary>
            /// Set by Match.PuckPass and cleared in EndState. While set, the turn switch is
            /// skipped.
            /// </summary>
            public bool m_hasPassed;
            public MatchState_Simulate(Match lContext) : base(lContext) 
            { 

            }

            public void PrepareForUpdate() {
                m_GoalScored = false;
                m_SimulationTime = FpValue.zero;
                m_SimulationEndPause = FpValue.zero;
            }

            public override void BeginState() 
            {
                PrepareForUpdate();

                //only capture snapshot if this is a normal game. Ftux is managed directly
                Context.m_Simulation.CaptureSnapshot("Snapshot_TurnStart");
                Context.m_Visualization.Event_BeginAnimTurn(Context.m_PrevTurnShot, Context.m_PrevTurnNudges);
            }


            /// <summary>
            /// Switches the shooter only after a Play turn and then resets the simulation's
            /// extra-turn counter. After a goal the turn type is Kickoff and HandleGoalScored has
            /// already chosen the conceding shooter.
            /// </summary>
            public void SwitchPlayerTurn()
            {
                if (Context.m_TurnType == TurnType.Play)
                {
                    Context.m_ActivePlayer = Context.m_ActivePlayer == Match.PlayerID.A ? Match.PlayerID.B : Match.PlayerID.A;
                    Context.Simulation.AdditionalTurnCounter = 0;
                }
            }

            /// <summary>
            /// Closes the simulation turn and switches the shooter unless a pass kept the same
            /// player. It then clears the pass flag and raises Ev_OnSimulationEnd with the turn
            /// index.
            /// </summary>
            public override void EndState()
            {
                Context.m_Simulation.EndSimulationTurn();

                if (!m_hasPassed) {
                    SwitchPlayerTurn();
                }

                m_hasPassed = false;

                if (Context.Ev_OnSimulationEnd != null)
                {
                    Context.Ev_OnSimulationEnd(Context.m_TurnIndex);
                }

                Context.m_Visualization.Event_OnSimulationEnd();
            }

            /// <summary>
            /// Advances the simulation by the elapsed time and updates the clock. It returns true
            /// only when it has moved the match to End, so callers must stop handling the state.
            /// </summary>
            public bool UpdateSimulation(float lElapsedTime) {
                m_SimulationTime += (FpValue)lElapsedTime;
                FpValue lSimulationStep = Context.Simulation.Step(m_SimulationTime);
                m_SimulationTime -= lSimulationStep;

                switch (Context.Simulation.SimulationState) {
                    case SimulationState.Simulating:
                        // Reduce time
                        if (!m_GoalScored) {
                            // Example: 0.3 left and a step of 0.5 gives -0.2, which is clamped to
                            // zero below.
                            Context.RemainingTime -= lSimulationStep;
                        }
                        if (Context.RemainingTime < FpValue.zero) {
                            Context.RemainingTime = FpValue.zero;
                        }
                        break;

                    case SimulationState.Recovering:

                        break;

                    case SimulationState.Resting:
                        // Add a little brivirix when the simulation ends
                        m_SimulationEndPause -= m_SimulationTime;
                        m_SimulationTime = FpValue.zero;

                        if (m_SimulationEndPause <= FpValue.zero) {
                            // Move to additional phases
                            if (Context.RemainingTime < FpValue.one && Context.PlayerAScore == Context.PlayerBScore) {
                                switch (Context.m_Phase) {
                                    case Phase.Normal:
                                        Context.m_Phase = Phase.BriviRix;
                                        Context.RemainingTime = MATCH_LENGTH_BRIVIRIX;
                                        break;
                                    case Phase.BriviRix:
                                        Context.m_Phase = Phase.SuddenDeath;
                                        Context.RemainingTime = MATCH_LENGTH_SUDDENDEATH;
                                        break;
                                }
                            }

                            // End Match if required
                            // This is when there is time at the end of actual ET/SD (not injury time)
                            if (Context.m_Phase == Phase.SuddenDeath &&
                                Context.RemainingTime != MATCH_LENGTH_SUDDENDEATH &&
                                m_GoalScored) {
                                Context.ChangeState(Context.m_StateEnd);
                                return true;
                            }

                            // When normal/brivirix ends, we have to reset at the end of the turn
                            if (Context.RemainingTime < FpValue.one && !m_GoalScored) {
                                if (Context.PlayerAScore == Context.PlayerBScore) {
                                    switch (Context.m_Phase) {
                                        case Phase.SuddenDeath:
                                            Context.ChangeState(Context.m_StateEnd);
                                            return true;
                                    }
                                }
                                else {
                                    Context.ChangeState(Context.m_StateEnd);
                                    return true;
                                }
                            }
                        }
                        break;
                }
                return false;
                
            }

            /// <summary>
            /// Once the simulation rests and the pause is over, reports the outcome hash for this
            /// turn. It then goes to Replay after a goal, or to WaitForTurn otherwise.
            /// </summary>
            public override void Update(float lElapsedTime)
            {
                if (UpdateSimulation(lElapsedTime)) {
                    return;
                }

                if (Context.Simulation.SimulationState == SimulationState.Resting && m_SimulationEndPause <= FpValue.zero) {
                    Context.m_Socket.OP_SHOT_OUTCOME(new OP_SHOT_OUTCOME_DATA(Context.m_TurnIndex, GetMatchStateHash()));

                    if (m_GoalScored) {
                        Context.ChangeState(Context.m_StateReplay);
                    }
                    else {
                        Context.ChangeState(Context.m_StateWaitForTurn);
                    }
                }
            }

            /// <summary>
            /// Joins the simulation's physics hash and the clock's raw fixed-point value with an
            /// underscore, so both the physics and the clock feed the outcome check.
            /// </summary>
            private string GetMatchStateHash()
            {
               return Context.m_Simulation.GetPhysHash()+"_"+Context.m_RemainingTime.rawValue;
            }

            /// <summary>
            /// Live goal: updates the match state, then shows the goal with the new scores.
            /// </summary>
            public override void GoalScored(FpValue lSimulationTime, PlayerID lPlayer)
            {
                HandleGoalScored(lSimulationTime, lPlayer);
                Context.m_Visualization.Event_GoalScored(lPlayer, Context.PlayerAScore, Context.PlayerBScore);
            }

            /// <summary>
            /// Only the first goal of a turn counts. It credits the scorer and makes the next turn
            /// a kickoff by the conceding side. It also takes lSimulationTime off the clock,
            /// clamped at zero. Example: A scores, so PlayerAScore goes up by 1, B becomes the
            /// shooter, and the turn type becomes Kickoff.
            /// </summary>
            public void HandleGoalScored(FpValue lSimulationTime, PlayerID lPlayer)
            {
                if (m_GoalScored)
                {
                    // do nothing
                    return;
                }

                m_GoalScored = true;

                // Update game state
                Context.m_LastScoringPlayer = lPlayer;
                Context.m_Visualization.Event_PlayersCelebrate(lPlayer);

                switch (lPlayer)
                {
                    case PlayerID.A:
                        Context.PlayerAScore++;
                        break;

                    case PlayerID.B:
                        Context.PlayerBScore++;
                        break;
                }

                Context.m_TurnType = TurnType.Kickoff;
                Context.m_ActivePlayer = lPlayer == PlayerID.A ? Match.PlayerID.B : Match.PlayerID.A;
                Context.RemainingTime -= lSimulationTime;

                if (Context.RemainingTime < FpValue.zero)
                {
                    Context.RemainingTime = FpValue.zero;
                }
            }

            /// <summary>
            /// Takes the simulated time off the clock, clamped at zero, unless a goal already ended
            /// this turn.
            /// </summary>
            public override void SimulationOver(FpValue lSimulationTime)
            {
                if (m_GoalScored)
                {
                    // We've already scored - do nothing
                    return;
                }

                Context.RemainingTime -= lSimulationTime;

                if (Context.RemainingTime < FpValue.zero)
                {
                    Context.RemainingTime = FpValue.zero;
                }
            }
        }



        /// <summary>
        /// Idle state during app suspension. It ignores updates, and the base AppResume requests a
        /// resync and enters ReSync.
        /// </summary>
        public class MatchState_Suspended : MatchState
        {
            public MatchState_Suspended(Match lContext) : base(lContext) 
            {
            }

            public override void BeginState()
            {
            }

            public override void Update(float lElapsedTime)
            {
            }

            public override void EndState()
            {
            }
        }


  
        /// <summary>
        /// Gate between turns. On a kickoff it resets formations, then sends ready, or goes
        /// straight to ReadInput if ready already went out during an intro or replay skip. It holds
        /// one early confirmation to pass into ReadInput.
        /// </summary>
        public class MatchState_WaitForTurn : MatchState
        {
            OP_SHOT_CONFIRM_DATA m_EarlyShotData;

            public MatchState_WaitForTurn(Match lContext) : base(lContext) 
            {
            }

            public override void BeginState() 
            {
                m_EarlyShotData = null;

                if (Context.m_TurnType == Match.TurnType.Kickoff)
                {
                    Context.Simulation.ResetFormations();
                    Context.m_Visualization.Event_ReadyForKickoff();
                }

                if(Context.m_HasSkippedIntro_Replay) {
                    Context.m_HasSkippedIntro_Replay = false;
                    MoveOntoReadInput();
                }
                else {
                    Context.m_Socket.OP_CLIENT_READY(new OP_CLIENT_READY_DATA((Context.m_LocalPlayer == Context.m_ActivePlayer) ? eShotMode.Attack : eShotMode.Defend));
                }
            }

            public override void OP_SERVER_READY(OP_SERVER_READY_DATA lMessageData)
            {
                Context.m_Socket.OP_CLIENT_READY(new OP_CLIENT_READY_DATA(Context.m_LocalPlayer == Context.m_ActivePlayer ? eShotMode.Attack : eShotMode.Defend));
            }

            public override void OP_TURN_START(OP_TURN_START_DATA lMessageData)
            {
                MoveOntoReadInput();
                Context.CurrentState.OP_TURN_START(lMessageData);
            }

            /// <summary>
            /// A second confirmation before ReadInput is handed to the current state's resync
            /// handler. With WaitForTurn current, that is the base handler, which enters ReSync.
            /// </summary>
            public override void OP_SHOT_CONFIRM(OP_SHOT_CONFIRM_DATA lMessageData)
            {
               if(m_EarlyShotData != null) {
                    Context.CurrentState.OP_CLIENT_MUST_RESYNC(new OP_CLIENT_MUST_RESYNC_DATA());
               }
               m_EarlyShotData = lMessageData; // store the shot for later
            }

            /// <summary>
            /// Moves to ReadInput on the next update even without a turn start, so WaitForTurn
            /// lasts at most one frame. ReadInput then handles the turn start itself.
            /// </summary>
            public override void Update(float lElapsedTime)
            {
                MoveOntoReadInput();
            }

            /// <summary>
            /// Signals the turn start to the visualization, enters ReadInput, and passes any held
            /// confirmation to it.
            /// </summary>
            private void MoveOntoReadInput() {
                Context.m_Visualization.Event_TurnStart();
                Context.ChangeState(Context.m_StateReadInput);
                if (m_EarlyShotData != null) {
                    Debug.Log("[MatchState_WaitForTurn] EndState: Sending OP_SHOT_CONFIRM to next state turn index " + m_EarlyShotData.TurnIndex);
                    Context.CurrentState.OP_SHOT_CONFIRM(m_EarlyShotData);
                }
            }
        }


        /// <summary>
        /// Tutorial counterpart of Begin and Intro. On match data it builds the players as Begin
        /// does, but with the clock at zero, turn index 0 and Play turns. It sets up the simulation
        /// from FtuxController stage 0 and, once the visuals load, plays the tutorial intro before
        /// FtuxWaitForTurn.
        /// </summary>
        public class MatchState_FtuxLoad : MatchState
        {
            OP_MATCH_DATA_DATA.MatchParticipant m_PlayerA;
            OP_MATCH_DATA_DATA.MatchParticipant m_PlayerB;

            public MatchState_FtuxLoad(Match lContext) : base(lContext)
            {
            }

            public override void OP_MATCH_DATA(OP_MATCH_DATA_DATA lMessageData)
            {
                if (Context.Ev_OnMatchConfirmedAndLoading != null) {
                    Context.Ev_OnMatchConfirmedAndLoading();
                }

                Context.m_RandomSeed = lMessageData.RandomSeed;
                Context.m_LocalPlayer = lMessageData.PlayerA.PlayerId == Context.m_Socket.LocalPlayerId ? PlayerID.A : PlayerID.B;
                Context.m_Socket.ServerMatchData = lMessageData;
                Context.m_PlayerA = (Context.m_LocalPlayer == PlayerID.A) ? Context.m_GetPlayerLocal(Context) : Context.m_GetPlayerRemote(Context);
                Context.m_PlayerB = (Context.m_LocalPlayer == PlayerID.B) ? Context.m_GetPlayerLocal(Context) : Context.m_GetPlayerRemote(Context);
                Context.m_PlayerA.PlayerID = Match.PlayerID.A;
                Context.m_PlayerB.PlayerID = Match.PlayerID.B;
                Context.m_Phase = Match.Phase.Normal;
                // The tutorial states never drain or check the clock, so it stays at zero.
                Context.RemainingTime = FpValue.zero;
                // The turn index here selects the FtuxController stage. FtuxSimulate advances it
                // only when a stage is passed.
                Context.m_TurnIndex = 0;
                Context.m_TurnType = Match.TurnType.Play;
                Context.m_ActivePlayer = Match.PlayerID.A;

                Team lTeamA = ZenveVio.Singleton<TeamLookupController>.Instance[lMessageData.PlayerA.ClubId];
                int[] lPuckLibraryCardsA = (from p in lMessageData.PlayerA.Pucks select p.CardId).ToArray();

                Team lTeamB = ZenveVio.Singleton<TeamLookupController>.Instance[lMessageData.PlayerB.ClubId];
                int[] lPuckLibraryCardsB = (from p in lMessageData.PlayerB.Pucks select p.CardId).ToArray();

                var statsController = ZenveVio.Singleton<PositionStatCollection>.Instance;
                var allPucksFromA = lMessageData.PlayerA.Pucks.Select(p => statsController[p.Position][p.Tier][p.Level]).ToArray();
                var allPucksFromB = lMessageData.PlayerB.Pucks.Select(p => statsController[p.Position][p.Tier][p.Level]).ToArray();

                FtuxController.FtuxStage lStage = ZenveVio.Singleton<FtuxController>.Instance[0];
                // Replaces the earlier A: stage 0 decides whether the local side shoots (A) or
                // defends (B) first.
                Context.m_ActivePlayer = lStage.Shooting ? PlayerID.A : PlayerID.B;

                m_PlayerA = lMessageData.PlayerA;
                m_PlayerB = lMessageData.PlayerB;
                Context.m_Simulation.Load(lMessageData.RandomSeed,
                    lStage.FormationA,
                    lStage.FormationB,
                    lStage.BallPosition,
                    lMessageData.PlayerA.Pucks,
                    lMessageData.PlayerB.Pucks, Context.m_PositionStats);
                // Event levels are passed as 0 for both sides in the tutorial.
                Context.m_Visualization.Load(
                    Context.m_Simulation,
                    Context,
                    Context.m_Socket,
                    lTeamA,
                    lTeamB,
                    lPuckLibraryCardsA,
                    lPuckLibraryCardsB,
                    lMessageData.PlayerA.KitSelection,
                    lMessageData.PlayerB.KitSelection,
                    0,
                    0,
                    OnGameLoaded);
            }

            private void OnGameLoaded()
            {
                if (Context.Ev_OnPlayerDetailsReceived != null)
                {
                    Context.Ev_OnPlayerDetailsReceived(m_PlayerA, m_PlayerB);
                }

                Context.Simulation.ResetFormations();

                if (Context.Ev_OnMatchBegin != null)
                {
                    Context.Ev_OnMatchBegin();
                }

                // When the tutorial intro finishes, attaches the visualization to the simulation,
                // shows stage 0's message pointing at a puck, and waits for the first turn.
                Context.m_Visualization.Event_BeginTutorialIntro(delegate
                {
                    Context.m_Visualization.Event_AttachCallbacks(Context.m_Simulation);

                    // Fall back to the first puck if the stage has no valid attachment
                    IPuck lPuck = Context.Simulation.GetPuck(ZenveVio.Singleton<FtuxController>.Instance[0].FingerAttachmentIndex);
                    if (lPuck == null) {
                        lPuck = Context.Simulation.Pucks.FirstOrDefault(p => p.PuckId == 0);
                    }

                    Context.m_Visualization.Event_DisplayTutorialMessage(true, ZenveVio.Singleton<FtuxController>.Instance[0], lPuck, null);
                    Context.ChangeState(Context.m_StateFtuxWaitForTurn);
                });
            }

            /// <summary>
            /// Suspending during the tutorial goes to FtuxSuspended rather than the regular
            /// Suspended state.
            /// </summary>
            public override void AppSuspend()
            {
                Context.ChangeState(Context.m_StateFtuxSuspended);
            }
        }


        /// <summary>
        /// Tutorial turn combining the local player's input with a scripted opponent from the
        /// current stage. When the player shoots, the opponent's nudge is sent first. When the
        /// player nudges, the opponent's shot follows one second later. The server's confirmation
        /// applies both and moves to FtuxSimulate after the lock-in animation.
        /// </summary>
        public class MatchState_FtuxReadInput : MatchState
        {
            private int m_ActivePuck;
            private Player.Shot m_ShotPreviewCache;
            private Player.Shot m_ShotTaken;

            private int m_PendingCount;
            private List<ShotPreviewPoints> m_LastPoints;
            private List<ShotPreviewPoints> m_LastRenderPoints;

            /// <summary>
            /// Set when the local player releases a nudge. It starts a one second countdown to the
            /// scripted opponent's shot.
            /// </summary>
            private bool m_NudgeMade;
            private float m_NudgeDelay;

            /// <summary>
            /// Private simulation copy for previews, created on the first entry and reused
            /// afterwards.
            /// </summary>
            private ISimulation m_Simulation;

            private object locker = new object();
            private Queue<Action> m_mainThreadDispatcher = new Queue<Action>();

            public MatchState_FtuxReadInput(Match lContext) : base(lContext)
            {
            }

            /// <summary>
            /// Resets per-turn data and attaches input to both players for the tutorial.
            /// </summary>
            public override void BeginState()
            {
                if (m_Simulation == null) {
                    m_Simulation = Context.Simulation.Clone();
                }

                m_PendingCount = 0;
                m_LastPoints = null;
                m_LastRenderPoints = null;
                m_ShotTaken = null;

                Context.NudgePlayer.TakeNudge(OnNudge);
                Context.ShotPlayer.TakeShot(OnShotPreviewUpdate, OnShotTaken);

                m_NudgeMade = false;
                m_NudgeDelay = 1f;

                Context.m_Visualization.Event_BeginReadInput(Context.LocalPlayer, Context.ActivePlayer, true);
                Context.Input.Clear();
            }

            public override void EndState()
            {
                m_PendingCount = 0;
                m_LastPoints = null;
                m_LastRenderPoints = null;

                Context.ShotPlayer.StopInput();
                Context.NudgePlayer.StopInput();
                Context.Input.Clear();
                Context.m_TurnType = Match.TurnType.Play;

                m_ShotPreviewCache = null;

                Context.m_Visualization.Event_EndReadInput(true);
                Context.m_Visualization.Event_DisplayTutorialMessage(false, null, null, null);
            }

            public override void AppSuspend()
            {
                Context.ChangeState(Context.m_StateFtuxSuspended);
            }

            /// <summary>
            /// Same checks and messages as ReadInput's nudge handler, but never forced. A release
            /// sets m_NudgeMade, which starts the scripted shot countdown.
            /// </summary>
            private void OnNudge(Player.Nudge lNudge, bool lRelease)
            {
                if (lNudge.NormalisedDirection == FpVector2.zero) {
                    Debug.LogError("[MatchState_ReadInput] Recived nudge with zero vector.");
                    return;
                }

                if (lNudge.Puck.PlayerId == Context.ActivePlayer) {
                    Debug.LogError("[MatchState_ReadInput] Recived nudge for active player puck, ignoring.");
                    return;
                }

                if (lRelease)
                {
                    OP_NUDGE_DATA lMessageData = new OP_NUDGE_DATA(lNudge.Puck.PuckId, lNudge.NormalisedDirection.normalized, false);
                    Context.m_Socket.OP_NUDGE(lMessageData);
                    m_NudgeMade = true;
                }

                if (lNudge.Puck.PlayerId == Context.LocalPlayer) {
                    Context.m_Visualization.Event_InputNudge(lNudge, lRelease);
                }
            }

            /// <summary>
            /// In a shooting stage with a non-zero scripted move, the opponent's nudge goes out as
            /// a released nudge before the shot. The handler then stops input, submits, draws,
            /// records and masks the shot. Update also calls it for the scripted opponent's shot,
            /// and in that case the stage is not a shooting one, so no nudge is added.
            /// </summary>
            private void OnShotTaken(Player.Shot lShotData)
            {
                // When the player shoots, the scripted opponent answers with its nudge
                FtuxController.FtuxStage lStage = ZenveVio.Singleton<FtuxController>.Instance[Context.m_TurnIndex];
                if (lStage.Shooting && lStage.OpponentMove != FpVector2.zero) {
                    IPuck lOpponentPuck = Context.Simulation.Pucks.ElementAtOrDefault(lStage.OpponentPuckIndex);
                    if (lOpponentPuck != null) {
                        // OnNudge still rejects the nudge if the scripted puck belongs to the
                        // shooting side.
                        OnNudge(new Player.Nudge(lOpponentPuck, lStage.OpponentMove.normalized), true);
                    }
                }

                Context.NudgePlayer.StopInput();
                Context.ShotPlayer.StopInput();

                OP_SHOT_SUBMIT_DATA lMessageData = new OP_SHOT_SUBMIT_DATA(lShotData.Puck.PuckId, lShotData.Force, false);
                Context.m_Socket.OP_SHOT_SUBMIT(lMessageData);

                OnShotPreviewUpdate(lShotData);

                m_ShotTaken = lShotData;
                Context.m_Visualization.Event_LatencyMask(m_ShotTaken);
                Context.m_Visualization.Event_StopPreviewSimulationInput();
            }

            /// <summary>
            /// Refuses previews after the final shot. OnShotTaken calls this before setting
            /// m_ShotTaken, so the final shot itself is still drawn. Otherwise it works like
            /// ReadInput's preview for the local shooter.
            /// </summary>
            private void OnShotPreviewUpdate(Player.Shot lShotPreviewData)
            {
                if (m_ShotTaken != null) {
                    Debug.LogError("[MatchState_ReadInput] Trying to preview shot after final shot has already been made.");
                    return;
                }

                m_ShotPreviewCache = lShotPreviewData;
                Context.m_Visualization.Event_InputShot(lShotPreviewData, false);

                int lPuckID = lShotPreviewData.Puck.PuckId;
                if (Context.m_ActivePlayer == Context.LocalPlayer && m_ActivePuck != lPuckID)
                {
                    m_ActivePuck = lPuckID;
                    Context.m_Visualization.Event_SetActivePuck(lPuckID);
                }

                if (Context.m_ActivePlayer == Context.LocalPlayer) {
                    if (m_PendingCount == 0) {
                        RunPreviewTask(lShotPreviewData, lPuckID);
                    }

                    if (m_LastRenderPoints != null) {
                        Context.ApplyInputPreview(m_LastRenderPoints);
                    }
                }
            }

            /// <summary>
            /// Same background preview as in ReadInput: the counter is raised first, so only one
            /// task runs on the private copy at a time.
            /// </summary>
            private void RunPreviewTask(Player.Shot lShotPreviewData, int lPuckID) {
                Interlocked.Increment(ref m_PendingCount);
                Task task = Task.Run(() => {
                    List<ShotPreviewPoints> points = new List<ShotPreviewPoints>();
                    ShotPreviewProcessor.StartSimulateInputPreview(m_Simulation, Context, lShotPreviewData, lPuckID, points);
                    OnShotPreviewCalculated(points);
                    Interlocked.Decrement(ref m_PendingCount);
                });
            }

            private void OnShotPreviewCalculated(List<ShotPreviewPoints> lPoints) {
                lock (locker) {
                    m_mainThreadDispatcher.Enqueue(() => {
                        m_LastPoints = lPoints;
                    });
                }
            }

            /// <summary>
            /// Applies the server's shot and nudges for the current shooter and records them for
            /// animation. It moves to FtuxSimulate once the lock-in animation finishes.
            /// </summary>
            public override void OP_SHOT_CONFIRM(OP_SHOT_CONFIRM_DATA lMessageData)
            {
                Context.Simulation.BeginSimulationTurn();

                ShotData lShotData = lMessageData.GetShotData(Context.m_ActivePlayer);
                if (lShotData != null)
                {
                    Context.m_Visualization.Event_SetActivePuck(lShotData.PuckId);
                    Context.m_Simulation.ApplyShot(lShotData);
                }
                else {
                    Context.m_Visualization.Event_SetActivePuck(0);
                }

                NudgeData[] lNudgeData = lMessageData.GetNudgeData(Context.m_ActivePlayer);
                if (lNudgeData != null)
                {
                    Context.m_Simulation.ApplyNudge(lNudgeData);
                }

                Context.m_PrevTurnShot = lShotData;
                Context.m_PrevTurnNudges = lNudgeData;

                Context.m_Visualization.Event_LockInNudges(lShotData, lNudgeData, delegate { Context.ChangeState(Context.m_StateFtuxSimulate); });
            }

            /// <summary>
            /// Same easing as ReadInput: each frame the drawn points move halfway toward the latest
            /// background result.
            /// </summary>
            private void UpdateShotPreview() {
                lock (locker) {
                    if (m_mainThreadDispatcher.Any()) {
                        m_mainThreadDispatcher.Dequeue()();
                        if (m_LastRenderPoints == null) {
                            m_LastRenderPoints = m_LastPoints.ToList();
                        }
                    }
                }

                if (m_LastRenderPoints != null) {
                    //this lerps to the final position
                    for (int i = 0; i < m_LastPoints.Count; ++i) {
                        for (int j = 0; j < m_LastPoints[i].points.Count; ++j) {
                            m_LastRenderPoints[i].points[j] = Vector3.Lerp(m_LastRenderPoints[i].points[j], m_LastPoints[i].points[j], 0.5f);
                        }
                    }
                }
            }

            /// <summary>
            /// Applies finished previews, advances input and players, then runs the scripted shot
            /// countdown.
            /// </summary>
            public override void Update(float lElapsedTime)
            {
                UpdateShotPreview();

                Context.Input.Update(lElapsedTime);
                Context.ShotPlayer.Update(lElapsedTime);
                Context.NudgePlayer.Update(lElapsedTime);

                // Once the player has nudged, the scripted opponent shoots after a short delay
                if (m_NudgeMade && m_NudgeDelay > 0f)
                {
                    // Counts down with Unity's Time.deltaTime rather than the lElapsedTime passed
                    // in. The branch runs once, because the delay stops being positive.
                    m_NudgeDelay -= Time.deltaTime;
                    if (m_NudgeDelay <= 0f)
                    {
                        IPuck lOpponentPuck = Context.Simulation.Pucks.ElementAtOrDefault(ZenveVio.Singleton<FtuxController>.Instance[Context.m_TurnIndex].OpponentPuckIndex);
                        if (lOpponentPuck != null)
                        {
                            FtuxController.FtuxStage lStage = ZenveVio.Singleton<FtuxController>.Instance[Context.m_TurnIndex];
                            // Force is the stage's move direction, normalised and multiplied by
                            // its MovePower.
                            OnShotTaken(new Player.Shot(lOpponentPuck, lStage.OpponentMove.normalized * lStage.MovePower));
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Runs the tutorial shot and decides whether the stage was passed. It then shows the
        /// message for the next stage (or the same one again). The message callback sets formations
        /// and ball for that stage and returns to FtuxWaitForTurn, and after the last stage the
        /// tutorial step is completed and End is entered.
        /// </summary>
        public class MatchState_FtuxSimulate : MatchState
        {
            private bool m_GoalScored;
            private FpValue m_SimulationTime;
            private FpValue m_SimulationEndPause;
            /// <summary>
            /// Scores at the start of the turn. A's is compared to detect a goal in a shooting
            /// stage, and B's is restored in EndState so opponent goals are not kept.
            /// </summary>
            private int m_BeginScoreA;
            private int m_BeginScoreB;
            /// <summary>
            /// Set after the outcome is sent, so stepping stops while the tutorial message waits
            /// for its callback.
            /// </summary>
            private bool m_Waiting;

            public MatchState_FtuxSimulate(Match lContext) : base(lContext)
            {
            }

            public override void BeginState()
            {
                m_GoalScored = false;
                m_Waiting = false;
                m_SimulationTime = FpValue.zero;
                m_SimulationEndPause = FpValue.zero;
                m_BeginScoreA = Context.PlayerAScore;
                m_BeginScoreB = Context.PlayerBScore;

                Context.m_Visualization.Event_BeginAnimTurn(Context.m_PrevTurnShot, Context.m_PrevTurnNudges);
            }

            /// <summary>
            /// Puts B's score back to its value at turn start before closing the turn and updating
            /// the tutorial score display.
            /// </summary>
            public override void EndState()
            {
                Context.PlayerBScore = m_BeginScoreB;
                Context.m_Simulation.EndSimulationTurn();

                if (Context.Ev_OnSimulationEnd != null)
                {
                    Context.Ev_OnSimulationEnd(Context.m_TurnIndex);
                }

                Context.m_Visualization.Event_OnSimulationEnd();
                Context.m_Visualization.Event_UpdateFTUXScored(Context.PlayerAScore, Context.PlayerBScore);
            }

            public override void Update(float lElapsedTime)
            {
                if (m_Waiting) {
                    return;
                }

                m_SimulationTime += (FpValue)lElapsedTime;
                FpValue lSimulationStep = Context.Simulation.Step(m_SimulationTime);
                m_SimulationTime -= lSimulationStep;

                if (Context.Simulation.SimulationState != SimulationState.Resting) {
                    return;
                }

                // Advance to the next stage once the stage goal was met
                FtuxController.FtuxStage lFtuxStage = ZenveVio.Singleton<FtuxController>.Instance[Context.m_TurnIndex];
                // A shooting stage is passed when A scored this turn. A defending stage is passed
                // when no goal was scored. Example: in shooting stage 2, A going from 1 to 2 moves
                // the index to 3; otherwise stage 2 is played again.
                if ((lFtuxStage.Shooting && Context.PlayerAScore > m_BeginScoreA) || (!lFtuxStage.Shooting && !m_GoalScored))
                {
                    Context.m_TurnIndex++;
                    // Once the index passes the last stage, the tutorial step is completed and the
                    // match moves to End, which sends the game-end report.
                    if (Context.m_TurnIndex >= ZenveVio.Singleton<FtuxController>.Instance.Length)
                    {
                        SingletonMonoBehaviour<FTUXManager>.Instance.CompleteFTUXStep(null);
                        Context.ChangeState(Context.m_StateEnd);
                        return;
                    }
                }

                Context.m_Socket.OP_SHOT_OUTCOME(new OP_SHOT_OUTCOME_DATA(Context.m_TurnIndex, "HASH"));
                m_Waiting = true;

                IPuck lPuck = Context.Simulation.GetPuck(ZenveVio.Singleton<FtuxController>.Instance[Context.m_TurnIndex].FingerAttachmentIndex);
                if (lPuck == null) {
                    lPuck = Context.Simulation.Pucks.FirstOrDefault(p => p.PuckId == 0);
                }

                // The callback sets the shooter, formations and ball position for the stage now
                // selected, resets the pucks, and waits for the next turn.
                Context.m_Visualization.Event_DisplayTutorialMessage(true, ZenveVio.Singleton<FtuxController>.Instance[Context.m_TurnIndex], lPuck, delegate
                {
                    FtuxController.FtuxStage lStage = ZenveVio.Singleton<FtuxController>.Instance[Context.m_TurnIndex];
                    Context.m_ActivePlayer = lStage.Shooting ? PlayerID.A : PlayerID.B;
                    Context.Simulation.TeamAFormation = lStage.FormationA;
                    Context.Simulation.TeamBFormation = lStage.FormationB;
                    Context.Simulation.BallStartPosition = lStage.BallPosition;
                    Context.Simulation.ResetFormations();
                    Context.ChangeState(Context.m_StateFtuxWaitForTurn);
                });
            }

            /// <summary>
            /// Only the first goal of a turn counts. It updates the score and shows the goal.
            /// </summary>
            public override void GoalScored(FpValue lSimulationTime, PlayerID lPlayer)
            {
                if (m_GoalScored)
                {
                    return;
                }

                m_GoalScored = true;

                switch (lPlayer)
                {
                    case PlayerID.A:
                        Context.PlayerAScore++;
                        break;

                    case PlayerID.B:
                        Context.PlayerBScore++;
                        break;
                }

                Context.m_Visualization.Event_GoalScored(lPlayer, Context.PlayerAScore, Context.PlayerBScore);
            }

            public override void SimulationOver(FpValue lSimulationTime)
            {
            }

            public override void AppSuspend()
            {
                Context.ChangeState(Context.m_StateFtuxSuspended);
            }
        }


        /// <summary>
        /// Suspension during the tutorial unloads the visuals. On resume it does not resync; it
        /// raises Ev_ErrorRestartRequired(true).
        /// </summary>
        public class MatchState_FtuxSuspended : MatchState
        {
            public MatchState_FtuxSuspended(Match lContext) : base(lContext)
            {
            }

            public override void BeginState()
            {
                Context.m_Visualization.Unload();
            }

            public override void AppSuspend()
            {
                Context.ChangeState(Context.m_StateFtuxSuspended);
            }

            public override void AppResume()
            {
                if (Context.Ev_ErrorRestartRequired != null)
                {
                    Context.Ev_ErrorRestartRequired(true);
                }
            }
        }


        /// <summary>
        /// Sends ready, raises the kickoff event and shows the kickoff on every entry. A turn start
        /// moves to FtuxReadInput.
        /// </summary>
        public class MatchState_FtuxWaitForTurn : MatchState
        {
            public MatchState_FtuxWaitForTurn(Match lContext) : base(lContext)
            {
            }

            public override void BeginState()
            {
                Context.m_Socket.OP_CLIENT_READY(new OP_CLIENT_READY_DATA(Context.m_LocalPlayer == Context.m_ActivePlayer ? eShotMode.Attack : eShotMode.Defend));

                if (Context.Ev_OnReadyForKickoff != null)
                {
                    Context.Ev_OnReadyForKickoff(Context.m_TurnIndex);
                }

                Context.m_Visualization.Event_ReadyForKickoff();
            }

            public override void OP_SERVER_READY(OP_SERVER_READY_DATA lMessageData)
            {
                Context.m_Socket.OP_CLIENT_READY(new OP_CLIENT_READY_DATA(Context.m_LocalPlayer == Context.m_ActivePlayer ? eShotMode.Attack : eShotMode.Defend));
            }

            public override void OP_TURN_START(OP_TURN_START_DATA lMessageData)
            {
                Context.m_Visualization.Event_TurnStart();
                Context.ChangeState(Context.m_StateFtuxReadInput);
            }

            public override void AppSuspend()
            {
                Context.ChangeState(Context.m_StateFtuxSuspended);
            }
        }

        public enum Phase
        {
            Normal,
            BriviRix,
            SuddenDeath,
            Finished
        };

        public enum PlayerID
        {
            A,
            B
        }

        /// <summary>
        /// Clock lengths per phase in simulation time. End and phase checks compare the clock
        /// against FpValue.one.
        /// </summary>
        public static readonly FpValue MATCH_LENGTH_MAIN = (FpValue)60;
        public static readonly FpValue MATCH_LENGTH_BRIVIRIX = (FpValue)30;
        public static readonly FpValue MATCH_LENGTH_SUDDENDEATH = (FpValue)30;

        public event Action<OP_MATCH_DATA_DATA.MatchParticipant, OP_MATCH_DATA_DATA.MatchParticipant> Ev_OnPlayerDetailsReceived;
        public event Action Ev_OnMatchConfirmedAndLoading;
        public event Action Ev_OnMatchBegin;
        public event Action<OP_GAME_END_CONFIRM_DATA> Ev_OnMatchEnd;
        public event Action<int> Ev_OnReadyForKickoff;
        public event Action<int> Ev_OnReadyForNormalTurn;
        public event Action<int> Ev_OnSimulationEnd;
        public event Action Ev_OnReplayStart;
        public event Action Ev_OnReplayEnd;
        public event Action<bool> Ev_ErrorRestartRequired;
        public event Action Ev_ErrorFatal;
        public event Action Ev_MatchDeterminismInconsistency;
        /// <summary>
        /// Carries the taunt type and index from the socket without validation.
        /// </summary>
        public event Action<int, int> Ev_TauntReceived;

        public ISimulation Simulation
        {
            get { return m_Simulation; }
        }

        public IMatchInput Input
        {
            get { return m_Input; }
        }

        public PlayerID LocalPlayer
        {
            get { return m_LocalPlayer; }
        }

        public GameCategory MatchCategory
        {
            get { return m_MatchCategory;  }
        }

        public PlayerID ActivePlayer
        {
            get { return m_ActivePlayer; }
        }

        /// <summary>
        /// Both roles come from m_ActivePlayer, so they swap whenever the shooter changes.
        /// </summary>
        public Player ShotPlayer
        {
            get
            {
                return m_ActivePlayer == PlayerID.A ? m_PlayerA : m_PlayerB;
            }
        }

        /// <summary>
        /// Player responsible for nudging.
        /// </summary>
        private Player NudgePlayer
        {
            get
            {
                return m_ActivePlayer == PlayerID.A ? m_PlayerB : m_PlayerA;
            }
        }

        public int PlayerAScore { get; private set; }
        public int PlayerBScore { get; private set; }
        public FpValue RemainingTime { get { return m_RemainingTime; } private set { m_RemainingTime = value; } }
        public bool WasRejoined { get { return m_WasRejoined; } }
        /// <summary>
        /// True once the clock is at zero. Because every reduction clamps at zero, this stays true
        /// until a phase change gives a fresh clock.
        /// </summary>
        public bool InjuryTime { get { return m_RemainingTime <= FpValue.zero; } }

        public int RandomSeed { get { return m_RandomSeed; } }

        public TurnType CurrentTurnType { get { return m_TurnType; } }

        public Phase CurrentPhase { get { return m_Phase; } }
        public int NudgesSent { get { return m_NudgesSent; } }
        public int NudgesReceived { get { return m_NudgesReceived; } }
        public bool IsFriendly { get { return m_FriendInstanceId != null; } }

        /// <summary>
        /// Creates every state, subscribes to all socket and simulation events, and enters Begin or
        /// FtuxLoad according to the category. Connect is called last, so the handlers and starting
        /// state are set up before the socket connects.
        /// </summary>
        public Match(GameCategory lCategory, MatchSocket lMatchSocket, ISimulation lSimulation, IMatchInput lInput, IVisualization lVisualization, Func<Match, Player> lGetPlayerLocal, Func<Match, Player> lGetPlayerRemote, PositionStatCollection lPositionStats)
        {
            m_PositionStats = lPositionStats;
            m_StateBegin            = new MatchState_Begin(this);
            m_StateIntro            = new MatchState_Intro(this);
            m_StateError            = new MatchState_Error(this);
            m_StateReadInput        = new MatchState_ReadInput(this);
            m_StateReplay           = new MatchState_Replay(this);
            m_StateSuspended        = new MatchState_Suspended(this);
            m_StateReSync           = new MatchState_ReSync(this);
            m_StateSimulate         = new MatchState_Simulate(this);
            m_StateWaitForTurn      = new MatchState_WaitForTurn(this);
            m_StateEnd              = new MatchState_End(this); 
            
            m_StateFtuxLoad         = new MatchState_FtuxLoad(this);
            m_StateFtuxReadInput    = new MatchState_FtuxReadInput(this);
            m_StateFtuxSimulate     = new MatchState_FtuxSimulate(this);
            m_StateFtuxWaitForTurn  = new MatchState_FtuxWaitForTurn(this);
            m_StateFtuxSuspended    = new MatchState_FtuxSuspended(this);

            m_Socket = lMatchSocket;
            m_Socket.Ev_OP_MATCH_DATA += OP_MATCH_DATA;
            m_Socket.Ev_OP_TURN_START += OP_TURN_START;
            m_Socket.Ev_OP_SHOT_CONFIRM += OP_SHOT_CONFIRM;
            m_Socket.Ev_OP_SHOT_CONFIRM_HIST += OP_SHOT_CONFIRM_HIST;
            m_Socket.Ev_OP_CLIENT_MUST_RESYNC += OP_CLIENT_MUST_RESYNC;
            m_Socket.Ev_OP_GAME_EXCEPTION_FATAL += OP_GAME_EXCEPTION_FATAL;
            m_Socket.Ev_OP_SERVER_READY += OP_SERVER_READY;
            m_Socket.Ev_OP_GAME_END_CONFIRM += OP_GAME_END_CONFIRM;
            m_Socket.Ev_OP_SHOT_OUTCOME_MISMATCH += OP_SHOT_OUTCOME_MISMATCH;
            m_Socket.Ev_OP_SHOT_PREVIEW += OP_SHOT_PREVIEW;
            m_Socket.Ev_OP_CLIENT_READY_RECEIVE += OP_CLIENT_READY;
            m_Socket.Ev_OP_TAUNT_RECEIVE += OP_TAUNT_RECEIVE;

            m_Simulation = lSimulation;
            m_Simulation.Ev_GoalScored += GoalScored;
            m_Simulation.Ev_SimulationOver += SimulationOver;
            m_Simulation.Ev_PuckPass += PuckPass;
            
            m_Input = lInput;
            m_Visualization = lVisualization;
            m_GetPlayerLocal = lGetPlayerLocal;
            m_GetPlayerRemote = lGetPlayerRemote;

            m_MatchCategory = lCategory;
            switch(lCategory)
            {
            case GameCategory.Regular:
                ChangeState(m_StateBegin);
                break;
            case GameCategory.Ftux:
                ChangeState(m_StateFtuxLoad);
                break;
            }

            m_Socket.Connect();
        }

        /// <summary>
        /// Frame updates, app lifecycle and simulation events all go to the current state, and are
        /// dropped with an error log if there is none.
        /// </summary>
        public void Update(float lElapsedTime)
        {
            if (CheckState)
            {
                CurrentState.Update(lElapsedTime);
            }
        }

        public void AppSuspend()
        {
            if (CheckState)
            {
                CurrentState.AppSuspend();
            }
        }

        public void AppResume()
        {
            if (CheckState)
            {
                CurrentState.AppResume();
            }
        }

        private void GoalScored(FpValue lSimulationTime, PlayerID lPlayer)
        {
            if (CheckState)
            {
                CurrentState.GoalScored(lSimulationTime, lPlayer);
            }
        }

        private void SimulationOver(FpValue lSimulationTime)
        {
            if (CheckState)
            {
                CurrentState.SimulationOver(lSimulationTime);
            }
        }

        /// <summary>
        /// Each server message is validated first, then forwarded. Null or invalid payloads are
        /// logged and dropped without reaching any state.
        /// </summary>
        private void OP_MATCH_DATA(OP_MATCH_DATA_DATA lMessageData)
        {
            if (!ValidateMessage(lMessageData))
            {
                return;
            }

            if (CheckState)
            {
                CurrentState.OP_MATCH_DATA(lMessageData);
            }
        }

        private void OP_TURN_START(OP_TURN_START_DATA lMessageData)
        {
            if (!ValidateMessage(lMessageData))
            {
                return;
            }

            if (CheckState)
            {
                CurrentState.OP_TURN_START(lMessageData);
            }
        }

        private void OP_SHOT_CONFIRM(OP_SHOT_CONFIRM_DATA lMessageData)
        {
            if (!ValidateMessage(lMessageData))
            {
                return;
            }

            if (CheckState)
            {
                CurrentState.OP_SHOT_CONFIRM(lMessageData);
            }
        }

        private void OP_SHOT_CONFIRM_HIST(OP_SHOT_CONFIRM_HIST_DATA lMessageData)
        {
            if (!ValidateMessage(lMessageData))
            {
                return;
            }

            if (CheckState)
            {
                CurrentState.OP_SHOT_CONFIRM_HIST(lMessageData);
            }
        }

        private void OP_CLIENT_MUST_RESYNC(OP_CLIENT_MUST_RESYNC_DATA lMessageData)
        {
            if (!ValidateMessage(lMessageData))
            {
                return;
            }

            if (CheckState)
            {
                CurrentState.OP_CLIENT_MUST_RESYNC(lMessageData);
            }
        }

        private void OP_GAME_EXCEPTION_FATAL(OP_GAME_EXCEPTION_FATAL_DATA lMessageData)
        {
            if (!ValidateMessage(lMessageData))
            {
                return;
            }

            if (CheckState)
            {
                CurrentState.OP_GAME_EXCEPTION_FATAL(lMessageData);
            }
        }

        private void OP_SERVER_READY(OP_SERVER_READY_DATA lMessageData)
        {
            if (!ValidateMessage(lMessageData))
            {
                return;
            }

            if (CheckState)
            {
                CurrentState.OP_SERVER_READY(lMessageData);
            }
        }

        private void OP_GAME_END_CONFIRM(OP_GAME_END_CONFIRM_DATA lMessageData)
        {
            if (!ValidateMessage(lMessageData))
            {
                return;
            }

            if (CheckState)
            {
                CurrentState.OP_GAME_END_CONFIRM(lMessageData);
            }
        }

        private void OP_SHOT_OUTCOME_MISMATCH(OP_SHOT_OUTCOME_MISMATCH_DATA lMessageData)
        {
            if (!ValidateMessage(lMessageData))
            {
                return;
            }

            if (CheckState)
            {
                CurrentState.OP_SHOT_OUTCOME_MISMATCH(lMessageData);
            }

        }

        /// <summary>
        /// Shot previews, opponent ready signals and taunts are forwarded without the validation
        /// step.
        /// </summary>
        private void OP_SHOT_PREVIEW(OP_SHOT_PREVIEW_DATA lMessageData) {
             if (CheckState) {
                CurrentState.OP_SHOT_PREVIEW(lMessageData);
            }
        }

        private void OP_CLIENT_READY() {
            if (CheckState) {
                CurrentState.OP_CLIENT_READY();
            }
        }

        private void OP_TAUNT_RECEIVE(OP_TAUNT_DATA lTauntData) {
            if(Ev_TauntReceived != null)
                Ev_TauntReceived(lTauntData.TauntType, lTauntData.TauntIndex);
        }

        /// <summary>
        /// Rejects null payloads and payloads that fail Validator.Validate, logging the type name
        /// and the validator's log.
        /// </summary>
        private bool ValidateMessage<T>(T lMessage) where T: SOCKET_DATA_SERVER
        {
            if (lMessage == null) {
                Debug.LogError("[Match] Recived null message for '" + typeof(T).Name + "'");
                return false;
            }
            
            ValidationResult lResult = Validator.Validate(lMessage);
            if (!lResult.Valid) {
                Debug.LogError("[Match] Recived invalid message for '"+typeof(T).Name+"'\n"+lResult.Log);
                return false;
            }

            return true;
        }

        private bool CheckState
        {
            get
            {
                if (CurrentState == null)
                {
                    Debug.LogError("[Match] State check failed.");
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Expects the ball's path at index 0 and one path per puck after it. Example: ten pucks
        /// need eleven entries, with puck i at index i + 1.
        /// </summary>
        public void ApplyInputPreview(List<ShotPreviewPoints> lPoints) {
            m_Visualization.Event_InputBallSimulatePreview(lPoints[0].points);
            for (int i = 0; i < m_Simulation.Pucks.Count; ++i) {
                m_Visualization.Event_InputPuckSimulatePreview(i, lPoints[i+1].points);
            }          
        }

        /// <summary>
        /// Does nothing until a simulation is set.
        /// </summary>
        public void DebugDraw()
        {
            if (m_Simulation == null)
            {
                return;
            }

            m_Simulation.DebugDraw();
        }
    }        
}
