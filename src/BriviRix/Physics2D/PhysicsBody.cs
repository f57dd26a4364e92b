using BriviRix.FixedMath;
using BriviRix.Physics2D.Logging;
using System.Text;

namespace BriviRix.Physics2D
{
    /// <summary>
    /// Base class for every body in the fixed-point 2D physics. Subclasses set the shape and supply
    /// bounds, inertia and debug drawing. Setting the mass derives the inverse mass and the
    /// inertia, and static bodies report infinite mass and zero inverse mass and inertia. Bounds
    /// are cached, and the position, rotation and size setters invalidate the cache. Forces and
    /// torques are summed until ZeroAccumulators clears them, and each fixed update saves the
    /// previous pose for interpolation before running the subclass hook. Record and Restore
    /// snapshot a body's pose and velocities and write them back.
    /// </summary>
    public abstract class PhysicsBody
    {
        public enum BodyShape
        {
            Circle,
            Box,
            Polygon,
            NumOf
        }

        public enum TriggerState
        {
            Started,
            Continued,
            Ended
        }

        public class Record
        {
            /// <summary>
            /// Pose and velocities at the time of capture. Restore writes these back through the
            /// property setters.
            /// </summary>
            public readonly FpVector2 m_Position;
            public readonly FpVector2 m_Velocity;
            public readonly FpValue m_Rotation;
            public readonly FpValue m_AngularVelocity;

            public Record(PhysicsBody lBody)
            {
                m_Position = lBody.Position;
                m_Velocity = lBody.Velocity;
                m_Rotation = lBody.Rotation;
                m_AngularVelocity = lBody.m_AngularVelocity;
            }
        }

        public object MetaTag;

        public int OrderId { get; private set; }
        /// <summary>
        /// One static counter shared by all bodies and never reset, so OrderId follows the order in
        /// which bodies were constructed.
        /// </summary>
        private static int PHYSICSBODY_AUTO_ID = 0;
        /// <summary>
        /// Set to the value returned by the manager's AddBody, and only when a non-null manager is
        /// registered.
        /// </summary>
        internal int m_PhysicsID;
        public PhysicsManager ParentManager { get; private set; }
        protected PhysicsManager.eCollisionMode m_CollisionMode;

        private int m_Layer;

        private FpVector2 m_Velocity;
        /// <summary>
        /// Zero or a negative value turns off the speed cap in the Velocity setter.
        /// </summary>
        private FpValue m_MaximumSpeed = FpValue.zero;

        //Material
        private FuzzyPhysicsMaterial m_PhysicsMaterial;

        private FpVector2 m_Position;
        private FpValue m_Rotation;

        public BodyShape Shape { get { return m_BodyShape; } }
        private BodyShape m_BodyShape;

        private bool m_IsSleeping;
        private bool m_IsStatic;
        private bool m_IsTrigger;
        private bool m_LockRotation;

        //MASS PROPERTIES
        private FpValue m_Mass = FpValue.one;
        /// <summary>
        /// Both inertia fields stay zero until the Mass setter or the InverseMass getter runs.
        /// </summary>
        private FpValue m_Inertia;
        private FpValue m_InverseInertia;

        private FpVector2 m_ForceAccum;
        private FpValue m_TorqueAccum;
        private FpValue m_AngularVelocity = FpValue.zero;

        /// <summary>
        /// Zero until a mass is set. The InverseMass getter treats zero as "not computed yet".
        /// </summary>
        private FpValue m_InverseMass;

        //For interpolation
        private FpVector2 m_PreviousPosition;
        private FpValue m_PreviousRotation;

        public PhysicsBody()
        {
            OrderId = PHYSICSBODY_AUTO_ID++;
        }

        public FpVector2 ForceAccum { get { return m_ForceAccum; } }
        public FpValue TorqueAccum { get { return m_TorqueAccum; } }

        public FpValue Rotation
        {
            get { return m_Rotation; }
            set
            {
                // While rotation is locked, writes are silently dropped and the cached bounds stay
                // valid.
                if (!m_LockRotation)
                {
                    m_Rotation = value;
                    m_BoundsValid = false;
                }
            }
        }

        public FpVector2 Position
        {
            get { return m_Position; }
            set
            {
                m_Position = value;
                m_BoundsValid = false;
            }
        }

        public FpValue Mass
        {
            // The stored mass is kept as it is. A static body only reports MaxValue.
            get { return IsStatic ? FpValue.MaxValue : m_Mass; }

            set
            {
                // Negative values are clamped to zero, and zero mass sets all derived values to
                // zero. Otherwise, a mass of 2 gives an inverse mass of 0.5. Inertia comes from
                // the subclass, so shape dimensions such as the box size or circle radius must be
                // set before the mass.
                m_Mass = FpMath.Max(value, FpValue.zero);

                if (m_Mass == FpValue.zero)
                {
                    m_InverseMass = FpValue.zero;
                    m_Inertia = FpValue.zero;
                    m_InverseInertia = FpValue.zero;
                }
                else
                {
                    m_InverseMass = FpValue.one / m_Mass;
                    m_Inertia = CalculateInertia(m_Mass);
                    // A zero inertia, for example from a box of size zero, would make the division
                    // below fail.
                    Debug.Assert(m_Inertia != FpValue.zero, "Inertia cannot be zero!");
                    m_InverseInertia = FpValue.one / m_Inertia;
                }
            }
        }

