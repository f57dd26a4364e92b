using UnityEngine;

namespace BrivaRo.Physics2D
{
	public class PhysicsCircle : PhysicsBody
	{
		/// <summary>
		/// The circle's radius.
		/// </summary>
		[SerializeField] private FpValue m_Radius;

		/// <summary>
		/// Gets or sets the circle's radius.
		/// </summary>
		public FpValue Radius
		{
            get { return m_Radius; }
            // Input is scaled by the MatchController's player scale and clamped at zero, so the
            // getter returns the scaled value. It requires a MatchController instance. The scale
            // goes through float, so a float conversion sits in the fixed-point path.
            set { m_Radius = FpMath.Max(FpValue.zero, value * SingletonMonoBehaviour<MatchController>.Instance.PlayerScale.FloatValue); }
		}

		public Circle PhysicsCollider { get { return new Circle(Position, m_Radius); } }

		public override AABB Bounds
		{
			get { return new AABB(Position.x - Radius, Position.y - Radius, Position.x + Radius, Position.y + Radius); }
		}

		protected override void Start()
		{
			base.Start();
			SetBodyShape(BodyShape.Circle);
		}

		protected override FpValue CalculateInertia (FpValue mass)
		{
			// Solid-sphere inertia is 2mr²/5. For mass 1 and radius 1 that gives 0.4. Like the
			// box, it is fixed when Mass is set.
			FpValue inertia = FpValue.Create(2) * mass * m_Radius * m_Radius / FpValue.Create(5);
			return inertia;
		}

		/// <Summary>
		/// Finding the collider of the body each time it's requested ensures that
		/// it's always up to date.
		/// </Summary>
		private void OnDrawGizmos()
		{
			PhysicsUtils.DrawCircle(PhysicsCollider, GizmoColour, Rotation, 32);
		}
	}
}
