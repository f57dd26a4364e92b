/*
 * Abstract base component for a fixed-point 2D rigid body. It keeps its own position, rotation,
 * velocity, mass and accumulated force and torque, and copies them onto the Unity transform. Start
 * allocates its trigger lists and registers with the PhysicsManager singleton, storing the
 * returned id, and OnDestroy removes it again. FuzzyPhysicsFixedUpdate snapshots the pose before
 * each step so UpdateUnityTransforms can blend old and new poses, while LateUpdate snaps the
 * transform to the current pose. Enter, stay and exit messages depend on SimulationFrameStart
 * running once per frame before that frame's NotifyOfTrigger calls, because it rotates the current
 * trigger list into the previous one.
 */
using UnityEngine;
using System.Collections.Generic;
using BrivaRo.Attributes;
using Newtonsoft.Json.Linq;

namespace BrivaRo.Physics2D
{
	public abstract class PhysicsBody : MonoBehaviour
	{
		#region Public Interfaces
		/// <summary>
		/// NumOf is listed last, so its value, 3, equals the number of shapes declared before it.
		/// </summary>
		public enum BodyShape : int
		{
			Circle,
			Box,
			Polygon,
			NumOf
		}

		public enum TriggerState : int
		{
			Started,
			Continued,
			Ended
		}

		/// <summary>
		/// The physics id
		/// </summary>
		[SerializeField, ReadOnly]
		internal int m_PhysicsID;

		/// <summary>
		/// The axis aligned bounding box of the body.
		/// </summary>
		public abstract AABB Bounds { get; }

		/// <summary>
		/// The layer of the body
		/// </summary>
		public int Layer { get { return gameObject.layer; } }

		/// <summary>
		/// The BodyShape.
		/// </summary>
		public BodyShape Shape { get { return m_BodyShape; } }

		/// <summary>
		/// The force acumulator.
		/// </summary>
		public FpVector2 ForceAccum { get { return m_ForceAccum; } }

		/// <summary>
		/// The torque acumulator.
		/// </summary>
		public FpValue TorqueAccum { get { return m_TorqueAccum; } }

		/// <summary>
		/// Rotation.
		/// </summary>
		public FpValue Rotation
		{
			get {return m_Rotation;}
			set
			{
				// While rotation is locked, writes are silently dropped and the transform is not
				// flagged for refresh.
				if (!m_LockRotation)
				{
					m_Rotation = value;
					m_UpdateTransform = true;
				}
			}
		}

		/// <summary>
		/// Position.
		/// </summary>
		public FpVector2 Position
		{
			get { return m_Position; }
			set
			{
				m_Position = value;
				m_UpdateTransform = true;
			}
		}

		/// <summary>
		/// Mass.
		/// </summary>
		public FpValue Mass
		{
			// Static bodies report FpValue.MaxValue whatever m_Mass holds, so code reading Mass
			// sees them as effectively immovable.
			get { return IsStatic ? FpValue.MaxValue : m_Mass; }
			set
			{
				// Negative input is clamped to zero, and zero mass sets every derived value to
				// zero instead of dividing by zero.
				m_Mass = FpMath.Max(value, FpValue.zero);
				if (m_Mass == FpValue.zero)
				{
					m_InverseMass = FpValue.zero;
					m_Inertia = FpValue.zero;
					m_InverseInertia = FpValue.zero;
				}
				else
				{
					// This reads the Mass getter, so a static body gets one / MaxValue here rather
					// than 1/m_Mass. For a dynamic body with mass 2 and the base inertia of one,
					// inverse mass is 0.5 and inverse inertia is 1.
					m_InverseMass = FpValue.one / Mass;
					m_Inertia = CalculateInertia(m_Mass);
					m_InverseInertia = FpValue.one / m_Inertia;
				}
			}
		}

		/// <summary>
		/// Gets 1/mass
		/// </summary>
		public FpValue InverseMass
		{
			get
			{
				// m_InverseMass is not serialized and starts at zero, so the first read re-runs
				// the setter with the stored mass to fill the derived values. For a zero-mass body
				// the result stays zero, so this recomputes on every read.
				if (m_InverseMass == FpValue.zero)
					Mass = m_Mass;
				return m_InverseMass;
			}
		}

		/// <summary>
		/// Gets 1/inertia
		/// </summary>
		public FpValue InverseInertia
		{
			get
			{
				// Static bodies report zero inverse inertia regardless of the stored value.
				if (IsStatic)
					return FpValue.zero;
				return m_InverseInertia;
			}
		}

		/// <summary>
		/// Gets inertia
		/// </summary>
		public FpValue Inertia
		{
			get { return m_Inertia; }
		}

		/// <summary>
		/// Determinant immovability.
		/// </summary>
		public bool IsStatic
		{
			get { return m_IsStatic; }
			set { m_IsStatic = value; }
		}

