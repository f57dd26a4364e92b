/*
 * Contracts for the match model: a fixed-point ball and pucks, a cloneable simulation, and the
 * delegates its collision and pass events use. The simulation is loaded with a random seed, two
 * formations, a ball start position, both puck sets and position stats. It is then driven through
 * ApplyShot, ApplyNudge, turn begin and end calls, and Step. Its state can be captured and
 * restored either as named snapshots or as snapshot objects.
 */
using System;
using System.Collections.Generic;
using BriviRix.FixedMath;
using UnityEngine;

namespace BriviRix
{
    /// <summary>
    /// Collision delegates carry the contact point and a velocity as fixed-point vectors; the puck
    /// delegates also carry the ids of the pucks involved.
    /// </summary>
    public delegate void BallHitBoundsDelegate(FpVector2 lContactPoint, FpVector2 lVelocity);
    public delegate void PuckHitBallDelegate(int lPuckId, FpVector2 lContactPoint, FpVector2 lVelocity);
    public delegate void PuckHitBoundsDelegate(int lPuckId, FpVector2 lContactPoint, FpVector2 lVelocity);
    public delegate void PuckHitPuckDelegate(int lPuckAId, int lPuckBId, FpVector2 lContactPoint, FpVector2 lVelocity);
    public delegate void PuckPassDelegate(int lPuckPassFromId, int lPuckPassToId);

    /// <summary>
    /// The common read-only pose shared by the ball and pucks, held entirely in fixed-point values.
    /// </summary>
    public interface IMatchElement
    {
        FpVector2 Position { get; }
        FpValue Rotation { get; }
        FpVector2 Velocity { get; }
    }

    public interface IBall : IMatchElement
    {
        FpValue Radius { get; }

        event Action Ev_OnHitPuck;
        event Action Ev_OnHitBounds;
        event Action Ev_OnTriggerGoal;
        event Action Ev_OnPass;
        event Action Ev_OnIntercept;
    }

    public interface IPuck : IMatchElement
    {
        int PuckId { get; }
        Match.PlayerID PlayerId { get; }
        FpValue Radius { get; }
        bool Ducking { get; }
        CardStats CardStats { get; }
        PuckStats PuckStats { get; }
        FpValue Stamina { get; }
        bool IsPremium { get; }
        FpValue NormalizedStamina { get; }
        int CardTier { get; }
        int CardLevel { get; }

        event Action Ev_OnPass;
        event Action Ev_OnIntercept;
        event Action<FpValue> Ev_OnTackled;
        event Action<bool> Ev_OnInOwnGoalArea;
    }

    public interface IBotSimulation
    {
        FpValue DistanceToGoalLine(Match.PlayerID lPlayerId, FpVector2 lPoint);
        bool IsPuckBehindBall(IPuck lPuck);
        IPuck PuckNearestBall(Match.PlayerID lPlayerId);
    }

    public interface IMatchInput
    {
        bool IsAtMaxForce { get; }
        FpVector2 Force { get; }
        float ForcePercentage { get; }
        bool Released { get; }
        int SelectedPuckId { get; }

        void Clear();
        void Update(float deltaTime);
    }

    public interface ISimulation : ICloneable
    {
        void Load(int lRandomSeed, Formation lFormationA, Formation lFormationB, FpVector2 lBallStartPosition, IEnumerable<OP_MATCH_DATA_DATA.MatchPuck> lPucksA, IEnumerable<OP_MATCH_DATA_DATA.MatchPuck> lPucksB, PositionStatCollection lPositionStats);
        /// <summary>
        /// Clone is redeclared with new so callers get an ISimulation back, while ICloneable.Clone
        /// still returns object.
        /// </summary>
        new ISimulation Clone();
        FpValue Step(FpValue lElapsedTime);

        SimulationState SimulationState { get; }
        IBall Ball { get; }
        ICollection<IPuck> Pucks { get; }
        IPuck GetPuck(int lPuckId);
        /// <summary>
        /// The formations, the ball start position and AdditionalTurnCounter are settable, unlike
        /// the rest of the simulation state exposed here.
        /// </summary>
        int AdditionalTurnCounter { get; set; }
        Formation TeamAFormation { get; set; }
        Formation TeamBFormation { get; set; }
        FpVector2 BallStartPosition { get; set; }

        void BeginSimulationTurn();
        void EndSimulationTurn();
        /// <summary>
        /// Named snapshots pair CaptureSnapshot with RestoreFromSnapshot. CreateSnapshotObject and
        /// RestoreFromSnapshotObject work on an unnamed object instead, and both restore methods
        /// return a bool.
        /// </summary>
        void CaptureSnapshot(string lName);
        bool RestoreFromSnapshot(string lName);
        bool RestoreFromSnapshotObject(object lSnapshot);
        void ClearSnapshots();
        object CreateSnapshotObject();
        void ApplyShot(ShotData lShotData);
        void ApplyNudge(NudgeData[] lNudgeData);
        void ResetFormations();

        event Action<FpValue, Match.PlayerID> Ev_GoalScored;
        event Action<FpValue> Ev_SimulationOver;
        event PuckHitBallDelegate Ev_PuckHitBall;
        event PuckHitPuckDelegate Ev_PuckHitPuck;
        event PuckHitBoundsDelegate Ev_PuckHitBounds;
        event BallHitBoundsDelegate Ev_BallHitBounds;
        event PuckPassDelegate Ev_PuckPass;

        int GetPhysHash();
        void DebugDraw();
    }

    /// <summary>
    /// List is a reference type, so copies of this struct share one points list; element is
    /// likewise a shared reference.
    /// </summary>
    public struct ShotPreviewPoints
    {
        public List<Vector3> points;
        public IMatchElement element;
    }

    /// <summary>
    /// Resting is zero, so default(SimulationState) is Resting.
    /// </summary>
    public enum SimulationState
    {
        Resting     = 0,
        Simulating  = 1,
        Recovering  = 2
    }

    /// <summary>
    /// Values start at 1, so default(eShotMode) is 0 and matches neither Attack nor Defend.
    /// </summary>
    public enum eShotMode
    {
        Attack  = 1,
        Defend  = 2
    }
}