        public FpValue InverseMass
        {
            get
            {
                if (IsStatic) return FpValue.zero;

                if (m_InverseMass == FpValue.zero)
                {
                    // For example, a body whose mass was never set keeps the default mass of one.
                    // Its first read here computes an inverse mass of one and fills in the
                    // inertia. A true zero mass is recomputed on every read and stays zero.
                    Mass = Mass; // This re-calculates inverse mass
                }

                return m_InverseMass;
            }
        }

        public FpValue InverseInertia
        {
            get
            {
                if (IsStatic) return FpValue.zero;


                // Unlike InverseMass, this is not recomputed lazily. It stays zero until Mass has
                // been set or InverseMass has been read.
                return m_InverseInertia;
            }
        }

        public FpValue Inertia
        {
            get { return m_Inertia; }
        }

        protected virtual FpValue CalculateInertia(FpValue mass)
        {
            // The default for shapes that do not override this, such as PhysicsPolygon.
            return FpValue.one;
        }

        public virtual FpVector2 NearestPointOnBounds(FpVector2 lPosition)
        {
            return Bounds.NearestPointOnBounds(lPosition);
        }

        public bool IsSleeping
        {
            get { return m_IsSleeping; }
            set
            {
                m_IsSleeping = value;
            }
        }

        public bool IsStatic
        {
            get { return m_IsStatic; }
            set { m_IsStatic = value; }
        }

        public bool IsTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public FpVector2 Velocity
        {
            get { return m_Velocity; }
            set
            {
                // Squared lengths are compared so no square root is needed. With a maximum of 10,
                // a value of (30, 40) has a squared length of 2500, which exceeds 100, so it
                // becomes (0.6, 0.8) × 10 = (6, 8).
                if (m_MaximumSpeed > FpValue.zero && value.sqrMagnitude > m_MaximumSpeed * m_MaximumSpeed)
                {
                    m_Velocity = value.normalized * m_MaximumSpeed;
                }
                else
                {
                    m_Velocity = value;
                }
            }
        }

        public FpValue Speed
        {
            get
            {
                // This gives the distance covered in one time step rather than a rate. It is zero
                // until the body is registered with a manager.
                return ParentManager != null ?
                    Velocity.magnitude * ParentManager.TimeStep
                    : FpValue.zero;
            }
        }

        public FpValue AngularVelocity
        {
            get
            {
                return m_AngularVelocity;
            }
            set
            {
                m_AngularVelocity = value;
            }
        }

        public virtual FpValue LinearDrag
        {
            get
            {
                // Without a material, linear drag defaults to zero. The other properties below
                // default to one for angular drag and restitution and to zero for both frictions.
                if (m_PhysicsMaterial == null)
                {
                    return FpValue.zero;
                }

                return m_PhysicsMaterial.LinearDrag;
            }
        }

        public virtual FpValue AngularDrag
        {
            get
            {
                if (m_PhysicsMaterial == null)
                {
                    return FpValue.one;
                }

                return m_PhysicsMaterial.AngularDrag;
            }
        }

        public FpValue Restitution
        {
            get
            {
                if (m_PhysicsMaterial == null)
                {
                    return FpValue.one;
                }

                return m_PhysicsMaterial.Restitution;
            }
        }

        public FpValue StaticFriction
        {
            get
            {
                if (m_PhysicsMaterial == null)
                {
                    return FpValue.zero;
                }

                return m_PhysicsMaterial.StaticFriction;
            }
        }

        public FpValue DynamicFriction
        {
            get
            {
                if (m_PhysicsMaterial == null)
                {
                    return FpValue.zero;
                }

                return m_PhysicsMaterial.DynamicFriction;
            }
        }

        public FuzzyPhysicsMaterial PhysicsMaterial
        {
            get { return m_PhysicsMaterial; }
            set
            {
                m_PhysicsMaterial = value;
            }
        }

        public PhysicsManager.eCollisionMode CollisionMode { get { return m_CollisionMode; } }

        private AABB m_Bounds;

        /// <summary>
        /// Protected so that subclasses can invalidate it when their own dimensions change.
        /// </summary>
        protected bool m_BoundsValid = false;

        public AABB Bounds
        {
            get
            {
                // Recomputed only on the first read after an invalidation.
                if (!m_BoundsValid)
                {
                    m_Bounds = CalculateBounds();
                    m_BoundsValid = true;
                }
                return m_Bounds;
            }
        }

        protected abstract AABB CalculateBounds();

        /// <summary>
        /// A function that draws debug mesh representation of the body.
        /// </summary>
        public abstract void DrawDebug(DebugDrawer lDebugDrawer);

