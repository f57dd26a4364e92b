/*
 * Runs a fixed-timestep 2D simulation over a list of registered bodies. Step (or StepSingle) runs
 * SimulateStep, which calls each body's fixed update, integrates non-static bodies and refreshes
 * the broad phase. ProcessCollisions then gathers candidate pairs through BroadPhasePairsCallback,
 * asks the shared discrete solver for intersections, resolves them and raises collision events.
 * Trigger contacts are stamped with the current frame number in a dictionary and turned into
 * enter, stay and exit events after the solver loop. Bodies are iterated in OrderId order once a
 * pending resort has run.
 */
using System;
using System.Collections.Generic;
using BriviRix.FixedMath;
using BriviRix.Physics2D.Logging;

namespace BriviRix.Physics2D
{
    public sealed class PhysicsManager
    {
        #region Constants

        internal static readonly FpValue EPSILON = FpValue.one;
        /// <summary>
        /// IntegrateBody uses these thresholds: linear speed at or below MOTION_EPSILON and angular
        /// speed at or below ROTATION_EPSILON are snapped to zero instead of moving the body.
        /// </summary>
        internal static readonly FpValue MOTION_EPSILON = FpValue.one;
        internal static readonly FpValue ROTATION_EPSILON = FpValue.one;
        /// <summary>
        /// This is the step length used by the constructors that take no timestep; Step consumes
        /// elapsed time in chunks of it.
        /// </summary>
        internal static readonly FpValue DEFAULT_TIMESTEP = new FpValue(1049);

        #endregion

        #region DeclaringEvents

        public delegate void CollisionEvent(Intersection intersection);
        public delegate void TriggerEvent(PhysicsBody trigger, PhysicsBody other);

        /// <summary>
        /// These events are raised synchronously from inside ProcessCollisions. The Intersection a
        /// collision handler receives is returned to the pool right after the handlers run, so
        /// handlers must not keep it.
        /// </summary>
        public event CollisionEvent Collision;
        /// <summary>
        /// Trigger events always pass the trigger body first and the non-trigger body second.
        /// </summary>
        public event TriggerEvent TriggerEnter;
        public event TriggerEvent TriggerExit;
        public event TriggerEvent TriggerStay;

        #endregion

        #region InvokingEvents

        /// <summary>
        /// Each raiser checks for subscribers first, because invoking an event with no handlers
        /// would throw a NullReferenceException.
        /// </summary>
        private void OnCollision(Intersection intersection)
        {
            if (Collision != null)
            {
                Collision(intersection);
            }
        }

        private void OnTriggerEnter(PhysicsBody trigger, PhysicsBody other)
        {
            if (TriggerEnter != null)
            {
                TriggerEnter(trigger, other);
            }
        }

        private void OnTriggerExit(PhysicsBody trigger, PhysicsBody other)
        {
            if (TriggerExit != null)
            {
                TriggerExit(trigger, other);
            }
        }

        private void OnTriggerStay(PhysicsBody trigger, PhysicsBody other)
        {
            if (TriggerStay != null)
            {
                TriggerStay(trigger, other);
            }
        }

        #endregion

        #region States

        /// <summary>
        /// This holds elapsed time not yet consumed by a fixed step, carrying the remainder between
        /// Step calls.
        /// </summary>
        private FpValue m_Timer = FpValue.zero;
        /// <summary>
        /// This is incremented at the start of every SimulateStep, so the first step is frame 1;
        /// trigger frame stamps are compared against it.
        /// </summary>
        private int m_SimulationFrame = 0;
        private FpValue m_FixedTimeStep;
        private int m_NextID = 0;

        /// <summary>
        /// AddBody sets this flag, and Step and StepSingle sort the body list before simulating
        /// while it is set.
        /// </summary>
        private bool m_NeedsResort = false;
        /// <summary>
        /// Both scratch lists are created lazily in ProcessCollisions and cleared after every
        /// solver iteration.
        /// </summary>
        private List<Intersection> m_Intersections;
        private List<ContactPair> m_ContactPairs;
        private readonly IBroadPhase m_BroadPhaseTest;

        #endregion

        #region ManagerSettings

        private bool m_Simulate = true;
        /// <summary>
        /// This sets how many find-pairs, narrow-phase and resolve passes ProcessCollisions runs
        /// per step.
        /// </summary>
        private int m_SolverIterations = 1;
        private bool m_ApplyDrag = true;
        private FpValue m_LinearVelocityBounceEnergyLoss = FpValue.one;
        private FpValue m_AngularVelocityBounceEnergyLoss = new FpValue(64225);

