/*
 * Runs a fixed-point physics match between two teams of pucks and a ball, turning physics contacts
 * and trigger events into game events. Load builds the world and the wrappers that read through
 * it. BeginSimulationTurn arms a turn, ApplyShot and ApplyNudge push pucks, and Step advances
 * whole ticks, simulating and then optionally moving ducking pucks to recovery seats until the
 * state is Resting. All wrappers, stepping and drawing go through GetWorld, which prefers a world
 * rebuilt from a restored snapshot over the base world. A small state machine on ball contacts
 * detects a kick and then a pass or interception, and bot helpers answer geometric questions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriviRix.FixedMath;
using BriviRix.Physics2D;
using BriviRix.Physics2D.GameLogic;
using UnityEngine;

namespace BriviRix
{
    ///
    /// Contains the details of the match simulation, specifically the respective physical properties of all
    /// footballers and the ball.
    ///
    public partial class Simulation : ISimulation, IBotSimulation, ICloneable
    {
        /// <summary>
        /// Limit on extra turns from passes; PassInterceptionCheck stops counting passes once
        /// AdditionalTurnCounter reaches it.
        /// </summary>
        public static readonly int MATCH_MAX_CHAINED_TURNS = 2;

        /// <summary>
        /// Fixed physics tick of 1/120 second; Step consumes elapsed time only in whole ticks of
        /// the manager's TimeStep.
        /// </summary>
        private readonly FpValue PHYSICS_TIMESTEP = FpValue.one / 120;
        /// <summary>
        /// A turn cannot end before three seconds of simulated time, even if every body has already
        /// stopped.
        /// </summary>
        private readonly FpValue MINIMUM_SIMULATION_DURATION = FpValue.three;
        /// <summary>
        /// Duration of the slide onto a recovery seat. With 1/120 ticks each seat advances by
        /// (1/120)/0.4 = 1/48 per tick, so a recovery lasts about 48 ticks.
        /// </summary>
        private readonly FpValue RECOVERY_TIME = new FpValue("0.4");

        private Func<PhysicsBody, PhysicsBody, bool> m_BroadphaseFilter;
        private SimulationBall m_Ball;
        private SimulationPuck[] m_PucksA;
        private SimulationPuck[] m_PucksB;
        /// <summary>
        /// Team A's pucks followed by team B's. Ids are assigned in the same order, so a puck's
        /// index here equals its PuckId, which ApplyNudge relies on.
        /// </summary>
        private SimulationPuck[] m_Pucks;
        /// <summary>
        /// Named snapshots for CaptureSnapshot and RestoreFromSnapshot; capturing again under the
        /// same name replaces the earlier one.
        /// </summary>
        private Dictionary<string, Snapshot> m_Snapshots = new Dictionary<string, Snapshot>();
        private World m_World;
        /// <summary>
        /// World rebuilt from a restored snapshot. While it is set, GetWorld returns it and every
        /// wrapper reads through it, while m_World stays unchanged; ClearSnapshots sets it back to
        /// null.
        /// </summary>
        private World m_WorldOverride;
        /// <summary>
        /// One seat per recovery circle in the physics data; a seat holds at most one puck at a
        /// time.
        /// </summary>
        private PuckRecovery[] m_RecoveryPositions;
        private DebugDrawer m_DebugDrawer;

        private Formation m_FormationA;
        private Formation m_FormationB;
        private FpVector2 m_BallStartPosition;

        public Formation TeamAFormation { get => m_FormationA; set => m_FormationA = value; }
        public Formation TeamBFormation { get => m_FormationB; set => m_FormationB = value; }
        public FpVector2 BallStartPosition { get => m_BallStartPosition; set => m_BallStartPosition = value; }

        private FpValue m_SimulationTime;
        /// <summary>
        /// Restarted at turn start and reduced by one TimeStep per simulating tick.
        /// </summary>
        private FpValue m_MinimumSimulationDuration;

        private PhysicsData m_PhysicsData;

        /// <summary>
        /// Current stage of the ball-contact sequence for this turn; null means no further pass or
        /// interception is detected until the next reset.
        /// </summary>
        IBallCollisionCheck m_BallCollisionCheck;

        public Simulation(PhysicsData lPhysicsData, DebugDrawer lDebugDrawer)
        {
            m_BroadphaseFilter = PhysicsCollisionUtils.UnityPhysicsLayersFilter();

            m_PhysicsData = lPhysicsData;

            SimulationState = SimulationState.Resting;

            m_DebugDrawer = lDebugDrawer;
        }

        /// <summary>
        /// Copy constructor used by Clone. Settings, formations and counters are copied, wrappers
        /// and seats are cloned and rebound to this instance, and a new world is built from a
        /// snapshot of the source, so the two simulations share no physics bodies. Named snapshots
        /// are not copied, and the copy has no override world.
        /// </summary>
        private Simulation(Simulation lOriginal)
        {
            m_BroadphaseFilter = lOriginal.m_BroadphaseFilter;
            m_DebugDrawer = lOriginal.m_DebugDrawer;

            SimulationState = lOriginal.SimulationState;
            m_PhysicsData = lOriginal.m_PhysicsData;
            m_SimulationTime = lOriginal.m_SimulationTime;
            m_MinimumSimulationDuration = lOriginal.m_MinimumSimulationDuration;

            m_FormationA = lOriginal.m_FormationA;
            m_FormationB = lOriginal.m_FormationB;
            m_BallStartPosition = lOriginal.m_BallStartPosition;

            m_Ball = lOriginal.m_Ball.CloneToSimulation(this);
            m_PucksA = lOriginal.m_PucksA.Select(p => p.CloneToSimulation(this)).ToArray();
            m_PucksB = lOriginal.m_PucksB.Select(p => p.CloneToSimulation(this)).ToArray();
            // Union keeps first-seen order, so the combined array is A then B, matching the id
            // order set in Load.
            m_Pucks = m_PucksA.Union(m_PucksB).ToArray();

            AdditionalTurnCounter = lOriginal.AdditionalTurnCounter;

            m_RecoveryPositions = lOriginal.m_RecoveryPositions.Select(rp => rp.Clone()).ToArray();

            // The snapshot records the source's m_World, so the copy starts from the source's base
            // world.
            m_World = CreateWorldFromSnapshot(lOriginal.CreateSnapshot());
        }

        object ICloneable.Clone() => Clone();

        public ISimulation Clone() => new Simulation(this);

        /// <summary>
        /// Builds the world for a match. CreateWorld adds the pitch geometry and the ball, then one
        /// physics puck is created per match puck, team A first and then team B. The wrappers get
        /// ids equal to each puck's physics array index, so GetPuckById and m_Pucks stay aligned.
        /// Recovery seats are rebuilt from the physics data; the named snapshots and any override
        /// world are left as they were.
        /// </summary>
        public void Load(int lRandomSeed, Formation lFormationA, Formation lFormationB, FpVector2 lBallStartPosition, IEnumerable<OP_MATCH_DATA_DATA.MatchPuck> lPucksA, IEnumerable<OP_MATCH_DATA_DATA.MatchPuck> lPucksB, PositionStatCollection lPositionStats)
        {
            SimulationState = SimulationState.Resting;

            m_FormationA = lFormationA;
            m_FormationB = lFormationB;
            m_BallStartPosition = lBallStartPosition;

            m_World = CreateWorld();
            m_Ball = new SimulationBall(this);

            var physicsManager = m_World.PhysicsManager;
            int puckLayer = (int)PhysicsLayer.PUCK;

            Func<FpValue, FootballerStats, PhysicsPuck> createPuck = (lStamina, lFootballerStats) =>
            {
                var puck = new PhysicsPuck(lStamina, lFootballerStats)
                {
                    DebugName = "puck",
                    Layer = puckLayer,

                    Mass = new FpValue(80),
                    PhysicsMaterial = m_PhysicsData.PuckMaterial.ToSharedLibrary(),

                    Position = FpVector2.zero,
                };

                puck.RegisterPhysicsBody(physicsManager);

                return puck;
            };

            var physicsPucks = new List<PhysicsPuck>(10);

            foreach (var matchPuck in lPucksA)
            {
                // Stats come from indexing the position collection by the puck's position, then
                // its tier, then its level.
                PositionStats positionStats = lPositionStats[matchPuck.Position];
                FootballerStats footballerStats = positionStats[matchPuck.Tier][matchPuck.Level];
                physicsPucks.Add(createPuck(matchPuck.Stamina, footballerStats));
            }

            foreach (var matchPuck in lPucksB)
            {
                PositionStats positionStats = lPositionStats[matchPuck.Position];
                FootballerStats footballerStats = positionStats[matchPuck.Tier][matchPuck.Level];
                physicsPucks.Add(createPuck(matchPuck.Stamina, footballerStats));
            }

            // CreateWorld leaves Pucks null, so this must be filled before any wrapper reads
            // Physics.
            m_World.Pucks = physicsPucks.ToArray();

            int puckACount = lPucksA.Count();

            // Team B ids start at team A's count. With five pucks per team, A gets ids 0 to 4 and
            // B gets 5 to 9, matching their slots in the physics array.
            m_PucksA = lPucksA.Select((p, i) => new SimulationPuck(Match.PlayerID.A, i, this, p.Tier, p.Level, p.IsPremium)).ToArray();
            m_PucksB = lPucksB.Select((p, i) => new SimulationPuck(Match.PlayerID.B, i + puckACount, this, p.Tier, p.Level, p.IsPremium)).ToArray();
            m_Pucks = m_PucksA.Union(m_PucksB).ToArray();

            m_RecoveryPositions = m_PhysicsData.RecoveryPositions.Select(rp => new PuckRecovery(rp)).ToArray();
        }

#region Events and Event Handling

        public event Action<FpValue, Match.PlayerID> Ev_GoalScored;
        public event Action<FpValue> Ev_SimulationOver;

        public event PuckHitBallDelegate Ev_PuckHitBall;
        public event PuckHitPuckDelegate Ev_PuckHitPuck;
        public event PuckHitBoundsDelegate Ev_PuckHitBounds;
        public event BallHitBoundsDelegate Ev_BallHitBounds;
        public event PuckPassDelegate Ev_PuckPass;

        /// <summary>
        /// Counts the extra turns awarded due to rules such as nice passes
        /// </summary>
        public int AdditionalTurnCounter { get; set; }

        /// <summary>
        /// Notifies the ball wrapper first, then reports the contact point and the puck's velocity
        /// relative to the ball.
        /// </summary>
        private void OnPuckHitBall(PhysicsPuck lPuck, PhysicsFootball lBall, Intersection lIntersection)
        {
            m_Ball.HitPuck();

            if (Ev_PuckHitBall != null)
            {
                var puck = GetPuckFromPhysics(lPuck);
                Ev_PuckHitBall(
                    puck.PuckId,
                    lIntersection.Point,
                    lPuck.Velocity - lBall.Velocity
                );
            }
        }

        /// <summary>
        /// The tackle test runs before the event, so stamina and the tackled flag are already
        /// updated when listeners see the collision.
        /// </summary>
        private void OnPuckHitPuck(PhysicsPuck lPuckA, PhysicsPuck lPuckB, Intersection lIntersection)
        {
            TestTackle(lPuckA, lPuckB);

            if (Ev_PuckHitPuck != null)
            {
                var puckA = GetPuckFromPhysics(lPuckA);
                var puckB = GetPuckFromPhysics(lPuckB);
                Ev_PuckHitPuck(
                    puckA.PuckId,
                    puckB.PuckId,
                    lIntersection.Point,
                    lPuckA.Velocity - lPuckB.Velocity
                );
            }
        }

        /// <summary>
        /// Decides which of two touching pucks was tackled: the one that was slower before the
        /// contact. Example: A had (3, 0) and B (0, 0). The relative speed 3 passes the 0.05
        /// threshold, and A's squared speed 9 exceeds B's 0, so B loses one stamina unless premium,
        /// is flagged and raises its tackle event. With equal speeds neither puck is tackled.
        /// </summary>
        private void TestTackle(PhysicsPuck lPuckA, PhysicsPuck lPuckB)
        {
            // Compares PrevVelocity, not the current Velocity that the event handlers report.
            FpVector2 relativeVelocity = lPuckA.PrevVelocity - lPuckB.PrevVelocity;
            FpValue relativeSpeed = relativeVelocity.magnitude;

            // Contacts below 0.05 relative speed, such as pucks nudging each other slowly, never
            // count as tackles.
            if (relativeSpeed < new FpValue("0.05"))
            {
                return;
            }

            FpValue speedSquaredA = lPuckA.PrevVelocity.sqrMagnitude;
            FpValue speedSquaredB = lPuckB.PrevVelocity.sqrMagnitude;

            if (speedSquaredA > speedSquaredB)
            {
                // A is faster, Check if already called tackled
                if (lPuckB.Tackled)
                {
                    // Once a puck is flagged, later contacts in which it is the slower one return
                    // here without costing more stamina.
                    return;
                }

                var puckB = GetPuckFromPhysics(lPuckB);
                if (!puckB.IsPremium) {
                    lPuckB.Stamina -= FpValue.one;
                }

                lPuckB.Tackled = true;
                puckB.TriggerTackle(relativeSpeed);
            }
            else if (speedSquaredB > speedSquaredA )
            {
                // B is faster, Check if already called tackled
                if (lPuckA.Tackled)
                {
                    return;
                }

                var puckA = GetPuckFromPhysics(lPuckA);
                if (!puckA.IsPremium) {
                    lPuckA.Stamina -= FpValue.one;
                }

                lPuckA.Tackled = true;
                puckA.TriggerTackle(relativeSpeed);
            }
        }

        /// <summary>
        /// Reports the wall contact point and the puck's own velocity, not a relative one.
        /// </summary>
        private void OnPuckHitBounds(PhysicsPuck lPuck, Intersection lIntersection)
        {
            if (Ev_PuckHitBounds != null)
            {
                var puck = GetPuckFromPhysics(lPuck);
                Ev_PuckHitBounds(
                    puck.PuckId,
                    lIntersection.Point,
                    lPuck.Velocity
                );
            }
        }

        /// <summary>
        /// The ball wrapper is notified before the event with the contact point and the ball's
        /// velocity.
        /// </summary>
        private void OnBallHitBounds(PhysicsFootball lBall, Intersection lIntersection)
        {
            m_Ball.HitBounds();

            if (Ev_BallHitBounds != null)
            {
                Ev_BallHitBounds(
                    lIntersection.Point,
                    lBall.Velocity
                );
            }
        }

        /// <summary>
        /// Nothing in this class clears Slowed except BeginSimulationTurn, so the ball stays slowed
        /// for the rest of the turn after touching a zone.
        /// </summary>
        private void OnBallHitSlowZone(PhysicsFootball lBall, Intersection lIntersection)
        {
            m_Ball.Slowed = true;
        }

        /// <summary>
        /// Maps a physics body back to its wrapper by comparing it with each wrapper's Physics,
        /// which reads from the active world, so bodies of another world do not match. A null body
        /// gives null; a non-null body with no match makes First throw.
        /// </summary>
        private SimulationPuck GetPuckFromPhysics(PhysicsPuck lPuck)
        {
            return lPuck != null ? m_Pucks.First(p => p.Physics == lPuck) : null;
        }

        /// <summary>
        /// Chooses the free seat nearest to the puck where a circle of the puck's radius would not
        /// overlap any other puck or the ball, comparing squared distances throughout. Returns null
        /// when every seat is taken or blocked.
        /// </summary>
        private PuckRecovery GetBestPuckRecoveryPosition(SimulationPuck lPuck)
        {
            FpValue bestDistanceSquared = FpValue.MaxValue;
            PuckRecovery bestRecoveryPosition = null;

            // A function that returns the separation is sufficiently far enough away
            var checkMinimumSeparation = new Func<FpVector2, FpVector2, FpValue, bool>((lPositionA, lPositionB, lMinimumSeparation) =>
            {
                var distanceSquared = (lPositionA - lPositionB).sqrMagnitude;
                // Strictly greater, so bodies exactly at the sum of radii count as too close.
                // Example: radii 0.5 and 0.5 give a minimum of 1; a body 0.8 away gives 0.64,
                // which is not above 1.
                return (distanceSquared > (lMinimumSeparation * lMinimumSeparation));
            });

            foreach (var lPotentialRecoveryPosition in m_RecoveryPositions)
            {
                if (lPotentialRecoveryPosition.HasPuck)
                {
                    continue;
                }

                FpValue distanceSquared = (lPuck.Position - lPotentialRecoveryPosition.m_Position).sqrMagnitude;

                // Only seats no farther than the best so far are tested further; on an exact tie
                // the later seat replaces the earlier one.
                if (distanceSquared > bestDistanceSquared)
                {
                    continue;
                }

                // Check the recovery position against each other puck
                bool tooClose = m_Pucks.Any(
                    lOtherPuck => lOtherPuck != lPuck && !checkMinimumSeparation(lOtherPuck.Position, lPotentialRecoveryPosition.m_Position, lPuck.Radius + lOtherPuck.Radius)
                );

                // Other pucks are measured at their current positions, and the puck itself is
                // skipped; the ball is checked next using the puck and ball radii.
                if (tooClose)
                {
                    continue;
                }

                // Check ball as well
                if (!checkMinimumSeparation(m_Ball.Position, lPotentialRecoveryPosition.m_Position, lPuck.Radius + m_Ball.Radius))
                {
                    continue;
                }

                bestRecoveryPosition = lPotentialRecoveryPosition;
                bestDistanceSquared = distanceSquared;
            }

            return bestRecoveryPosition;
        }

#endregion

#region Step simulation

        /// <summary>
        /// One simulating tick. The turn ends only once the physics reports no movement and the
        /// minimum duration has run out; ducking pucks are then sent to seats and the over event
        /// fires.
        /// </summary>
        private void UpdateSimulation(PhysicsManager lPhysicsManager)
        {
            lPhysicsManager.StepSingle();

            // Counts down even while bodies are moving, so a long turn has used it up long before
            // everything stops.
            m_MinimumSimulationDuration -= lPhysicsManager.TimeStep;

            if (!lPhysicsManager.SimulationStillMoving && m_MinimumSimulationDuration <= FpValue.zero)
            {
                SimulationState = SimulationState.Resting;

                // test ducking puck
                foreach(SimulationPuck lPuck in m_Pucks)
                {
                    // Seats are assigned one puck at a time, and SetPuck marks the seat taken, so
                    // two ducking pucks never get the same seat. A ducking puck with no free,
                    // clear seat stays where it is.
                    if (lPuck.Ducking)
                    {
                        var bestRecoveryPosition = GetBestPuckRecoveryPosition(lPuck);

                        if (bestRecoveryPosition == null)
                        {
                            continue;
                        }

                        bestRecoveryPosition.SetPuck(lPuck);

                        // Any successful assignment switches to Recovering, so the following ticks
                        // run UpdateRecovery instead of stepping physics.
                        SimulationState = SimulationState.Recovering;
                    }
                }

                // Raised even when recovery follows, with the time simulated so far in the current
                // Step call.
                if (Ev_SimulationOver != null)
                {
                    Ev_SimulationOver(m_SimulationTime);
                }
            }
        }

        /// <summary>
        /// Moves assigned pucks onto their seats without stepping physics; once no seat is still
        /// moving, one physics step runs and the state returns to Resting.
        /// </summary>
        private void UpdateRecovery(PhysicsManager lPhysicsManager)
        {
            var recovering = false;

            foreach(var recoveryPosition in m_RecoveryPositions)
            {
                // The non-short-circuit |= makes every seat step each tick, even after an earlier
                // seat has reported true.
                recovering |= recoveryPosition.Step(lPhysicsManager.TimeStep / RECOVERY_TIME);
            }

            if (!recovering)
            {
                lPhysicsManager.StepSingle();
                SimulationState = SimulationState.Resting;
            }
        }

        /// <summary>
        /// Step through the simulation.
        /// </summary>
        /// <param name="lElapsedTime">The (fixed) time since step was last called.</param>
        /// <returns>The amount of time taken to arrive at the final state of the simulation.</returns>
        public FpValue Step(FpValue lElapsedTime)
        {
            var world = GetWorld();
            var physicsManager = world.PhysicsManager;

            // Reset on each call, so the returned time covers only this call; goal and over events
            // raised during it use the same running value.
            m_SimulationTime = FpValue.zero;

            // Leftover time shorter than a tick is dropped, not carried into the next call.
            // Example: 0.02 s with 1/120 ticks runs two ticks (about 0.0167 s) and discards the
            // rest.
            while (lElapsedTime >= physicsManager.TimeStep)
            {
                lElapsedTime -= physicsManager.TimeStep;
                m_SimulationTime += physicsManager.TimeStep;

                // Record velocity
                foreach (SimulationPuck puck in m_Pucks)
                {
                    // Recorded before the state switch, so every tick, including recovery ticks,
                    // starts with freshly recorded velocities.
                    puck.RecordVelocity();
                }

                switch (SimulationState)
                {
                    case SimulationState.Simulating:
                        UpdateSimulation(physicsManager);
                        break;

                    case SimulationState.Recovering:
                        UpdateRecovery(physicsManager);
                        break;

                    default:
                        // Reached when the state is Resting at the start of a tick. That tick was
                        // already added to the time but not simulated, so it is taken off.
                        // Example: if the turn ended on the third tick, the fourth iteration
                        // returns 4/120 - 1/120 = 3/120.
                        return m_SimulationTime - physicsManager.TimeStep;
                }
            }

            return m_SimulationTime;
        }
#endregion

        public SimulationState SimulationState { get; private set; }

        public IBall Ball => m_Ball;

        public ICollection<IPuck> Pucks => m_Pucks;

        public IPuck GetPuck(int lPuckId)
        {
            // Goes through the world's array and back to the wrapper, so an id outside the array
            // throws instead of returning null.
            return GetPuckFromPhysics(GetWorld().GetPuckById(lPuckId));
        }

        /// <summary>
        /// Arms a new turn: the state becomes Simulating, the three-second minimum restarts, all
        /// seats are freed, per-turn ball and puck changes are undone, and a fresh KickCheck is
        /// installed.
        /// </summary>
        public void BeginSimulationTurn()
        {
            SimulationState = SimulationState.Simulating;

            m_MinimumSimulationDuration = MINIMUM_SIMULATION_DURATION;

            foreach (PuckRecovery lRecoveryPosition in m_RecoveryPositions)
            {
                lRecoveryPosition.SetPuck(null);
            }

            m_Ball.BeginSimulationTurn();
            foreach (SimulationPuck puck in m_Pucks)
            {
                puck.BeginSimulationTurn();
            }

            ResetBallCollisionCheck();
        }

        public void EndSimulationTurn()
        {

        }

        /// <summary>
        /// CreateSnapshot records the base world m_World.
        /// </summary>
        public void CaptureSnapshot(string lName)
        {
            m_Snapshots[lName] = CreateSnapshot();
        }

        public bool RestoreFromSnapshot(string lName)
        {
            // False when no snapshot has that name; otherwise the restore result is returned,
            // which is always true.
            return m_Snapshots.TryGetValue(lName, out Snapshot snapshot) && RestoreSnapshot(snapshot);
        }

        /// <summary>
        /// Builds a new world from the snapshot and makes it the override, so repeated restores
        /// each start from the recorded state and m_World is never modified. Seat assignments and
        /// the ball-contact sequence are reset as well.
        /// </summary>
        public bool RestoreSnapshot(Snapshot lSnapshot)
        {
            //this overrides the world
            m_WorldOverride = CreateWorldFromSnapshot(lSnapshot);
            SimulationState = lSnapshot.SimulationState;

            AdditionalTurnCounter = lSnapshot.AdditionalTurnCounter;

            foreach (PuckRecovery lRecoveryPosition in m_RecoveryPositions)
            {
                lRecoveryPosition.SetPuck(null);
            }
            ResetBallCollisionCheck();

            return true;
        }

        public bool RestoreFromSnapshotObject(object lSnapshotObject)
        {
            // Anything that is not a Snapshot, including null, is rejected with false.
            if (!(lSnapshotObject is Snapshot snapshot))
            {
                return false;
            }

            RestoreSnapshot(snapshot);
            return true;
        }

        public void ClearSnapshots()
        {
            m_Snapshots.Clear();
            // Dropping the override makes GetWorld return the base world m_World again.
            m_WorldOverride = null;

            foreach (PuckRecovery lRecoveryPosition in m_RecoveryPositions)
            {
                lRecoveryPosition.SetPuck(null);
            }
            ResetBallCollisionCheck();
        }

        /// <summary>
        /// Builds a physics world holding static pitch bounds, corners, slow zones, each goal's
        /// score, ducking and near-miss triggers, and the ball, and wires collision and trigger
        /// callbacks into this simulation. Pucks are left null for Load or CreateWorldFromSnapshot
        /// to fill. Each call creates a new physics manager and new bodies.
        /// </summary>
        private World CreateWorld()
        {
            Intersection.PreparePool(50);

            var broadPhase = new ImprovedSimpleBroadPhase(m_BroadphaseFilter);

            PhysicsManager physicsManager = new PhysicsManager(PHYSICS_TIMESTEP, broadPhase);

            // These layers are all suitable for use with unity_layers mask when intersecting with Unity collider
            int pitchBoundaryLayer = (int)PhysicsLayer.PITCH_BOUNDARY;
            int ballLayer = (int)PhysicsLayer.BALL;
            int goalsLayer = (int)PhysicsLayer.GOALS;
            int nearMissLayer = (int)PhysicsLayer.NEAR_MISS;

            // Walls are static boxes on the boundary layer; the collision handler recognises walls
            // by that layer, not by body type.
            Action<PhysicsData.Box> addBox = box =>
            {
                PhysicsBox lPitchBoundary = new PhysicsBox
                {
                    DebugName = "wall",

                    IsStatic = true,

                    Layer = pitchBoundaryLayer,
                    PhysicsMaterial = m_PhysicsData.PitchBoundaryMaterial.ToSharedLibrary(),

                    Position = new FpVector2(box.X, box.Y),
                    Size = new FpVector2(box.Width, box.Height),
                };

                lPitchBoundary.RegisterPhysicsBody(physicsManager);
            };

            Action<FpVector2[]> addCorner = vertices =>
            {
                PhysicsPolygon lPitchCorner = new PhysicsPolygon(vertices, false)
                {
                    DebugName = "corner",
                    IsStatic = true,

                    Layer = pitchBoundaryLayer,
                    PhysicsMaterial = m_PhysicsData.PitchBoundaryMaterial.ToSharedLibrary()
                };

                lPitchCorner.RegisterPhysicsBody(physicsManager);
            };

            var createBall = new Func<PhysicsFootball>(() =>
            {
                PhysicsFootball lBall = new PhysicsFootball
                {
                    DebugName = "ball",
                    Layer = ballLayer,

                    Mass = new FpValue(25),
                    PhysicsMaterial = m_PhysicsData.BallMaterial.ToSharedLibrary(),

                    Position = FpVector2.zero,
                    Radius = FpValue.half
                };

                lBall.RegisterPhysicsBody(physicsManager);

                return lBall;
            });

            // Score triggers record the goal's owning team; a goal is credited to the other team.
            Action<PhysicsData.Box, Match.PlayerID> createGoalTrigger = (box, ownerPlayerId) =>
            {
                var goalTrigger = new PhysicsScoreTrigger()
                {
                    DebugName = "score trigger",
                    IsStatic = true,

                    Layer = goalsLayer,

                    Position = new FpVector2(box.X, box.Y),
                    Size = new FpVector2(box.Width, box.Height),

                    IsTrigger = true,

                    OwnerPlayerID = ownerPlayerId
                };

                goalTrigger.RegisterPhysicsBody(physicsManager);
            };

            // Ducking triggers carry no owner, so a puck of either team inside one is marked
            // ducking.
            Action<PhysicsData.Box> createDuckingTrigger = box =>
            {
                var duckingTrigger = new PhysicsDuckingTrigger()
                {
                    DebugName = "ducking trigger",
                    IsStatic = true,

                    Layer = goalsLayer,

                    Position = new FpVector2(box.X, box.Y),
                    Size = new FpVector2(box.Width, box.Height),

                    IsTrigger = true,
                };

                duckingTrigger.RegisterPhysicsBody(physicsManager);
            };

            Action<PhysicsData.Box, Match.PlayerID> createNearMissTrigger = (box, ownerPlayerId) =>
            {
                var nearMissTrigger = new PhysicsNearMissTrigger
                {
                    DebugName = "near miss trigger",
                    IsStatic = true,

                    Layer = nearMissLayer,

                    Position = new FpVector2(box.X, box.Y),
                    Size = new FpVector2(box.Width, box.Height),

                    IsTrigger = true,

                    OwnerPlayerID = ownerPlayerId
                };

                nearMissTrigger.RegisterPhysicsBody(physicsManager);
            };

            // Each goal may list several boxes of each kind; every box becomes its own trigger.
            Action<PhysicsData.Goal, Match.PlayerID> addGoal = (goal, ownerPlayerId) =>
            {
                foreach (var box in goal.ScoreTrigger)
                {
                    createGoalTrigger(box, ownerPlayerId);
                }

                foreach (var box in goal.DuckingTrigger)
                {
                    createDuckingTrigger(box);
                }

                foreach (var box in goal.NearMissTrigger)
                {
                    createNearMissTrigger(box, ownerPlayerId);
                }
            };

            Action<PhysicsData.Box> addSlowZone = box =>
            {
                var slowZone = new PhysicsSlowZone
                {
                    DebugName = "slow zone",
                    IsStatic = true,

                    Layer = goalsLayer,

                    Position = new FpVector2(box.X, box.Y),
                    Size = new FpVector2(box.Width, box.Height),
                };

                slowZone.RegisterPhysicsBody(physicsManager);
            };

            // Maps A to B and every other value to A.
            var getOppositionPlayer = new Func<Match.PlayerID, Match.PlayerID>(playerId => (playerId == Match.PlayerID.A ) ? Match.PlayerID.B : Match.PlayerID.A);

            foreach (PhysicsData.Box box in m_PhysicsData.PitchBounds)
            {
                addBox(box);
            }

            foreach (PhysicsData.Polygon polygon in m_PhysicsData.PitchCorners)
            {
                addCorner(polygon.Vertices.ToArray());
            }

            foreach (PhysicsData.Box box in m_PhysicsData.SlowZones)
            {
                addSlowZone(box);
            }

            addGoal(m_PhysicsData.TeamAGoal, Match.PlayerID.A);
            addGoal(m_PhysicsData.TeamBGoal, Match.PlayerID.B);

            var ball = createBall();

            //register intersections
            physicsManager.Collision += (Intersection lIntersection) =>
            {
                // Every contact first advances the ball-contact sequence, which ignores contacts
                // without the ball, before the pair handlers run, so pass and interception drag
                // changes happen before OnPuckHitBall.
                UpdateBallCollisionCheck(lIntersection.BodyA.body, lIntersection.BodyB.body);

                // Pairs are matched in either body order, and the first matching case wins; pairs
                // matching none, such as a puck with a slow zone, do nothing here.
                if ((lIntersection.BodyA.body is PhysicsPuck) && (lIntersection.BodyB.body is PhysicsFootball))
                {
                    OnPuckHitBall(lIntersection.BodyA.body as PhysicsPuck, lIntersection.BodyB.body as PhysicsFootball, lIntersection);
                }
                else if ((lIntersection.BodyA.body is PhysicsFootball) && (lIntersection.BodyB.body is PhysicsPuck))
                {
                    OnPuckHitBall(lIntersection.BodyB.body as PhysicsPuck, lIntersection.BodyA.body as PhysicsFootball, lIntersection);
                }
                else if ((lIntersection.BodyA.body is PhysicsPuck) && (lIntersection.BodyB.body is PhysicsPuck))
                {
                    OnPuckHitPuck(lIntersection.BodyA.body as PhysicsPuck, lIntersection.BodyB.body as PhysicsPuck, lIntersection);
                }
                else if ((lIntersection.BodyA.body is PhysicsPuck) && lIntersection.BodyB.body.Layer == pitchBoundaryLayer)
                {
                    OnPuckHitBounds(lIntersection.BodyA.body as PhysicsPuck, lIntersection);
                }
                else if ((lIntersection.BodyB.body is PhysicsPuck) && lIntersection.BodyA.body.Layer == pitchBoundaryLayer)
                {
                    OnPuckHitBounds(lIntersection.BodyB.body as PhysicsPuck, lIntersection);
                }
                else if ((lIntersection.BodyA.body is PhysicsFootball) && lIntersection.BodyB.body.Layer == pitchBoundaryLayer)
                {
                    OnBallHitBounds(lIntersection.BodyA.body as PhysicsFootball, lIntersection);
                }
                else if ((lIntersection.BodyB.body is PhysicsFootball) && lIntersection.BodyA.body.Layer == pitchBoundaryLayer)
                {
                    OnBallHitBounds(lIntersection.BodyB.body as PhysicsFootball, lIntersection);
                }
                else if ((lIntersection.BodyA.body is PhysicsFootball) && lIntersection.BodyB.body is PhysicsSlowZone)
                {
                    OnBallHitSlowZone(lIntersection.BodyA.body as PhysicsFootball, lIntersection);
                }
                else if ((lIntersection.BodyB.body is PhysicsFootball) && lIntersection.BodyA.body is PhysicsSlowZone)
                {
                    OnBallHitSlowZone(lIntersection.BodyB.body as PhysicsFootball, lIntersection);
                }
            };

            //register triggers
            physicsManager.TriggerEnter += (PhysicsBody lTrigger, PhysicsBody lOther) =>
            {
                // Entering a ducking area marks the puck; the flag matters only when the turn
                // comes to rest.
                if ((lTrigger is PhysicsDuckingTrigger) && (lOther is PhysicsPuck))
                {
                    var puck = lOther as PhysicsPuck;
                    var simulationPuck = GetPuckFromPhysics(puck);

                    simulationPuck.Ducking = true;
                }
                else if ((lTrigger is PhysicsScoreTrigger) && (lOther is PhysicsFootball))
                {
                    m_Ball.TriggerGoal();

                    var scoreTrigger = lTrigger as PhysicsScoreTrigger;

                    if (Ev_GoalScored != null)
                    {
                        // The goal time is the running time of the current Step call, and the
                        // scorer is the opposite of the trigger's owner.
                        Ev_GoalScored(m_SimulationTime, getOppositionPlayer(scoreTrigger.OwnerPlayerID));
                    }
                }
                else if ((lTrigger is PhysicsNearMissTrigger) && (lOther is PhysicsPuck))
                {
                    var puck = lOther as PhysicsPuck;
                    var simulationPuck = GetPuckFromPhysics(puck);
                    var nearMissTrigger = lTrigger as PhysicsNearMissTrigger;
                    // Only a team's own near-miss area reports goal-area entry for its pucks.
                    if (simulationPuck.PlayerId == nearMissTrigger.OwnerPlayerID)
                    {
                        simulationPuck.TriggerInOwnGoalArea(true);
                    }
                }
            };

            physicsManager.TriggerExit += (PhysicsBody lTrigger, PhysicsBody lOther) =>
            {
                if ((lTrigger is PhysicsDuckingTrigger) && (lOther is PhysicsPuck))
                {
                    var puck = lOther as PhysicsPuck;
                    var simulationPuck = GetPuckFromPhysics(puck);

                    simulationPuck.Ducking = false;
                }
                else if ((lTrigger is PhysicsNearMissTrigger) && (lOther is PhysicsPuck))
                {
                    var puck = lOther as PhysicsPuck;
                    var simulationPuck = GetPuckFromPhysics(puck);
                    var nearMissTrigger = lTrigger as PhysicsNearMissTrigger;
                    if (simulationPuck.PlayerId == nearMissTrigger.OwnerPlayerID)
                    {
                        simulationPuck.TriggerInOwnGoalArea(false);
                    }
                }
            };

            World newWorld = new World
            {
                PhysicsManager = physicsManager,
                Ball = ball,
                Pucks = null
            };

            return newWorld;
        }

        /// <summary>
        /// A snapshot of the current state of the simulation world, such as the position of all pucks and the ball.
        /// </summary>
        public class Snapshot
        {
            public PhysicsFootball.Record Ball;
            public PhysicsPuck.Record[] Pucks;

            public SimulationState SimulationState;
            /// <summary>
            /// Stored with the physics records so extra-turn counting continues from the captured
            /// point.
            /// </summary>
            public int AdditionalTurnCounter;
        }

        public object CreateSnapshotObject()
        {
            return CreateSnapshot();
        }

        /// <summary>
        /// Reads m_World rather than GetWorld, so it records the base world even while an override
        /// is active.
        /// </summary>
        private Snapshot CreateSnapshot()
        {
            Snapshot snapshot = new Snapshot
            {
                Ball = m_World.Ball.SnapshotRecord,
                Pucks = m_World.Pucks.Select(p => p.SnapshotRecord).ToArray(),

                SimulationState = SimulationState,

                AdditionalTurnCounter = AdditionalTurnCounter
            };

            return snapshot;
        }

        /// <summary>
        /// Builds a fresh world, restores its ball, and creates and restores one puck per record in
        /// record order, so array indices and puck ids keep their meaning.
        /// </summary>
        private World CreateWorldFromSnapshot(Snapshot lSnapshot)
        {
            World newWorld = CreateWorld();

            var physicsManager = newWorld.PhysicsManager;
            int puckLayer = (int)PhysicsLayer.PUCK;

            Func<PhysicsPuck> createPuck = () =>
            {
                var puck = new PhysicsPuck
                {
                    DebugName = "puck",
                    Layer = puckLayer,

                    Mass = new FpValue(80),
                    PhysicsMaterial = m_PhysicsData.PuckMaterial.ToSharedLibrary(),

                    Position = FpVector2.zero,
                };

                puck.RegisterPhysicsBody(physicsManager);

                return puck;
            };

            // Restores onto the ball that CreateWorld already created and registered.
            newWorld.Ball.Restore(lSnapshot.Ball);

            newWorld.Pucks = lSnapshot.Pucks.Select(p => createPuck()).ToArray();

            for (int i = 0; i < newWorld.Pucks.Length; i++)
            {
                PhysicsPuck puck = newWorld.Pucks[i];
                puck.Restore(lSnapshot.Pucks[i]);
            }

            return newWorld;
        }

        /// <summary>
        /// The override, when present, takes precedence; wrappers, stepping, resets and debug
        /// drawing all use this.
        /// </summary>
        private World GetWorld()
        {
            return (m_WorldOverride != null ? m_WorldOverride : m_World);
        }

        /// <summary>
        /// Apply a shot from an observed player.
        /// </summary>
        /// <param name="lShotData"></param>
        public void ApplyShot(ShotData lShotData)
        {
            // An unknown id logs an error, and the shot is dropped.
            SimulationPuck puck = m_Pucks.FirstOrDefault(p => p.PuckId == lShotData.PuckId);

            if (puck == null)
            {
                Debug.LogError("[Simulation_Real] Could not find puck.");
                return;
            }

            FpVector2 force = lShotData.Force;
            // Forces longer than one are cut to length one, keeping their direction. Example: (3,
            // 4) has length 5 and becomes (0.6, 0.8), while (0.3, 0.4) passes unchanged.
            if (force.magnitude > FpValue.one)
            {
                force = force.normalized;
            }

            puck.TakeShot(force);
        }

        public void ApplyNudge(NudgeData[] lNudgeData)
        {
            for (int i = 0; i < lNudgeData.Length; i++)
            {
                NudgeData lNudge = lNudgeData[i];
                // Indexes m_Pucks directly by id, relying on the A-then-B order; unlike ApplyShot,
                // an unknown id throws.
                m_Pucks[lNudge.PuckId].TakeNudge(lNudge.NormalisedDirection);
            }
        }

        /// <summary>
        /// Reset the formations of our local footballers.
        /// </summary>
        public void ResetFormations()
        {
            // Team A reads its formation in puck order, and team B reads its own the same way, so
            // each formation needs at least as many positions as its team has pucks.
            int i = 0;

            // This stops movement in the active world, the same one the puck accessors use via
            // GetWorld.
            GetWorld().PhysicsManager.StopAllMovement();

            // Stopping movement and setting Resting means a following Step returns at once until
            // BeginSimulationTurn.
            SimulationState = SimulationState.Resting;

            foreach (SimulationPuck puck in m_PucksA)
            {
                FpVector2 pos = m_FormationA.Positions[i++].position;
                puck.Position = pos;
                puck.Rotation = FpValue.zero;
            }

            i = 0;

            foreach (SimulationPuck puck in m_PucksB)
            {
                FpVector2 pos = m_FormationB.Positions[i++].position;
                // Negating the vector and then y leaves only x negated, mirroring team B across
                // the vertical axis: (2, 3) becomes (-2, 3).
                pos = -pos;
                pos.y = -pos.y;
                puck.Position = pos;
                // Team B pucks are turned to face the opposite way from team A's.
                puck.Rotation = 180;
            }

            // The ball goes to the stored start position in the active world with its rotation
            // cleared.
            m_Ball.Position = m_BallStartPosition;
            m_Ball.Rotation = FpValue.zero;
        }

        /// <summary>
        /// Get a consistent deterministic hash of the physics state.
        /// </summary>
        /// <returns></returns>
        public int GetPhysHash()
        {
            // Hashes the base world m_World, not an override.
            World world = m_World;

            if (world == null)
            {
                return 0;
            }

            PhysicsManager physicsManager = world.PhysicsManager;

            if (physicsManager == null)
            {
                return 0;
            }

            return physicsManager.GetPhysHash();
        }

        public void DebugDraw()
        {
            World world = GetWorld();

            if (world == null)
            {
                return;
            }

            PhysicsManager physicsManager = world.PhysicsManager;

            if (physicsManager == null)
            {
                return;
            }

            if (m_DebugDrawer == null)
            {
                return;
            }

            m_DebugDrawer.Begin();
            physicsManager.DrawDebug(m_DebugDrawer);
            m_DebugDrawer.End();
        }

        /// <summary>
        /// Only contacts involving the ball advance the sequence. The other body is passed on, and
        /// non-puck bodies leave the stage unchanged.
        /// </summary>
        private void UpdateBallCollisionCheck(PhysicsBody bodyA, PhysicsBody bodyB)
        {
            if (m_BallCollisionCheck != null)
            {
                if (bodyA is PhysicsFootball)
                {
                    m_BallCollisionCheck = m_BallCollisionCheck.Check(bodyB);
                }
                else if (bodyB is PhysicsFootball)
                {
                    m_BallCollisionCheck = m_BallCollisionCheck.Check(bodyA);
                }
            }
        }

        /// <summary>
        /// Each turn, restore and snapshot clear starts again from the kick stage.
        /// </summary>
        private void ResetBallCollisionCheck()
        {
            m_BallCollisionCheck = new KickCheck(this);
        }

#region BotSimulation

        public FpValue DistanceToGoalLine(Match.PlayerID lPlayerId, FpVector2 lPoint)
        {
            var line = GetGoalLine(lPlayerId);
            return line.DistanceToLine(lPoint);
        }

        public bool IsPuckBehindBall(IPuck lPuck)
        {
            // Team A attacks toward +x and team B toward -x, and a positive dot means the ball
            // lies ahead of the puck. Example: a team A puck at (0, 0) with the ball at (2, 1)
            // gives 2, so true.
            var forwardVector = lPuck.PlayerId == Match.PlayerID.A ? FpVector2.right : FpVector2.left;
            return FpVector2.Dot(m_Ball.Position - lPuck.Position, forwardVector) > FpValue.zero;
        }

        public IPuck PuckNearestBall(Match.PlayerID lPlayerId)
        {
            // Stays null when the team has no pucks; strict less-than keeps the first of equally
            // near pucks.
            SimulationPuck bestPuck = default;
            var bestDistanceSQ = FpValue.MaxValue;

            var allyPucks = lPlayerId == Match.PlayerID.A ? m_PucksA : m_PucksB;
            foreach (var puck in allyPucks)
            {
                var distanceSQ = (puck.Position - m_Ball.Position).sqrMagnitude;
                if (distanceSQ < bestDistanceSQ)
                {
                    bestPuck = puck;
                    bestDistanceSQ = distanceSQ;
                }
            }

            return bestPuck;
        }

        private Line GetGoalLine(Match.PlayerID lPlayerId)
        {
            // Each team's goal line comes from its own goal in the physics data.
            var goal = lPlayerId == Match.PlayerID.A ? m_PhysicsData.TeamAGoal : m_PhysicsData.TeamBGoal;
            var lGoalLine = goal.GoalLine;
            return new Line(lGoalLine.Start, lGoalLine.End);
        }

#endregion
    }
}
