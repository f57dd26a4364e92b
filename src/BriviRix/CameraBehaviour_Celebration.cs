/*
 * Places the camera on an orbit around a puck each frame once SetActivePuck has supplied one, and
 * otherwise leaves the transform alone. BeginUse resets the orbit angle, InternalUpdate advances
 * it and derives position and aim from the puck, and EndUse drops the target. The target is
 * static, so every instance of this behaviour shares it.
 */
using UnityEngine;
using BriviRix.Visual;

namespace BriviRix
{
	/// <summary>
	/// Defines behaviour for the celebration camera routine.
	/// This camera orbits a puck, but only when a target has been set.
	/// </summary>
	[ExecuteInEditMode]
	public class CameraBehaviour_Celebration : CameraBehaviour
	{
		[SerializeField]
		[Tooltip("Height of the camera from the targets position.")]
		private float m_OrbitHeight = 3.25f;
		[SerializeField]
		[Tooltip("Height above the target position to focus the camera on.")]
		private float m_TargetHeight = 1.0f;
		[SerializeField]
		[Tooltip("Offsets the calculated orbit position for framing.")]
		private Vector3 m_FocusOffset = new Vector3(2.0f,1.5f,0f);
		[SerializeField]
		[Tooltip("Distance from target to orbit at.")]
		private float m_OrbitDistance = 10f;
		[SerializeField]
		[Tooltip("Speed of the orbit in degrees per second.")]
		private float m_OrbitSpeed = -5f;
		[SerializeField]
		[Tooltip("Initial angle on the y axis relative to a new target to start orbiting from.")]
		private float m_InitialOrientation = 50f;
		private float m_OrbitValue;
		private static Puck m_TargetPlayer	= null;

		public override void BeginUse()
		{
			base.BeginUse();

			m_OrbitValue = m_InitialOrientation;
		}

		public void SetActivePuck( Puck lActivePuck )
		{
			m_TargetPlayer = lActivePuck;
		}

		public override void EndUse()
		{
			m_TargetPlayer	= null;
			base.EndUse();
		}

		public override void InternalUpdate()
		{
			base.InternalUpdate();

			if( m_TargetPlayer != null )
			{
				// With the defaults (start 50, speed -5) the angle falls by 5 degrees each second
				// and reaches 0 after 10 seconds; it is never wrapped.
				m_OrbitValue += Time.deltaTime * m_OrbitSpeed;
	
				// By default the offset is 10 forward and 3.25 up, turned about Y by the orbit
				// angle and then by the puck's FootballerRotation, so the orbit follows the
				// footballer's facing.
				Vector3 _Offset = m_TargetPlayer.FootballerRotation * Quaternion.AngleAxis( m_OrbitValue, Vector3.up ) * ( (Vector3.forward * m_OrbitDistance) + (Vector3.up * m_OrbitHeight) );
				transform.position = _Offset + m_TargetPlayer.transform.position;
	
				transform.LookAt( m_TargetPlayer.transform.position + ( Vector3.up * m_TargetHeight ) );
				// Applied after LookAt and in the camera's own axes, so it shifts the view
				// sideways and up without re-aiming, leaving the target off centre.
				transform.position += transform.TransformVector( m_FocusOffset );
			}
		}

		public static void PlayCelebration( Transform lPlayer )
		{
			SingletonMonoBehaviour<CameraController>.Instance.BeginUse( "Celebration", false );
		}
	}
}