        #endregion

        public PhysicsDebugOptions DebugOptions;

        #region Helpers

        public enum eCollisionMode
        {
            Discrete,
            Continuous
        }

        #region CachedDelegates

        /// <summary>
        /// Caching the delegate keeps FindPairs from receiving a freshly allocated delegate from
        /// the method group on every solver iteration.
        /// </summary>
        private BroadPhaseDelegate m_BroadPhaseCallback;

        #endregion

        #region TriggerHandling

        private List<PhysicsBody> m_Bodies = new List<PhysicsBody>();
        /// <summary>
        /// This holds the ordered body pairs that have already raised a collision event in the
        /// current step and is cleared at the start of SimulateStep. Default struct equality
        /// compares both fields in place, so the same two bodies in swapped roles form a separate
        /// key.
        /// </summary>
        private HashSet<BodyPair> m_ResolvedBodies = new HashSet<BodyPair>();

        /// <summary>
        /// This maps each trigger/other pair to the frame it was first seen overlapping and the
        /// frame it was last seen overlapping.
        /// </summary>
        private Dictionary<TriggerBodyPair, TriggerFrames> m_TriggerPairs =
            new Dictionary<TriggerBodyPair, TriggerFrames>();

        /// <summary>
        /// Keys are collected here and removed after the loop, because a Dictionary cannot be
        /// modified while it is being enumerated.
        /// </summary>
        private List<TriggerBodyPair> m_TriggerPairsToRemove = new List<TriggerBodyPair>();

        #endregion

        #endregion

        #region Constructors

        public PhysicsManager() : this(DEFAULT_TIMESTEP, DefaultBroadphase())
        {
        }

        public PhysicsManager(FpValue lTimestep) : this(lTimestep, DefaultBroadphase())
        {
        }

        public PhysicsManager(IBroadPhase lBroadphase) : this(DEFAULT_TIMESTEP, lBroadphase)
        {
        }

        /// <summary>
        /// DiscreteCollisions is a static solver shared by every manager, so each construction
        /// calls Init on that same instance.
        /// </summary>
        public PhysicsManager(FpValue lTimestep, IBroadPhase lBroadphase)
        {
            m_FixedTimeStep = lTimestep;
            m_BroadPhaseTest = lBroadphase;
            DiscreteCollisions.Init();
        }

        [Serializable]
        public class PhysicsDebugOptions
        {
            public bool GeneralInfo;
            public bool PhysicsBodyInfo;
            public bool Verbose;
            public bool DrawBounds;
            public bool DrawQuadTree;
        }

        #endregion

        #region BroadPhaseModes

        /// <summary>
        /// This builds the default broad phase, which filters candidate pairs with the layer rule
        /// below.
        /// </summary>
        private static IBroadPhase DefaultBroadphase()
        {
            return new SimpleBroadPhase(BodiesFromMatchingLayers);
        }

        /// <summary>
        /// Layer -1 on either body acts as a wildcard: bodies on layers 3 and -1 are paired, while
        /// bodies on layers 3 and 4 are not.
        /// </summary>
        private static bool BodiesFromMatchingLayers(PhysicsBody lBodyA, PhysicsBody lBodyB)
        {
            if (lBodyA.Layer == -1 || lBodyB.Layer == -1)
            {
                return true;
            }

            return lBodyA.Layer == lBodyB.Layer;
        }

        #endregion

        #region RuntimeProperties

        private struct BodyPair
        {
            public readonly PhysicsBody A;
            public readonly PhysicsBody B;

            public BodyPair(PhysicsBody a, PhysicsBody b)
            {
                A = a;
                B = b;
            }
        }

        private struct TriggerBodyPair
        {
            public readonly PhysicsBody Trigger;
            public readonly PhysicsBody Other;

            public TriggerBodyPair(PhysicsBody trigger, PhysicsBody other)
            {
                Trigger = trigger;
                Other = other;
            }
        }

        /// <summary>
        /// ProcessCollisions compares StartFrame and LastFrame with the current frame to pick
        /// enter, stay or exit.
        /// </summary>
        private struct TriggerFrames
        {
            public readonly int StartFrame;
            public readonly int LastFrame;

            public TriggerFrames(int startFrame, int lastFrame)
            {
                StartFrame = startFrame;
                LastFrame = lastFrame;
            }
        }

        #endregion

