/*
 * Contracts between the match simulation and its Unity presentation: serialized collision speed
 * thresholds, puck interfaces for input, processing and callback registration, and IVisualization,
 * which receives the match flow as Event_ calls. Many Event_ methods hand the implementer Action
 * callbacks for stages named covered, complete or skip, and none of them return a value.
 */
using System;
using System.Collections.Generic;
using BriviRix.FixedMath;
using UnityEngine;

namespace BriviRix.Visual
{
    /// <summary>
    /// Serializable so Unity stores the three thresholds. They are plain floats, and nothing
    /// enforces any ordering between low, medium and high.
    /// </summary>
    [Serializable]
    public struct CollisionThresholdData
    {
        [SerializeField]
        [Tooltip("Speed threshold for low collision between 2 pucks (in m/s)")]
        public float LowCollisionSpeedThreshold;

        [SerializeField]
        [Tooltip("Speed threshold for medium collision between 2 pucks (in m/s)")]
        public float MediumCollisionSpeedThreshold;

        [SerializeField]
        [Tooltip("Speed threshold for high collision between 2 pucks (in m/s)")]
        public float HighCollisionSpeedThreshold;
    }

    public interface IPuckNudgeProcessable
    {
        /// <summary>
        /// Both nudge methods take a fixed-point direction, unlike the shot interface below.
        /// </summary>
        void InputNudge(FpVector2 lDirection);
        void ProcessNudge(FpVector2 lDirection);
    }

    public interface IPuckShotProcessable
    {
        /// <summary>
        /// InputShot takes a Unity Vector3 and an optional pulsing flag that defaults to false,
        /// while ProcessShot takes a fixed-point FpVector2.
        /// </summary>
        void InputShot(Vector3 lForce, bool lIsPulsing = false);
        void ProcessShot(FpVector2 lForce);
    }

    public interface IPuckSimulationRegistrable
    {
        /// <summary>
        /// Register and UnRegister take the same simulation and puck, so each registration has a
        /// matching call that undoes it.
        /// </summary>
        void RegisterISimulationCallbacks(ISimulation lSimulation, IPuck lSimulatedPuck);
        void UnRegisterISimulationCallbacks(ISimulation lSimulation, IPuck lSimulatedPuck);
    }

    public interface IPuckVisualizationRegistrable
    {
        /// <summary>
        /// Uses the same register and unregister pairing, but is bound to the concrete
        /// Visualization_Unity rather than an interface.
        /// </summary>
        void RegisterVisualisationCallbacks(Visualization_Unity lVisualisation);
        void UnRegisterVisualisationCallbacks(Visualization_Unity lVisualisation);
    }

    public interface IVisualization : IVisualizationSimulation
    {
        /// <summary>
        /// The team rosters expose the Puck type, not IPuck.
        /// </summary>
        ICollection<Puck> TeamAPucks { get; }
        ICollection<Puck> TeamBPucks { get; }

        /// <summary>
        /// Load finishes through lOnComplete rather than a return value, and Unload is its
        /// counterpart.
        /// </summary>
        void Load(ISimulation lSimulation, Match lMatch, MatchSocket lMatchSocket, Team lTeamA, Team lTeamB, int[] lTeamAPlayerIds, int[] lTeamBPlayerIds, string lTeamAKit, string lTeamBKit, int lTeamAEventLevel, int lTeamBEventLevel, Action lOnComplete);
        void Unload();
        void Event_AttachCallbacks(ISimulation lSimulation);
        void Event_DetachCallbacks(ISimulation lSimulation);
        /// <summary>
        /// lSkipCallback is optional and defaults to null, so implementers may receive no skip
        /// callback.
        /// </summary>
        void Event_BeginMactchIntro(Action lCovered, Action lComplete, Action lSkipCallback = null);
        void Event_IntroTimeout();
        void Event_SkipActiveIntro();
        void Event_SkipIntroEntirely();
        void Event_ReadyForKickoff();
        void Event_TurnStart();
        void Event_ShotConfirm();
        void Event_SetActivePuck(int lPuckID);
        void Event_BeginMatchEnd(Action lCallback);
        void Event_GoalScored(Match.PlayerID lPlayer, int lPLayerAScore, int lPLayerBScore);
        void Event_PlayersCelebrate(Match.PlayerID lScoringPlayer);
        void Event_RefreshHUD(Match lMatch);
        void Event_InputNudge(Player.Nudge lNudge, bool lReleased);
        void Event_InputShot(Player.Shot lShotPreviewData, bool lPreview);
        /// <summary>
        /// lSuppressTimers defaults to false here and in Event_EndReadInput.
        /// </summary>
        void Event_BeginReadInput(Match.PlayerID lLocalPlayer, Match.PlayerID lActivePlayer, bool lSuppressTimers = false);
        void Event_LatencyMask(Player.Shot lTakenShot);
        void Event_LockInNudges(ShotData lShotData, NudgeData[] lNudgeData, Action lCallback);
        void Event_EndReadInput(bool lSuppressTimers = false);
        void Event_BeginAnimTurn(ShotData lShotData, NudgeData[] lNudgeData);
        void Event_UpdateFTUXScored(int lPLayerAScore, int lPLayerBScore);
        void Event_ClearInput();
        void Event_HideShotIndicators();
        void Event_DisplayWaitingForOpponent(bool lShow);
        void Event_DisplayMissingNudgeWarning(int[] lMissingNudges);
        void Event_UpdateTimers(float lTimeRemaining, float lTimeFull);
        void Event_OnSimulationEnd();
        void Event_ReplayCelebrationStart(Action lOnCovered, Action lOnComplete, Action lSkipReplay);
        void Event_ReplayCelebrationEnd(Action lOnCovered, Action lOnComplete);
        void Event_ReplayTransition(Action lOnCovered, Action lOnComplete);
        void Event_ReplayGoal(bool lActive);
        void Event_StartReplay(Action lSkipReplay);
        void Event_ReplayEnd(Action OnCovered, Action OnComplete);
        void Event_OpponentSkip();
        void Event_BeginTutorialIntro(Action lCallback);
        void Event_DisplayTutorialMessage(bool lShow, FtuxController.FtuxStage lFtuxStage, IPuck lPuck, Action lOnCover = null);
        void Event_BeginResync();
        void Event_EndResync();
        void Event_BeginRejoin();
        void Event_UpdateRejoinTimer(float lCurrentResyncDuration);
        void Event_EndRejoin();
    }

    /// <summary>
    /// The preview hooks take lists of points in Unity Vector3 space, one list for the ball and one
    /// for each puck id.
    /// </summary>
    public interface IVisualizationSimulation
    {
        void Event_InputBallSimulatePreview(List<Vector3> lBallPoints);
        void Event_InputPuckSimulatePreview(int lPuckID, List<Vector3> lPpucksPoints);
        void Event_StopPreviewSimulationInput();
    }
}
