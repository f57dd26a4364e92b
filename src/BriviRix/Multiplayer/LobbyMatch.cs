/*
 * Builds and runs one networked match and translates its events into lobby-level events. Create
 * runs subclass hooks around construction, builds the simulation, drag input and Unity
 * visualization, and only then subscribes to the match. Each Update first runs queued commands,
 * then advances the match, then calls the subclass hook. Match events are turned into LobbyPlayer
 * objects, stored results and a MatchEndType. Every end path goes through EndMatch, which detaches
 * and clears the match before raising Ev_OnMatchEnd. Subclasses choose how the socket, match and
 * players are created.
 */
using System;
using System.Collections.Generic;
using BriviRix.FixedMath;
using BriviRix.Physics2D;
using BriviRix.Visual;
using BriviRix.Editor;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using BriviRix.Teams;
using BrivaRo.Metrics;

namespace BriviRix.Multiplayer
{
    //There are different LobbyMatch types depending on the game mode and each is responsible for creating the relevant parts to complete a match.
    public abstract class LobbyMatch : ISuspendable
    {
        /// <summary>
        /// Result comes from a normal end with stored results. Restart or FullReload comes from a
        /// restart-required error, depending on its force-reload flag. FatalError comes from a
        /// fatal error.
        /// </summary>
        public enum MatchEndType
        {
            Result,
            Restart,
            FullReload,
            FatalError,
        }

        public abstract string MatchId { get; }

        public event Action<LobbyPlayer, LobbyPlayer> Ev_OnPlayerDetailsReceived;
        public event Action Ev_OnMatchBegin;
        public event Action Ev_OnMatchConfirmedAndLoading;
        public event Action<MatchEndType> Ev_OnMatchEnd;
        public event Action<int, int> Ev_OnTauntReceived;

        private string m_ChannelId = string.Empty;
        private Match m_Match;
        private MatchSocket m_MatchSocket;
        private LobbyMatchResults m_MatchResults;
        private DragInputController m_InputController;
        private Visualization_Unity m_Visualisation;
        /// <summary>
        /// Commands queued here run at the start of each Update, before the match itself advances.
        /// </summary>
        private CommandQueue m_CommandQueue = new CommandQueue();

        public MatchSocket MatchSocket { get { return m_MatchSocket; } }

        public LobbyMatchResults MatchResults { get { return m_MatchResults; } }

        protected CommandQueue CommandQueue { get { return m_CommandQueue; } }

        public void Create(CreateMatchParameters lCreateParams)
        {
            // PreCreateMatch runs first, so a subclass sees the parameters before the socket and
            // channel id are created.
            PreCreateMatch(lCreateParams);
            CreateMatchSocketAndChannelId(lCreateParams, out m_MatchSocket, out m_ChannelId);

            ISimulation sim = new Simulation(BriviRix.Physics2D.PhysicsData.Instance, new DebugDrawerGizmos());
            m_InputController = new DragInputController();
            m_Visualisation = new Visualization_Unity();
            // The player factories are passed as delegates rather than called here; subclasses
            // choose the player types by overriding CreateLocalPlayer and CreateOpponentPlayer.
            m_Match = CreateMatch(m_MatchSocket, sim, m_InputController, m_Visualisation, CreateLocalPlayer, CreateOpponentPlayer, PositionStatCollection.Instance);

            PostCreateMatch(m_Match);

            // Subscriptions are added only after PostCreateMatch, so events the match raises while
            // it is being built or adjusted are not relayed.
            m_Match.Ev_OnPlayerDetailsReceived += Notify_OnPlayerDetailsReceived;
            m_Match.Ev_OnMatchBegin += Notify_OnMatchBegin;
            m_Match.Ev_OnMatchConfirmedAndLoading += Notify_OnMatchConfirmedAndLoading;
            m_Match.Ev_OnMatchEnd += Notify_OnMatchEnd;
            m_Match.Ev_ErrorFatal += Notify_ErrorFatal;
            m_Match.Ev_ErrorRestartRequired += Notify_ErrorRestartRequired;
            m_Match.Ev_MatchDeterminismInconsistency += Notify_MatchDeterminismInconsistency;
            m_Match.Ev_TauntReceived += Notify_TauntReceived;
        }
        
        public void Update(Lobby lLobby, float lElapsedTime)
        {
            // Queued commands run first, so any command enqueued during the match update below
            // executes at the start of the next Update.
            m_CommandQueue.ExecuteCommands();

            // m_Match is null once EndMatch has run; after that only the queue and OnUpdate keep
            // running.
            if (m_Match != null)
            {
                m_Match.Update(lElapsedTime);
            }

            OnUpdate(lLobby, lElapsedTime);
        }
        
