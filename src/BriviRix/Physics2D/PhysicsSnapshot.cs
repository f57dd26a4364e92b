/*
 * Records each body of a physics manager, in the manager's order, together with its position,
 * linear velocity, rotation and angular velocity read at the moment of capture.
 */
using System.Collections.Generic;
using BriviRix.FixedMath;


namespace BriviRix.Physics2D
{
	public class PhysicsSnapshot
	{
		public struct BodyRecord
		{
			public PhysicsBody body;
			public FpVector2 position;
			public FpVector2 linearVelocity;
			public FpValue rotation;
			public FpValue angularVelocity;
		}
		
		/// <summary>
		/// Null on a snapshot built with the public constructor; only Capture assigns a list.
		/// </summary>
		public List<BodyRecord> Data { get; private set; }
		
		public PhysicsSnapshot()
		{
		}
		
		public static PhysicsSnapshot Capture(PhysicsManager physicsManager)
		{
			PhysicsSnapshot s = new PhysicsSnapshot();
			s.Data = new List<BodyRecord>();
			for (int j = 0; j < physicsManager.Bodies.Count; ++j)
			{
				s.Data.Add(
					new BodyRecord 
					{ body = physicsManager.Bodies[j],
						position = physicsManager.Bodies[j].Position, 
						linearVelocity = physicsManager.Bodies[j].Velocity,
						rotation = physicsManager.Bodies[j].Rotation,
						angularVelocity = physicsManager.Bodies[j].AngularVelocity}
				);
			}
				
			return s;
		}
	}
	
}
