/*
 * A trail point that also drifts by RandomVec times deltaTime after each base update.
 */
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
	public class SmokeTrailPoint : PCTrailPoint
	{
		public Vector3 RandomVec;
		
		public override void Update (float deltaTime)
		{
			base.Update (deltaTime);
			
			//move along a random direction
			Position += RandomVec * deltaTime;
		}
	}
}