        private void SetCurrentPhaseOnMatchResults(LobbyMatchResults lMatchResults)
        {
            lMatchResults.CurrentPhase = m_Match.CurrentPhase;
        }

        private void SetScoresOnMatchResults(LobbyMatchResults lMatchResults)
        {
            // Match scores are kept per side A and B and are swapped when the local player is not
            // A. For example, with the local player on B, A at 2 and B at 3, MyScore is 3 and
            // OpponentScore is 2.
            int localPlayerScore = m_Match.PlayerAScore;
            int remotePlayerScore = m_Match.PlayerBScore;

            if (m_Match.LocalPlayer != Match.PlayerID.A)
            {
                localPlayerScore = m_Match.PlayerBScore;
                remotePlayerScore = m_Match.PlayerAScore;
            }

            lMatchResults.MyScore = localPlayerScore;
            lMatchResults.OpponentScore = remotePlayerScore;
        }

        private void SetCurrentTeamStaminaOnMatchResults(LobbyMatchResults lMatchResults)
        {
            List<FpValue> staminaValues = new List<FpValue>();

            // Collects the stamina of every simulated puck owned by the local side, in the
            // simulation's order; the opponent's pucks are skipped.
            foreach (IPuck puck in m_Match.Simulation.Pucks)
            {
                if (puck.PlayerId == m_Match.LocalPlayer)
                {
                    staminaValues.Add(puck.Stamina);
                }
            }

            lMatchResults.MyCurrentTeamStaminaValues = staminaValues;
        }

        private LobbyPlayer CreateLobbyPlayerFromMatchParticipant(OP_MATCH_DATA_DATA.MatchParticipant lMatchParticipant, TeamData lParticipantTeamData)
        {
            int tierTotal = 0;
            int levelTotal = 0;
            // Tier and level are summed over the participant's pucks and then integer-divided by
            // 5. For example, tiers 3, 3, 4, 4 and 5 sum to 19, and 19 / 5 gives 3 with the
            // remainder dropped.
            foreach (OP_MATCH_DATA_DATA.MatchPuck puck in lMatchParticipant.Pucks)
            {
                tierTotal += puck.Tier;
                levelTotal += puck.Level;
            }

            tierTotal /= 5;
            levelTotal /= 5;

            string displayName = string.Empty;
            // Prefers the profile's ManagerName; with no profile, or an empty name, it falls back
            // to UserName.
            if(lMatchParticipant.PlayerProfile != null && !string.IsNullOrEmpty(lMatchParticipant.PlayerProfile.ManagerName))
            {
                displayName = lMatchParticipant.PlayerProfile.ManagerName;
            }
            else
            {
                displayName = lMatchParticipant.UserName;
            }

            // Team name and badge come from the visualization's team data; everything else comes
            // from the participant record.
            LobbyPlayer player = new LobbyPlayer
            {
                UserId = lMatchParticipant.PlayerId,
                TeamTier = tierTotal,
                TeamLevel = levelTotal,
                ClubId = lMatchParticipant.ClubId,
                KitSelection = lMatchParticipant.KitSelection,
                EventLevel = lMatchParticipant.EventLevel,

                TeamName = lParticipantTeamData.TeamName,
                TeamBadgeName = lParticipantTeamData.TeamBadgeName,
                
                DisplayName = displayName,
                FacebookUrl = lMatchParticipant.FacebookUrl,
                TrophyCount = lMatchParticipant.TrophyCount
            };

            return player;
        }

        private void EndMatch(MatchEndType lEndType)
        {
            // The handlers are detached before m_Match is cleared, so the finished match can no
            // longer call back into this object through them.
            if (m_Match != null)
            {
                m_Match.Ev_OnPlayerDetailsReceived -= Notify_OnPlayerDetailsReceived;
                m_Match.Ev_OnMatchBegin -= Notify_OnMatchBegin;
                m_Match.Ev_OnMatchConfirmedAndLoading -= Notify_OnMatchConfirmedAndLoading;
                m_Match.Ev_OnMatchEnd -= Notify_OnMatchEnd;
                m_Match.Ev_ErrorRestartRequired -= Notify_ErrorRestartRequired;
                m_Match.Ev_ErrorFatal -= Notify_ErrorFatal;
                m_Match.Ev_MatchDeterminismInconsistency -= Notify_MatchDeterminismInconsistency;
                m_Match = null;
            }
            
            // Listeners are told only after m_Match is null. On the result path, MatchResults was
            // filled beforehand and is what remains readable.
            if (Ev_OnMatchEnd != null)
            {
                Ev_OnMatchEnd(lEndType);
            }
        }

