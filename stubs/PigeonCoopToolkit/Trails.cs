// Stand-in for Pigeon Coop Toolkit's Better Trails (PigeonCoopToolkit.Effects.Trails): the trail components the
// game places and moves; nothing is drawn.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
	public class PCTrailPoint
	{
		public Vector3 Position;

		public virtual void Update(float deltaTime)
		{
		}
	}

	public abstract class TrailRenderer_Base : MonoBehaviour
	{
		public bool Emit = true;

		public void Translate(Vector3 t)
		{
		}
	}

	public class Trail : TrailRenderer_Base
	{
	}

	public class SmokePlume : TrailRenderer_Base
	{
		public Vector3 ConstantForce;
	}
}