		/// <summary>
		/// Gets the is trigger.
		/// </summary>
		public bool IsTrigger { get { return m_IsTrigger; } }

		/// <summary>
		/// Velocity.
		/// </summary>
		public FpVector2 Velocity
		{
			get { return m_Velocity; }
			set {
				// The clamp applies only when a positive maximum is set, and it compares squared
				// lengths. With a maximum of 5, input (6,8) has length 10 and becomes (0.6,0.8)*5
				// = (3,4).
				if (m_MaximumSpeed > 0 && value.sqrMagnitude > m_MaximumSpeed * m_MaximumSpeed)
					m_Velocity = value.normalized * m_MaximumSpeed;
				else
					m_Velocity = value;
			}
		}

		/// <summary>
		/// Speed.
		/// </summary>
		public FpValue Speed
		{
			get
			{
				// The velocity magnitude is scaled by the manager's TimeStep, giving distance per
				// step; it is zero when no manager exists.
				return SingletonMonoBehaviour<PhysicsManager>.Instance != null
					? Velocity.magnitude * SingletonMonoBehaviour<PhysicsManager>.Instance.TimeStep
					: FpValue.zero;
			}
		}

		protected Color GizmoColour
		{
			get
			{
				// Colour priority is trigger, then static, then the active-trigger colour while
				// any trigger is current, then the red default. It is gray when there is no editor
				// manager instance.
				if (SingletonMonoBehaviour<PhysicsManager>.EditorInstance != null)
				{
					if (IsTrigger)
						return SingletonMonoBehaviour<PhysicsManager>.EditorInstance.TriggerColour;
					else if (IsStatic)
						return SingletonMonoBehaviour<PhysicsManager>.EditorInstance.StaticColour;
					else
						return m_CurrentTriggers != null && m_CurrentTriggers.Count > 0
							? SingletonMonoBehaviour<PhysicsManager>.EditorInstance.TriggerActiveColour
							: m_GizmoColour;
				}
				return Color.gray;
			}
		}

		public FpValue AngularVelocity
		{
			get { return m_AngularVelocity; }
			set { m_AngularVelocity = value; }
		}

		public virtual FpValue LinearDrag
		{
			// Without a material, linear drag and both frictions default to zero, while angular
			// drag and restitution default to one.
			get { return m_PhysicsMaterial == null ? FpValue.zero : m_PhysicsMaterial.LinearDrag; }
		}

		public FpValue AngularDrag
		{
			get { return m_PhysicsMaterial == null ? FpValue.one : m_PhysicsMaterial.AngularDrag; }
		}

		public FpValue Restitution
		{
			get { return m_PhysicsMaterial == null ? FpValue.one : m_PhysicsMaterial.Restitution; }
		}

		public FpValue StaticFriction
		{
			get { return m_PhysicsMaterial == null ? FpValue.zero : m_PhysicsMaterial.StaticFriction; }
		}

		public FpValue DynamicFriction
		{
			get { return m_PhysicsMaterial == null ? FpValue.zero : m_PhysicsMaterial.DynamicFriction; }
		}

		public FuzzyPhysicsMaterial PhysicsMaterial { get { return m_PhysicsMaterial; } }

		public PhysicsManager.eCollisionMode CollisionMode { get { return m_CollisionMode; } }
		#endregion Public Interfaces

		#region inspector references
		[SerializeField] private FpValue m_Mass = FpValue.one;
		[SerializeField] private FpVector2 m_Velocity;
		[SerializeField] private FpValue m_AngularVelocity = FpValue.zero;
		[SerializeField] private FpValue m_MaximumSpeed;
		[SerializeField] private bool m_IsStatic;
		[SerializeField] private bool m_IsTrigger;
		[SerializeField] private bool m_LockRotation;


		/// <summary>
		/// The current collision mode.
		/// </summary>
		[SerializeField] protected PhysicsManager.eCollisionMode m_CollisionMode;

		/// <summary>
		/// The physics material.
		/// </summary>
		[SerializeField] private FuzzyPhysicsMaterial m_PhysicsMaterial;
		#endregion inspector references

		#region Cached Transform Information
		/// <summary>
		/// The physics-space pose is kept separately from the transform. The setters raise
		/// m_UpdateTransform, and RefreshTransform clears it.
		/// </summary>
		[SerializeField, HideInInspector] private FpVector2 m_Position;
		[SerializeField, HideInInspector] private FpValue m_Rotation;
		[SerializeField, HideInInspector] private bool m_UpdateTransform;
		#endregion Cached Transform Information