        private void StoreMatchResults(OP_GAME_END_CONFIRM_DATA lGameEndConfirmData)
        {
            // Needs the live match for phase, scores, nudges and stamina, so it does nothing once
            // m_Match is cleared. A subclass can supply a derived results type through
            // CreateMatchResults.
            if (m_Match != null)
            {
                m_MatchResults = CreateMatchResults();
                m_MatchResults.GameEndConfirmData = lGameEndConfirmData;
                m_MatchResults.NudgesSent = m_Match.NudgesSent;
                m_MatchResults.NudgesReceived = m_Match.NudgesReceived;

                SetCurrentPhaseOnMatchResults(m_MatchResults);
                SetScoresOnMatchResults(m_MatchResults);
                SetCurrentTeamStaminaOnMatchResults(m_MatchResults);
            }
        }

        public void CancelMatch()
        {
            // The callback only logs errors; nothing here waits for a successful cancel or reacts
            // to one.
            new LogEventRequest_CancelActiveMatch()
                .Set_matchId(MatchId)
                .Send((LogEventResponse lResponse) =>
                {
                    if (lResponse.HasErrors)
                    {
                        UnityEngine.Debug.LogError("[LobbyMatch]::CancelMatch - There was a problem cancelling the match : " + MatchId + ". " + lResponse.Errors.JSON);
                        return;
                    }
                });
        }

        /// <summary>
        /// Subclasses decide how the socket, channel id, match and opponent player are built for
        /// their game mode.
        /// </summary>
        protected abstract Match CreateMatch(MatchSocket lMatchSocket, ISimulation lSimulation, IMatchInput lInput, BriviRix.Visual.IVisualization lVisualization, Func<Match, Player> lGetPlayerLocal, Func<Match, Player> lGetPlayerRemote, PositionStatCollection lPositionStats);
        protected abstract void CreateMatchSocketAndChannelId(CreateMatchParameters lCreateMatchParams, out MatchSocket lMatchSocket, out string lChannelId);
        protected abstract Player CreateOpponentPlayer(Match lMatch);
        protected virtual void PreCreateMatch(CreateMatchParameters lCreateMatchParams) { }

        protected virtual void PostCreateMatch(Match lMatch) { }

        protected virtual void OnUpdate(Lobby lLobby, float lElapsedTime) { }

        protected virtual LobbyMatchResults CreateMatchResults()
        {
            return new LobbyMatchResults();
        }
        
        protected virtual Player CreateLocalPlayer(Match lMatch)
        {
            //Override in subclasses to specify type of local player
            return new Player_Local(lMatch);
        }

        protected virtual void OnPostCreateOpponentLobbyPlayer(LobbyPlayer lOpponentLobbyPlayer) { }
        protected virtual void OnPostCreateLocalLobbyPlayer(LobbyPlayer lLocalLobbyPlayer) { }

        protected void Notify_OnPlayerDetailsReceived(OP_MATCH_DATA_DATA.MatchParticipant lPlayerA, OP_MATCH_DATA_DATA.MatchParticipant lPlayerB)
        {
            // All of this work, including the visualization update, happens only when
            // Ev_OnPlayerDetailsReceived has a listener.
            if (Ev_OnPlayerDetailsReceived != null)
            {
                OP_MATCH_DATA_DATA.MatchParticipant localMatchParticipant = lPlayerA;
                OP_MATCH_DATA_DATA.MatchParticipant remoteMatchParticipant = lPlayerB;

                TeamData localTeamData = m_Visualisation.TeamDataA;
                TeamData remoteTeamData = m_Visualisation.TeamDataB;

                // The match reports participants and team data by side A and B. When the local
                // player is not A, both pairs are swapped so the first LobbyPlayer is always the
                // local one.
                if (m_Match.LocalPlayer != Match.PlayerID.A)
                {
                    localMatchParticipant = lPlayerB;
                    remoteMatchParticipant = lPlayerA;

                    localTeamData = m_Visualisation.TeamDataB;
                    remoteTeamData = m_Visualisation.TeamDataA;
                }

                LobbyPlayer localPlayer = CreateLobbyPlayerFromMatchParticipant(localMatchParticipant, localTeamData);
                // Each hook runs right after its player is built and before the visualization and
                // listeners receive it, so subclasses can adjust the player first.
                OnPostCreateLocalLobbyPlayer(localPlayer);

                LobbyPlayer remotePlayer = CreateLobbyPlayerFromMatchParticipant(remoteMatchParticipant, remoteTeamData);
                OnPostCreateOpponentLobbyPlayer(remotePlayer);

                m_Visualisation.PlayerDetailsReceived(localPlayer, remotePlayer);

                Ev_OnPlayerDetailsReceived(localPlayer, remotePlayer);
            }
        }

