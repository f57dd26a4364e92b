using UnityEngine;

namespace BrivaRo.Physics2D
{
	/// <summary>
	/// Axis-aligned box. Rotation is not used for its bounds, so a rotated box keeps an unrotated
	/// collider.
	/// </summary>
	public class PhysicsBox : PhysicsBody
	{
		/// <summary>
		/// The size of the box along its local axes.
		/// </summary>
		[SerializeField] FpVector2 m_Size;

		// The twelfth-ing constant
		private static readonly FpValue TWELVE = FpValue.Create(12);

		/// <summary>
		/// Gets or sets the size of the box.
		/// </summary>
		public FpVector2 Size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		/// <summary>
		/// Gets the AABB the box.
		/// </summary>
		public AABB PhysicsCollider
		{
			get
			{
				FpVector2 sizeHalved = m_Size * FpValue.half;
				FpVector2 min = new FpVector2(Position.x - sizeHalved.x, Position.y - sizeHalved.y);
				FpVector2 max = new FpVector2(Position.x + sizeHalved.x, Position.y + sizeHalved.y);

				return new AABB(min, max);
			}
		}

		public override AABB Bounds { get { return PhysicsCollider; } }

		protected override void Start()
		{
			base.Start();
			SetBodyShape(BodyShape.Box);
		}

		protected override FpValue CalculateInertia (FpValue mass)
		{
			// Rectangle inertia is m(w²+h²)/12. For mass 1 and size 2×2 that gives 8/12 ≈ 0.667.
			// It is computed when Mass is set, so changing Size later leaves inertia stale until
			// Mass is set again.
			FpValue inertia = mass * (Size.x * Size.x + Size.y * Size.y) / TWELVE;
			return inertia;
		}

		/// <Summary>
		/// Finding the collider of the body each time it's requested ensures that
		/// it's always up to date.
		/// </Summary>
		private void OnDrawGizmos()
		{
			PhysicsUtils.DrawAABB(PhysicsCollider, GizmoColour);
		}
	}
}
