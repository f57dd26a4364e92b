/*
 * Holds a Unity asset of five physics coefficients (linear and angular drag, restitution, static
 * and dynamic friction), each with a default, and clamps any value assigned through its properties
 * to zero or above.
 */
using UnityEngine;

using UnityUtils=UnityEngine.Vector3;

namespace BrivaRo.Physics2D
{
	/// <summary>
	/// Physics material. Contains properties pertaining to physics.
	/// </summary>
	[CreateAssetMenu (fileName="FFPhysicsMaterial.asset",menuName="FuzzyPhysics/Physics Material")]
	public class FuzzyPhysicsMaterial : ScriptableObject
	{
		/// <summary>
		/// Defaults: linear drag and restitution start at one, angular drag at zero, and both
		/// frictions at one half.
		/// </summary>
		[SerializeField,TooltipAttribute("How much drag to apply for linear velocity.")]
		private FpValue m_LinearDrag = FpValue.one;

		[SerializeField,TooltipAttribute("How much drag to apply for angular velocity.")]
		private FpValue m_AngularDrag = FpValue.zero;

		[SerializeField,TooltipAttribute("When colliding with another object, restitution says how much it'll 'bounce' after the collision.")]
		private FpValue m_Restitution = FpValue.one;

		[SerializeField,TooltipAttribute("When trying to move an object resting on another object (sliding), static friction will try to resist that movement.")]
		private FpValue m_StaticFriction = FpValue.half;

		[SerializeField,TooltipAttribute("Similar to static friction, dynamic friction takes over when objects are moving against each other (sliding).")]
		private FpValue m_DynamicFriction = FpValue.half;

		public FpValue LinearDrag
		{
			get
			{
				return m_LinearDrag;
			}
			// Inspector edits write the serialized field directly and skip this setter, so the
			// clamp covers only assignments made from code.
			set
			{
				// Max keeps the value non-negative: assigning -0.3 stores zero, while positive
				// values pass unchanged; the other four setters follow the same rule.
				m_LinearDrag = FpMath.Max(value,FpValue.zero);
			}
		}

		public FpValue AngularDrag
		{
			get
			{
				return m_AngularDrag;
			}
			set
			{
				m_AngularDrag = FpMath.Max(value,FpValue.zero);
			}
		}

		public FpValue Restitution
		{
			get
			{
				return m_Restitution;
			}
			set
			{
				m_Restitution = FpMath.Max(value,FpValue.zero);
			}
		}

		public FpValue StaticFriction
		{
			get
			{
				return m_StaticFriction;
			}
			set
			{
				m_StaticFriction = FpMath.Max(value,FpValue.zero);
			}
		}

		public FpValue DynamicFriction
		{
			get
			{
				return m_DynamicFriction;
			}
			set
			{
				m_DynamicFriction = FpMath.Max(value,FpValue.zero);
			}
		}
	}
}