        protected virtual void Notify_OnMatchBegin()
        {
            // NB: The match begins without an input
            // The match pushes a 'connect input to lobby' command into the queue
            // This transfers the input into the 'puck' objects which are then ready for the first phase
            m_CommandQueue.Enqueue(new ConnectInputToVisualisationCommand(m_InputController, m_Visualisation, m_Match.LocalPlayer == Match.PlayerID.A, m_Match.LocalPlayer == Match.PlayerID.B));

            if (Ev_OnMatchBegin != null)
            {
                Ev_OnMatchBegin();
            }
        }

        protected virtual void Notify_OnMatchConfirmedAndLoading()
        {
            if (Ev_OnMatchConfirmedAndLoading != null)
            {
                Ev_OnMatchConfirmedAndLoading();
            }
        }

        protected virtual void Notify_OnMatchEnd(OP_GAME_END_CONFIRM_DATA lGameEndConfirmData)
        {
            // Results must be stored before EndMatch, because EndMatch clears m_Match and
            // StoreMatchResults would then have nothing to read.
            StoreMatchResults(lGameEndConfirmData);
            EndMatch(MatchEndType.Result);
        }

        private void Notify_ErrorRestartRequired(bool lForceReload)
        {
            // Only the result path stores results; on this path and the fatal one, MatchResults
            // keeps whatever it held before.
            if(lForceReload)
            {
                EndMatch(MatchEndType.FullReload);
            }
            else
            {
                EndMatch(MatchEndType.Restart);
            }
        }

        private void Notify_ErrorFatal()
        {
            EndMatch(MatchEndType.FatalError);
        }

        private void Notify_MatchDeterminismInconsistency()
        {
            // Only records a metric; the match keeps running and no end event is raised.
            FenmevoMetrics.Instance.LogMatchDeterminismInconsistency();
        }

        protected virtual void Notify_TauntReceived(int lTauntType, int lTauntIndex)
        {
            if (Ev_OnTauntReceived != null)
            {
                Ev_OnTauntReceived(lTauntType, lTauntIndex);
            }
        }

        public void OnSuspend(bool lFullSuspend)
        {
            // The suspend flags and the suspend duration are not passed on; the match only gets
            // plain suspend and resume calls.
            if (m_Match != null)
            {
                m_Match.AppSuspend();
            }
        }

        public void OnResume(bool lFullSuspend, float lDurationOfSuspend, bool lWillTriggerRestart)
        {
            if (m_Match != null)
            {
                m_Match.AppResume();
            }
        }

        /// <summary>
        /// Empty base type for the object Create hands to PreCreateMatch and
        /// CreateMatchSocketAndChannelId; derived types carry the data for a given mode.
        /// </summary>
        public abstract class CreateMatchParameters
        {
            protected CreateMatchParameters()
            {
            }
        }

        /// <summary>
        /// Carries the match data, match id and bot settings for a match against a simulated bot.
        /// </summary>
        public class StandardBotMatchCreateParameters : CreateMatchParameters
        {
            public StandardBotMatchCreateParameters()
            {
            }

            public OP_MATCH_DATA_DATA BotMatchData { get; set; }
            public string MatchId { get; set; }
            public Player_SimulatedBot.Settings BotSettings { get; set; }
        }

        /// <summary>
        /// Gives the drag input controller the local side's visual pucks once they exist; Cancel
        /// does nothing.
        /// </summary>
        public sealed class ConnectInputToVisualisationCommand : ICommand
        {
            private DragInputController m_Input;
            private Visualization_Unity m_Visualization;
            private bool m_TeamA;
            private bool m_TeamB;

            public ConnectInputToVisualisationCommand(DragInputController lInput, Visualization_Unity lVisualisation, bool teamA, bool teamB)
            {
                this.m_Input = lInput;
                this.m_Visualization = lVisualisation;
                this.m_TeamA = teamA;
                this.m_TeamB = teamB;
            }

            public void Cancel()
            {
            }

            /// <summary>
            /// Returns false and leaves the input untouched while a requested side has no visual
            /// pucks yet, or when neither side is requested; it returns true only after assigning
            /// the pucks. For example, teamA true with zero TeamAPucks returns false even if TeamB
            /// has pucks.
            /// </summary>
            public bool Execute()
            {
                List<Puck> localPucks = new List<Puck>();

                if (m_TeamA)
                {
                    if (m_Visualization.TeamAPucks.Count == 0)
                    {
                        return false;
                    }
                    else
                    {
                        localPucks.AddRange(m_Visualization.TeamAPucks);
                    }
                }

                if (m_TeamB)
                {
                    if (m_Visualization.TeamBPucks.Count == 0)
                    {
                        return false;
                    }
                    else
                    {
                        localPucks.AddRange(m_Visualization.TeamBPucks);
                    }
                }

                if (localPucks.Count == 0)
                {
                    return false;
                }

                m_Input.Pucks = localPucks;

                return true;
            }
        }
    }
}
