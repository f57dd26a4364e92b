/*
 * Moves and turns the camera each frame towards a target transform or a fixed point, using Lerp
 * with the reaction speed times deltaTime so the motion eases in. SetTarget and SetTargetPosition
 * store that point, plus the offset in their overloads, and can snap the camera at once;
 * InternalUpdate then chases the point. An optional box collider clamps either the camera position
 * or the target point, chosen by the restriction mode.
 */
using UnityEngine;

namespace BriviRix
{
	/// <summary>
	/// Defines behaviour for a camera which smoothly follows a transform. Can also optionally follow with
	/// an offset value and should return back to the correct position when target is changed or moved.
	/// </summary>
	public class CameraBehaviour_FollowCam : CameraBehaviour
	{
		[HeaderAttribute( "Restrictions" )]

		[SerializeField]
		[Tooltip( "Should camera look at specified target." )]
		protected bool m_FollowRotation = true;
		[SerializeField]
		[Tooltip( "Should camera follow target based on a position offset." )]
		protected bool m_FollowPosition = true;
		public bool FollowPosition
		{
			get { return m_FollowPosition; }
			set { m_FollowPosition = value; }
		}
		public bool FollowRotation
		{
			get { return m_FollowRotation; }
			set { m_FollowRotation = value; }
		}

		[SerializeField]
		[Tooltip( "How quickly does the camera react to new targets or moving targets, this value will be used as a scalar to deltaTime during interpolation." )]
		protected float m_ReactionSpeed;
		[SerializeField]
		[Tooltip( "Optional collider to specify restriction of target or camera positions." )]
		protected BoxCollider m_RestrictionBounds;
		[SerializeField]
		[Tooltip( "Specifies if the RestrictionBounds should clamp the camera position or the target positions." )]
		private eRestrictionMode m_RestrictionMode;
		/// <summary>
		/// RestrictCameraPosition clamps target plus offset, so the camera stays inside the box;
		/// RestrictTargetPosition clamps only the target point and adds the offset afterwards, so
		/// the camera itself may leave the box.
		/// </summary>
		public enum eRestrictionMode
		{
			RestrictCameraPosition	= 0,
			RestrictTargetPosition
		}

		protected Transform m_Target;
		// No intended restrictions except MathUtil values
		protected Vector3 m_FollowOffset;
		// Current tween position.
		protected Vector3 m_TargetPosition;

		public override void InternalUpdate()
		{
			base.InternalUpdate();
			if( m_Target != null && m_FollowRotation )
			{
				Quaternion _Rotation = Quaternion.LookRotation( ( m_Target.position - transform.position ), Vector3.up );
				transform.rotation = Quaternion.Lerp( transform.rotation, _Rotation, ( m_ReactionSpeed * Time.deltaTime ) );
			}

			if( m_FollowPosition )
			{
				if( m_Target != null )
				{
					// Without a target, m_TargetPosition keeps the last value given to
					// SetTargetPosition, so the camera eases towards a fixed point.
					m_TargetPosition = m_Target.position;
				}
				Vector3 _LerpPos = transform.position;
				if( m_RestrictionMode == eRestrictionMode.RestrictTargetPosition )
				{
					_LerpPos = ClampToBounds( m_TargetPosition ) + m_FollowOffset;
				}
				else
				{
					_LerpPos = ClampToBounds( m_TargetPosition + m_FollowOffset );
				}
				transform.position = Vector3.Lerp( transform.position, _LerpPos, ( m_ReactionSpeed * Time.deltaTime ) );
			}
		}

		public void SetTarget( Transform lTarget, bool lImmediate = false )
		{
			m_Target = lTarget;
			// A null target keeps the previous m_TargetPosition and skips the snap.
			if( m_Target != null )
			{
				SetTargetPosition( m_Target.position, lImmediate );
			}
		}

		public void SetTarget( Transform lTarget, Vector3 lPositionOffset, bool lImmediate = false )
		{
			m_FollowOffset	= lPositionOffset;
			SetTarget( lTarget, lImmediate );
		}

		/// <summary>
		/// While a target is set, InternalUpdate overwrites this stored point with the target's
		/// position each frame, so a value passed here lasts only until then.
		/// </summary>
		public void SetTargetPosition( Vector3 lTargetPos, bool lImmediate = false )
		{
			if( m_RestrictionMode == eRestrictionMode.RestrictTargetPosition )
			{
				m_TargetPosition = ClampToBounds( lTargetPos );
			}
			else
			{
				m_TargetPosition = lTargetPos;
			}

			if( lImmediate )
			{
				if( m_FollowPosition)
				{
					if( m_RestrictionMode == eRestrictionMode.RestrictTargetPosition )
					{
						transform.position = m_TargetPosition + m_FollowOffset;
					}
					else
					{
						transform.position = ClampToBounds( m_TargetPosition + m_FollowOffset );
					}
				}


				if( m_Target != null && m_FollowRotation )
				{
					// Reads m_Target, so rotation is only snapped when a target is set. This includes
					// calls made through the position-only overloads.
					transform.rotation = Quaternion.LookRotation( ( m_Target.position - transform.position ), Vector3.up );
				}
			}
		}
		public void SetTargetPosition( Vector3 lTargetPos, Vector3 lOffset, bool lImmediate = false )
		{
			m_FollowOffset	= lOffset;
			SetTargetPosition( lTargetPos, lImmediate );
		}

		/// <summary>
		/// Clamps each axis to the collider's world-space bounds; without a collider the point is
		/// returned unchanged.
		/// </summary>
		private Vector3 ClampToBounds( Vector3 lPosition )
		{
			if( m_RestrictionBounds != null )
			{
				lPosition.x = Mathf.Clamp( lPosition.x, m_RestrictionBounds.bounds.min.x, m_RestrictionBounds.bounds.max.x );
				lPosition.z = Mathf.Clamp( lPosition.z, m_RestrictionBounds.bounds.min.z, m_RestrictionBounds.bounds.max.z );
				lPosition.y = Mathf.Clamp( lPosition.y, m_RestrictionBounds.bounds.min.y, m_RestrictionBounds.bounds.max.y );
			}
			return lPosition;
		}
	}
}