        public void Restore(Record lRecord)
        {
            // Restore goes through the setters, so a restored velocity is still capped by the
            // maximum speed and a restored rotation is dropped while rotation is locked.
            Position = lRecord.m_Position;
            Velocity = lRecord.m_Velocity;
            Rotation = lRecord.m_Rotation;
            AngularVelocity = lRecord.m_AngularVelocity;
        }

        public Record SnapshotRecord
        {
            get { return new Record(this); }
        }

        public void FuzzyPhysicsFixedUpdate(PhysicsManager lPhysicsManager, FpValue lDt)
        {
            // The pose is saved before the hook moves the body, so the pair spans exactly one
            // step.
            m_PreviousPosition = m_Position;
            m_PreviousRotation = m_Rotation;

            OnFuzzyPhysicsFixedUpdate(lPhysicsManager, lDt);
        }

        protected virtual void OnFuzzyPhysicsFixedUpdate(PhysicsManager lPhysicsManager, FpValue lDt)
        { }

        protected virtual void OnUpdateUnityTransforms(PhysicsManager lPhysicsManager, FpValue lInterpolationStep)
        { }

        public void ApplyForce(FpVector2 force)
        {
            // Forces add up across calls until ZeroAccumulators runs.
            m_ForceAccum += force;
        }

        public void ApplyImpulse(FpVector2 lImpulse)
        {
            // This writes the field directly, so mass is not applied and neither is the speed cap
            // in the Velocity setter.
            m_Velocity += lImpulse;
        }

        public void ApplyTorque(FpValue torque)
        {
            m_TorqueAccum += torque;
        }

        public void ZeroAccumulators()
        {
            m_ForceAccum = FpVector2.zero;
            m_TorqueAccum = FpValue.zero;
        }

        protected void SetBodyShape(BodyShape lNewBodyShape)
        {
            m_BodyShape = lNewBodyShape;
        }

        public void RegisterPhysicsBody(PhysicsManager physicsManager)
        {
            ParentManager = physicsManager;
            // With a null manager the body stays unregistered and keeps its previous m_PhysicsID.
            if (ParentManager != null)
            {
                m_PhysicsID = ParentManager.AddBody(this);
            }
        }

        internal virtual FuzzyPhysics.RayHit[] GetIntersections(FpVector2 lRayOrigin, FpVector2 lRayDirection)
        {
            // The base shape reports no ray hits. Subclasses override this to return real
            // intersections.
            return new FuzzyPhysics.RayHit[0];
        }

        public int Layer
        {
            get { return m_Layer; }
            set
            {
                m_Layer = value;
            }
        }

        public string DebugName { get; set; }

        public override string ToString()
        {
            // Values are written as raw fixed-point numbers. Reading InverseMass here can fill in
            // the mass data as a side effect.
            StringBuilder lStringBuilder = new StringBuilder();

            lStringBuilder.Append("[DebugName:" + DebugName + "] ");
            lStringBuilder.Append("[AngularDrag:" + AngularDrag.rawValue + "] ");
            lStringBuilder.Append("[AngularVelocity:" + AngularVelocity.rawValue + "] ");
            lStringBuilder.Append("[DynamicFriction:" + DynamicFriction.rawValue + "] ");
            lStringBuilder.Append("[ForceAccum:" + ForceAccum.ToRawString() + "] ");
            lStringBuilder.Append("[Inertia:" + Inertia.rawValue + "] ");
            lStringBuilder.Append("[InverseInertia:" + InverseInertia.rawValue + "] ");
            lStringBuilder.Append("[InverseMass:" + InverseMass.rawValue + "] ");
            lStringBuilder.Append("[IsStatic:" + IsStatic + "] ");
            lStringBuilder.Append("[IsTrigger:" + IsTrigger + "] ");
            lStringBuilder.Append("[LinearDrag:" + LinearDrag.rawValue + "] ");
            lStringBuilder.Append("[Mass:" + Mass.rawValue + "] ");
            lStringBuilder.Append("[OrderId:" + OrderId + "] ");
            lStringBuilder.Append("[Position:" + Position.ToRawString() + "] ");
            lStringBuilder.Append("[Restitution:" + Restitution.rawValue + "] ");
            lStringBuilder.Append("[Rotation:" + Rotation.rawValue + "] ");
            lStringBuilder.Append("[Shape:" + Shape + "] ");
            lStringBuilder.Append("[Speed:" + Speed.rawValue + "] ");
            lStringBuilder.Append("[StaticFriction:" + StaticFriction.rawValue + "] ");
            lStringBuilder.Append("[TorqueAccum:" + TorqueAccum.rawValue + "] ");
            lStringBuilder.Append("[Velocity:" + Velocity.ToRawString() + "] ");
            
            return lStringBuilder.ToString();
        }

        public virtual int GetPhysHash()
        {
            // Only position and rotation feed this hash, so bodies in the same pose hash alike
            // whatever their velocity.
            return Position.GetHashCode() + Rotation.GetHashCode();
        }
    }
}