		#region Body Variables
		private BodyShape m_BodyShape;
		private FpValue m_Inertia;
		private FpValue m_InverseInertia;
		private FpVector2 m_ForceAccum;
		private FpValue m_TorqueAccum;
		private FpValue m_InverseMass;
		/// <summary>
		/// The pose from before the latest fixed step, used as the start point for interpolation.
		/// </summary>
		private FpVector2 m_PreviousPosition;
		private FpValue m_PreviousRotation;
		#endregion Body Variables

		#region Collision-Trigger Variables
		/// <summary>
		/// m_PrevTriggers and m_CurrentTriggers are swapped every frame rather than reallocated.
		/// </summary>
		private List<PhysicsBody> m_PrevTriggers;
		private List<PhysicsBody> m_CurrentTriggers;
		/// <summary>
		/// Holds the bodies resolved against this frame, filled by both notify methods and cleared
		/// in SimulationFrameStart.
		/// </summary>
		private List<PhysicsBody> m_ResolvedBodies;
		#endregion Collision-Trigger Variables

		#region Editor-Only Variables
		private Color m_GizmoColour = Color.red;
		#endregion Editor-Only Variables

		#region Monobehaviour Methods
		/// <summary>
		/// Start this instance.
		/// </summary>
		protected virtual void Start()
		{
			m_PrevTriggers = new List<PhysicsBody>();
			m_CurrentTriggers = new List<PhysicsBody>();
			m_ResolvedBodies = new List<PhysicsBody>();
			RegisterPhysicsBody();
		}

		/// <summary>
		/// On late update, refresh the unity transform with the updated physics transform.
		/// </summary>
		protected virtual void LateUpdate()
		{
			RefreshTransform();
		}

		public void FuzzyPhysicsFixedUpdate(PhysicsManager lPhysicsManager, FpValue lDt)
		{
			// The snapshot is taken before the subclass step runs, so interpolation blends from
			// the pose before this step.
			m_PreviousPosition = m_Position;
			m_PreviousRotation = m_Rotation;
			OnFuzzyPhysicsFixedUpdate(lPhysicsManager, lDt);
		}

		protected virtual void OnFuzzyPhysicsFixedUpdate(PhysicsManager lPhysicsManager, FpValue lDt)
		{
		}

		public void UpdateUnityTransforms(PhysicsManager lPhysicsManager, FpValue lInterpolationStep)
		{
			// A step of 0 gives the previous position and 1 gives the current one. With previous
			// (0,0), current (4,0) and a step of 0.25, the result is (1,0).
			FpVector2 l_lerpedPosition = m_Position * lInterpolationStep + m_PreviousPosition * (FpValue.one - lInterpolationStep);
			FpValue l_previousRotationInDegrees = FpMath.RadiansToDegrees(m_PreviousRotation);
			FpValue l_rotationInDegrees = FpMath.RadiansToDegrees(m_Rotation);
			
			// Both angles are converted from radians to degrees first, because Mathf.LerpAngle
			// works in degrees and takes the short way across the 360 wrap.
			float l_lerpedAngle = Mathf.LerpAngle(
				l_previousRotationInDegrees.FloatValue,
				l_rotationInDegrees.FloatValue,
				lInterpolationStep.FloatValue);
			
			Vector3 l_lerpedWorldPosition = PhysicsUtils.ToWorldVector(l_lerpedPosition);
			// The world height is kept from the existing transform, and only the Y euler angle is
			// driven by physics.
			l_lerpedWorldPosition.y = transform.position.y;
			
			transform.position = l_lerpedWorldPosition;
			transform.rotation = Quaternion.Euler(
				transform.eulerAngles.x,
				l_lerpedAngle,
				transform.eulerAngles.z
			);
			
			OnUpdateUnityTransforms(lPhysicsManager, lInterpolationStep);
		}

		protected virtual void OnUpdateUnityTransforms(PhysicsManager lPhysicsManager, FpValue lInterpolationStep)
		{
		}

		/// <summary>
		/// On destroy.
		/// </summary>
		protected virtual void OnDestroy()
		{
			// Removal is skipped when no manager instance exists.
			if (SingletonMonoBehaviour<PhysicsManager>.Instance != null)
				SingletonMonoBehaviour<PhysicsManager>.Instance.RemoveBody(this);
		}
		#endregion Monobehaviour Methods

		#region Body Methods
		public void ApplyForce(FpVector2 force)
		{
			m_ForceAccum += force;
		}

		public void ApplyTorque(FpValue torque)
		{
			m_TorqueAccum += torque;
		}

		/// <summary>
		/// ApplyForce and ApplyTorque sum into these until this clears them.
		/// </summary>
		public void ZeroAccumulators()
		{
			m_ForceAccum = FpVector2.zero;
			m_TorqueAccum = FpValue.zero;
		}

		protected void SetBodyShape(BodyShape lNewBodyShape)
		{
			m_BodyShape = lNewBodyShape;
		}