        #region Getters

        public FpValue LinearVelocityBounceEnergyLoss
        {
            get { return m_LinearVelocityBounceEnergyLoss; }
        }

        public FpValue AngularVelocityBounceEnergyLoss
        {
            get { return m_AngularVelocityBounceEnergyLoss; }
        }

        public FpValue TimeStep
        {
            get { return m_FixedTimeStep; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// This is reset to false at the start of each step and set to true by IntegrateBody
        /// whenever any body moves or rotates past its threshold.
        /// </summary>
        public bool SimulationStillMoving { get; private set; }

        public bool Simulate
        {
            get { return m_Simulate; }
            set { m_Simulate = value; }
        }

        public int CurrentSimulationFrame
        {
            get { return m_SimulationFrame; }
        }

        /// <summary>
        /// This exposes the live list, so changing it directly skips the broad-phase and resort
        /// bookkeeping that AddBody and RemoveBody perform.
        /// </summary>
        public List<PhysicsBody> Bodies
        {
            get { return m_Bodies; }
        }

        #endregion

        #region PublicInterface

        /// <summary>
        /// Time accumulates and as many whole fixed steps run as it covers, keeping the remainder.
        /// With step T and deltaTime 2.5T on an empty timer, SimulateStep runs twice and 0.5T
        /// carries over to the next call; a small deltaTime may run no step at all.
        /// </summary>
        public void Step(FpValue deltaTime)
        {
            if (m_NeedsResort)
            {
                SortBodies();
            }

            m_Timer += deltaTime;
            while (m_Timer >= TimeStep)
            {
                SimulateStep();
                m_Timer -= TimeStep;
            }
        }

        /// <summary>
        /// This runs exactly one step regardless of the accumulated timer, which it leaves
        /// untouched.
        /// </summary>
        public void StepSingle()
        {
            if (m_NeedsResort)
            {
                SortBodies();
            }

            SimulateStep();
        }

        /// <summary>
        /// The body is added only once, and adding it flags a resort. The counter still advances on
        /// every call, even when the body was already registered, so each call returns a new id.
        /// </summary>
        public int AddBody(PhysicsBody lBody)
        {
            if (!m_Bodies.Contains(lBody))
            {
                m_Bodies.Add(lBody);
                m_NeedsResort = true;
                m_BroadPhaseTest.AddBody(lBody);
            }

            return m_NextID++;
        }

        /// <summary>
        /// No resort is needed here, because removing an item keeps the remaining bodies in their
        /// existing order.
        /// </summary>
        public void RemoveBody(PhysicsBody lBody)
        {
            m_Bodies.Remove(lBody);
            m_BroadPhaseTest.RemoveBody(lBody);
        }

        /// <summary>
        /// Bodies are ordered by ascending OrderId: the comparer subtracts the ids, so a negative
        /// result puts a before b.
        /// </summary>
        public void SortBodies()
        {
            if (m_Bodies != null)
            {
                m_Bodies.Sort((a, b) => { return a.OrderId - b.OrderId; });
                m_NeedsResort = false;
            }
        }

        /// <summary>
        /// Bodies are removed from the front until the list is empty, and each removal also takes
        /// the body out of the broad phase.
        /// </summary>
        public void RemoveAllBodies()
        {
            while (m_Bodies.Count > 0)
            {
                RemoveBody(m_Bodies[0]);
            }

            m_NeedsResort = false;
        }

        public void StopAllMovement()
        {
            for (int i = 0; i < m_Bodies.Count; i++)
            {
                m_Bodies[i].Velocity = FpVector2.zero;
                m_Bodies[i].AngularVelocity = FpValue.zero;
            }
        }

        /// <summary>
        /// The time accumulator is cleared too, so leftover partial time cannot trigger a step
        /// right after the reset.
        /// </summary>
        public void ResetSimulationFrameCount()
        {
            m_SimulationFrame = 0;
            m_Timer = FpValue.zero;
        }

        /// <summary>
        /// Bodies are integrated before UpdateBodies so that the broad phase works with the new
        /// positions when ProcessCollisions queries it.
        /// </summary>
        public void SimulateStep(bool lTriggerEvents = true)
        {
            SimulationStillMoving = false;

            m_SimulationFrame++;

            m_ResolvedBodies.Clear();

            // Fixed update any bodies
            // Integrate all objects
            for (int i = 0; i < m_Bodies.Count; i++)
            {
                // Every body, static or not, receives its fixed update, and it runs before that
                // body is integrated in the same step.
                m_Bodies[i].FuzzyPhysicsFixedUpdate(this, m_FixedTimeStep);
                if (!m_Bodies[i].IsStatic)
                {
                    IntegrateBody(m_Bodies[i], m_FixedTimeStep);
                }
                else
                {
                    // Static bodies are never integrated and are always marked sleeping.
                    m_Bodies[i].IsSleeping = true;
                }
            }

            // Process data structure
            m_BroadPhaseTest.UpdateBodies();

            // Find and resolve collisions
            ProcessCollisions();
        }

        /// <summary>
        /// This uses semi-implicit Euler: velocity is first updated from the accumulated force,
        /// then the new velocity moves the position. The body stays marked sleeping unless its
        /// linear or angular motion passes the threshold.
        /// </summary>
        private void IntegrateBody(PhysicsBody lBody, FpValue lDt)
        {
            lBody.IsSleeping = true;

            // Update Linear Position/Velocity
            lBody.Velocity += lBody.InverseMass * lBody.ForceAccum * lDt;
            // Squared lengths are compared to avoid a square root. Below the threshold the
            // velocity is zeroed and the position is left unchanged.
            if (lBody.Velocity.sqrMagnitude > MOTION_EPSILON * MOTION_EPSILON)
            {
                lBody.Position += lBody.Velocity * lDt;
                lBody.IsSleeping = false;
                SimulationStillMoving = true;
            }
            else
            {
                lBody.Velocity = FpVector2.zero;
            }

            // Update Angular Position/Velocity
            lBody.AngularVelocity += lBody.InverseInertia * lBody.TorqueAccum * lDt;
            if (FpMath.Abs(lBody.AngularVelocity) > ROTATION_EPSILON)
            {
                lBody.Rotation += lBody.AngularVelocity * lDt;
                lBody.IsSleeping = false;
                SimulationStillMoving = true;
            }
            else
            {
                lBody.AngularVelocity = FpValue.zero;
            }

            // Drag divides speed by 1 + dt*drag after the move, so it affects the next step. For
            // example, dt*drag = 0.25 scales the velocity by 0.8, and zero drag leaves it
            // unchanged.
            if (m_ApplyDrag)
            {
                if (lBody.Velocity.sqrMagnitude > FpValue.zero)
                {
                    lBody.Velocity *= FpValue.one / (FpValue.one + lDt * lBody.LinearDrag);
                }
                if (lBody.AngularVelocity != FpValue.zero)
                {
                    lBody.AngularVelocity *= FpValue.one / (FpValue.one + lDt * lBody.AngularDrag);
                }
            }

            // The accumulators read above are reset, so accumulated force and torque act for a
            // single step.
            lBody.ZeroAccumulators();
        }

        #endregion

        #region Solving

        private void ProcessCollisions()
        {
            // Reset temp collections if necessary
            if (m_ContactPairs == null)
            {
                // The lists are created on first use and then reused across steps.
                m_ContactPairs = new List<ContactPair>();
                m_Intersections = new List<Intersection>();
            }

            // Loop as many times as the solver says to
            for (int j = 0; j < m_SolverIterations; j++)
            {
                // Based off of the broad phase system, check for any combination of character that could be colliding
                m_BroadPhaseTest.FindPairs(m_BroadPhaseCallback ?? (m_BroadPhaseCallback = BroadPhasePairsCallback));

                // Retrieve any collisions resulting from our contact pairs
                // Normal discrete collisions
                for (int i = 0, len = m_ContactPairs.Count; i < len; i++)
                {
                    Intersection intersection = null;
                    ContactPair pair = m_ContactPairs[i];

                    // This is the narrow phase: the solver returns null when a candidate pair does
                    // not produce an intersection.
                    intersection = DiscreteCollisions.ProcessContactPair(pair);


                    if (intersection != null)
                    {
                        m_Intersections.Add(intersection);
                    }
                }

                // The count is taken after the narrow phase, so every intersection found in this
                // pass is tallied for multiple contacts before any of them is resolved.
                int intersectionCount = m_Intersections.Count;

                CheckForMultipleCollisions(m_Intersections, intersectionCount);

                // Apply collision resolution to any collision results
                for (int i = 0; i < intersectionCount; ++i)
                {
                    Intersection intr = m_Intersections[i];

                    // Every intersection is resolved, including those whose event is suppressed
                    // below.
                    DiscreteCollisions.ResolveDiscreteIntersection(intr);

                    // Only fire a collision event once per update
                    BodyPair bodyPair = new BodyPair(intr.BodyA.body, intr.BodyB.body);
                    if (!m_ResolvedBodies.Contains(bodyPair))
                    {
                        // HandleTrigger is tried with the bodies in both roles. A contact where
                        // exactly one body is a trigger is recorded as a trigger pair instead of
                        // raising a collision event.
                        m_ResolvedBodies.Add(bodyPair);
                        // Fire a collision event
                        if (!HandleTrigger(intr.BodyA.body, intr.BodyB.body) &&
                            !HandleTrigger(intr.BodyB.body, intr.BodyA.body))
                        {
                            OnCollision(intr);
                        }
                    }

                    // The intersection goes back to the pool after its handlers run, so nothing
                    // may use intr after this line.
                    Intersection.Return(intr); // Return to pool
                }

                // Clean up any continuous iteration specific variables
                m_ContactPairs.Clear();

                // Both lists are cleared so the next solver iteration starts from pairs freshly
                // found by the broad phase.
                m_Intersections.Clear();
            }

            // Update the state of trigger pairs that had Stay and Exit frame updates
            foreach (KeyValuePair<TriggerBodyPair, TriggerFrames> pair in m_TriggerPairs)
            {
                // For example, a pair first seen in frame 5 is stored as (5,5) and raises enter.
                // Seen again in frame 6 it becomes (5,6) and raises stay. Not seen in frame 7,
                // neither stamp matches, so it raises exit and is removed.
                if (pair.Value.StartFrame == m_SimulationFrame)
                {
                    // Trigger event
                    OnTriggerEnter(pair.Key.Trigger, pair.Key.Other);
                }
                else if (pair.Value.LastFrame == m_SimulationFrame)
                {
                    // Trigger event
                    OnTriggerStay(pair.Key.Trigger, pair.Key.Other);
                }
                else
                {
                    // Trigger event
                    OnTriggerExit(pair.Key.Trigger, pair.Key.Other);
                    m_TriggerPairsToRemove.Add(pair.Key);
                }
            }

            // Remove any stale pairs
            foreach (TriggerBodyPair pair in m_TriggerPairsToRemove)
            {
                m_TriggerPairs.Remove(pair);
            }

            m_TriggerPairsToRemove.Clear();
        }

        /// <summary>
        /// The pair is recorded only when trigger is a trigger and other is not, and the method
        /// then returns true so the caller skips the collision event. A new pair starts and ends at
        /// the current frame; a known pair keeps its start frame and moves its last frame forward.
        /// </summary>
        private bool HandleTrigger(PhysicsBody trigger, PhysicsBody other)
        {
            if (trigger.IsTrigger && !other.IsTrigger)
            {
                TriggerBodyPair triggerPair = new TriggerBodyPair(trigger, other);

                TriggerFrames triggerFrames;
                if (m_TriggerPairs.TryGetValue(triggerPair, out triggerFrames))
                {
                    // Existing pair, update its last frame counter
                    m_TriggerPairs[triggerPair] = new TriggerFrames(triggerFrames.StartFrame, m_SimulationFrame);
                }
                else
                {
                    // Add new pair to our collection, Enter state
                    m_TriggerPairs[triggerPair] = new TriggerFrames(m_SimulationFrame, m_SimulationFrame);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// For each body that is BodyA of an earlier intersection, every later intersection sharing
        /// that body adds one to the collisionCount on that body's side of both intersections. For
        /// example, X hitting Y and X hitting Z gives both X-side counts one extra. Matches
        /// involving any trigger body are skipped, and the earlier intersection's BodyB is not
        /// matched.
        /// </summary>
        private void CheckForMultipleCollisions(List<Intersection> lIntersectionList, int lIntersectionCount)
        {
            //for now look for multiple collisions with the same object
            for (int i = 0; i < lIntersectionCount; ++i)
            {
                Intersection intersection = m_Intersections[i];

                for (int j = i + 1; j < lIntersectionCount; j++)
                {
                    Intersection intr = m_Intersections[j];
                    if (intersection == intr)
                        continue;

                    if (intersection.BodyA.body == intr.BodyA.body)
                    {
                        if (!intersection.BodyA.body.IsTrigger && !intersection.BodyB.body.IsTrigger &&
                            !intr.BodyB.body.IsTrigger)
                        {
                            intersection.BodyA.collisionCount = intersection.BodyA.collisionCount + FpValue.one;
                            intr.BodyA.collisionCount = intr.BodyA.collisionCount + FpValue.one;
                        }
                    }
                    else if (intersection.BodyA.body == intr.BodyB.body)
                    {
                        if (!intersection.BodyA.body.IsTrigger && !intersection.BodyB.body.IsTrigger &&
                            !intr.BodyA.body.IsTrigger)
                        {
                            intersection.BodyA.collisionCount = intersection.BodyA.collisionCount + FpValue.one;
                            intr.BodyB.collisionCount = intr.BodyB.collisionCount + FpValue.one;
                        }
                    }
                }
            }
        }

        // Populates our contact pair queue with any possible collision combinations based on our current broad phase data structure
        private void BroadPhasePairsCallback(ContactPair lPair)
        {
            // This is a linear scan over the pairs gathered in this iteration; a pair counts as a
            // duplicate in either order, a-b or b-a.
            for (int j = 0; j < m_ContactPairs.Count; j++)
            {
                // Make sure this pair doesn't already exist. THis can happen in some broad phase structures
                if (m_ContactPairs[j].a == lPair.a && m_ContactPairs[j].b == lPair.b ||
                    m_ContactPairs[j].a == lPair.b && m_ContactPairs[j].b == lPair.a)
                {
                    return;
                }
            }

            // Always add static bodies to end of pair list as we need to check them last for
            // best stacking/resting solution. Otherwise if we were to check them first
            // a body might hit what it thinks is flat ground and then be deflected else
            // where when it in reality hits another  body first.
            if (lPair.a.IsStatic || lPair.b.IsStatic)
            {
                m_ContactPairs.Add(lPair);
            }
            else
            {
                // Pushing to the front keeps every dynamic pair ahead of the static ones, and it
                // also reverses the arrival order of dynamic pairs.
                m_ContactPairs.Insert(0, lPair);
            }
        }

        #endregion

        #region Utility

        /// <summary>
        /// These solvers are static, so every PhysicsManager shares the same instances.
        /// </summary>
        internal static readonly DiscreteSolver DiscreteCollisions = new DiscreteSolver();
        internal static readonly ContinuousSolver ContinuousCollisions = new ContinuousSolver();

        #region Snapshots

        public PhysicsSnapshot CaptureSnapshot()
        {
            return PhysicsSnapshot.Capture(this);
        }

        /// <summary>
        /// Every body is checked before any is written, so a snapshot naming an unknown body
        /// changes nothing. Otherwise the frame count and timer are reset, then position, rotation
        /// and both velocities are restored.
        /// </summary>
        public void AssumeSnapshot(PhysicsSnapshot lSnapshot)
        {
            for (int i = 0; i < lSnapshot.Data.Count; i++)
            {
                if (!m_Bodies.Contains(lSnapshot.Data[i].body))
                {
                    Debug.LogError("Snapshot contains bodies that do not exist in this physics system.");
                    return;
                }
            }

            ResetSimulationFrameCount();
            for (int i = 0; i < lSnapshot.Data.Count; i++)
            {
                lSnapshot.Data[i].body.Position = lSnapshot.Data[i].position;
                lSnapshot.Data[i].body.Rotation = lSnapshot.Data[i].rotation;
                lSnapshot.Data[i].body.Velocity = lSnapshot.Data[i].linearVelocity;
                lSnapshot.Data[i].body.AngularVelocity = lSnapshot.Data[i].angularVelocity;
            }
        }

        #endregion

        public void LogPhysicsBodyOrder()
        {
            for (int i = 0; i < m_Bodies.Count; i++)
            {
                Debug.Log($"Body {i}: {m_Bodies[i].DebugName}");
            }
        }

        /// <summary>
        /// Body hashes are summed, so the result does not depend on body order and wraps on
        /// overflow in C#'s default unchecked context. A null list gives 0 and null entries are
        /// skipped.
        /// </summary>
        public int GetPhysHash()
        {
            if (m_Bodies == null)
                return 0;

            int hash = 0;
            foreach (PhysicsBody body in m_Bodies)
            {
                if (body == null)
                    continue;

                hash += body.GetPhysHash();
            }

            return hash;
        }

        #endregion

        #region Drawing

        public void DrawDebug(DebugDrawer lDebugDrawer)
        {
            if (m_Bodies == null)
                return;

            foreach (PhysicsBody body in m_Bodies)
            {
                body.DrawDebug(lDebugDrawer);
            }
        }

        #endregion
    }
}
