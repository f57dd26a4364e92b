using UnityEngine;

namespace BrivaRo.Physics2D
{
	/// <summary>
	/// Runs in edit mode, so Awake also fixes the collision mode on the component while editing.
	/// </summary>
	[ExecuteInEditMode]
	public class PhysicsPolygon : PhysicsBody
	{
		/// <summary>
		/// The target points of the polygon.
		/// </summary>
		[SerializeField] FpVector2[] m_Vertices;

		/// <summary>
		/// Whether a final line should be drawn to connect the last point to the first.
		/// </summary>
		[SerializeField] bool m_Closed = false;

		/// <summary>
		/// Gets the polygon placed at the body's position.
		/// </summary>
		public Polygon PhysicsCollider
		{
			get
			{
				// Vertices are offsets from Position. A new Polygon is built on every access,
				// including each Bounds read.
				return new Polygon(Position, m_Vertices, m_Closed);
			}
		}

		public override AABB Bounds { get { return PhysicsCollider.Bounds; } }

		public virtual void Awake()
		{
			// Polygons support only discrete collision. The serialized mode is overwritten, not
			// just ignored.
			if (CollisionMode == PhysicsManager.eCollisionMode.Continuous)
			{
				Debug.LogWarning("Continuous Collision mode not supported for PhysicsPolygon type, swapping to Discrete.");
				m_CollisionMode = PhysicsManager.eCollisionMode.Discrete;
			}
		}

		protected override void Start()
		{
			base.Start();
			SetBodyShape(BodyShape.Polygon);
		}
		
		/// <Summary>
		/// Finding the collider of the body each time it's requested ensures that
		/// it's always up to date.
		/// </Summary>
		private void OnDrawGizmos()
		{
			if (m_Vertices != null && m_Vertices.Length > 0)
				PhysicsUtils.DrawPolygon(PhysicsCollider, GizmoColour);
		}
	}
}