		/// <summary>
		/// This is a linear scan by reference, so its cost grows with the number of bodies resolved
		/// this frame.
		/// </summary>
		internal bool HasResolvedAgainstBody(PhysicsBody lOther)
		{
			for (int l_counter = 0; l_counter < m_ResolvedBodies.Count; ++l_counter)
			{
				if (m_ResolvedBodies[l_counter] == lOther)
					return true;
			}
			return false;
		}
		#endregion Body Methods

		#region Collision-Trigger Methods
		internal void SimulationFrameStart()
		{
			// Exit
			if (m_PrevTriggers.Count > 0)
			{
				// Any previous trigger not found among the current ones has ended, and gets
				// OnFuzzyPhysicsTriggerExit. The check is a nested loop over both lists.
				for (int l_prev_counter = 0; l_prev_counter < m_PrevTriggers.Count; ++l_prev_counter)
				{
					// True means the body was not found this frame, so it has left.
					bool l_has_exited = true;

					for (int l_current_counter = 0; l_current_counter < m_CurrentTriggers.Count; ++l_current_counter)
					{
						if (m_CurrentTriggers[l_current_counter] == m_PrevTriggers[l_prev_counter])
						{
							l_has_exited = false;
							break;
						}
					}

					if (l_has_exited)
						BroadcastMessage("OnFuzzyPhysicsTriggerExit", m_PrevTriggers[l_prev_counter], SendMessageOptions.DontRequireReceiver);
				}
			}

			// Swap collections, the current triggers become the previous ones and the old list is reused empty
			List<PhysicsBody> l_pointer = m_PrevTriggers;
			// The swap reuses the old previous list as the new, emptied current list, avoiding a
			// new allocation each frame.
			m_PrevTriggers = m_CurrentTriggers;
			m_CurrentTriggers = l_pointer;
			m_CurrentTriggers.Clear();

			m_ResolvedBodies.Clear();
		}

		internal void NotifyOfCollision(PhysicsBody lOther)
		{
			// m_ResolvedBodies is only created in Start, so a collision reported before then is
			// still broadcast but not recorded.
			if (m_ResolvedBodies != null)
				m_ResolvedBodies.Add(lOther);

			BroadcastMessage("OnFuzzyPhysicsCollision", lOther, SendMessageOptions.DontRequireReceiver);
		}

		internal void NotifyOfTrigger(PhysicsBody lOther)
		{
			// NotifyOfTrigger has no null check, so it relies on Start having allocated these
			// lists.
			m_ResolvedBodies.Add(lOther);

			m_CurrentTriggers.Add(lOther);

			bool l_was_previously_triggered = false;
			for (int l_counter = 0; l_counter < m_PrevTriggers.Count; ++l_counter)
			{
				if (m_PrevTriggers[l_counter] == lOther)
				{
					l_was_previously_triggered = true;
					break;
				}
			}

			// Stay versus enter is decided solely by whether lOther was in the previous frame's
			// trigger list.
			if (l_was_previously_triggered)
				BroadcastMessage("OnFuzzyPhysicsTriggerStay", lOther, SendMessageOptions.DontRequireReceiver);
			else
				BroadcastMessage("OnFuzzyPhysicsTriggerEnter", lOther, SendMessageOptions.DontRequireReceiver);
		}
		#endregion Collision-Trigger Methods

		#region Abstract Methods
		/// <summary>
		/// Subclasses that do not override this get an inertia of one.
		/// </summary>
		protected virtual FpValue CalculateInertia(FpValue mass)
		{
			return FpValue.one;
		}
		#endregion Abstract Methods

		#region Physics Manager Methods
		/// <summary>
		/// If in play mode, will add this physcis body to the manager
		/// </summary>
		public void RegisterPhysicsBody()
		{
			// Without a manager instance, m_PhysicsID keeps its serialized value.
			if (SingletonMonoBehaviour<PhysicsManager>.Instance != null)
			{
				m_PhysicsID = SingletonMonoBehaviour<PhysicsManager>.Instance.AddBody(this);
			}
		}
		#endregion Physics Manager Methods

		#region Transformation Methods
        public void RefreshTransform()
        {
            Vector3 l_worldPosition = PhysicsUtils.ToWorldVector(Position);
            l_worldPosition.y = transform.position.y;
            transform.position = l_worldPosition;
            // This snaps to the current pose without interpolation, converting the radian rotation
            // to degrees, and clears the pending-update flag.
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, Mathf.Rad2Deg * m_Rotation.FloatValue, transform.eulerAngles.z);
            m_UpdateTransform = false;
        }
        #endregion Transformation Methods

        /// <summary>
        /// The base shape reports no ray hits, returning an empty array.
        /// </summary>
        internal virtual FuzzyPhysics.RayHit[] GetIntersections(FpVector2 lRayOrigin, FpVector2 lRayDirection) { return new FuzzyPhysics.RayHit[0]; }
	}
}
