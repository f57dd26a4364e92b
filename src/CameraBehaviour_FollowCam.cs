/*
 * Moves and turns a camera toward a target by per-frame linear interpolation, optionally clamped
 * inside a box collider's world bounds. SetTarget and SetTargetPosition set the goal, which is a
 * transform or a fixed point plus an offset, and can snap to it at once. InternalUpdate then eases
 * rotation and position toward that goal each frame, using m_ReactionSpeed * deltaTime as the lerp
 * fraction. The restriction mode decides whether the clamp applies to the target point before the
 * offset is added, or to the final camera position.
 */
using UnityEngine;
using FullInspector;

public class CameraBehaviour_FollowCam : CameraBehaviour
{
    public bool FollowPosition
    {
        set { m_FollowPosition = value; }
        get { return m_FollowPosition; }
    }

    public bool FollowRotation
    {
        set { m_FollowRotation = value; }
        get { return m_FollowRotation; }
    }
    
    /// <summary>
    /// RestrictCameraPosition clamps target plus offset; RestrictTargetPosition clamps only the
    /// target point, so the camera can sit outside the bounds by up to the offset.
    /// </summary>
    public enum eRestrictionMode
    {
        RestrictCameraPosition,
        RestrictTargetPosition,
    }

    /// <summary>
    /// A product above 1 with deltaTime is clamped by Lerp, so the camera reaches the goal that
    /// frame. For example, 30 at a deltaTime of 0.05 s gives 1.5.
    /// </summary>
    [SerializeField]
    [Tooltip("How quickly does the camera react to new targets or moving targets, this value will be used as a scalar to deltaTime during interpolation.")]
    protected float m_ReactionSpeed;

    [SerializeField]
    [Tooltip("Optional collider to specify restriction of target or camera positions.")]
    protected BoxCollider m_RestrictionBounds;

    [SerializeField]
    [Tooltip("Specifies if the RestrictionBounds should clamp the camera position or the target positions.")]
    private eRestrictionMode m_RestrictionMode;

    /// <summary>
    /// When this is null, position following keeps easing toward the last stored m_TargetPosition,
    /// which lets SetTargetPosition follow a fixed point.
    /// </summary>
    protected Transform m_Target;
    protected Vector3 m_FollowOffset;
    protected Vector3 m_TargetPosition;

    [Header("Restrictions")]
    [SerializeField]
    [Tooltip("Should camera look at specified target.")]
    protected bool m_FollowRotation = true;

    [SerializeField]
    [Tooltip("Should camera follow target based on a position offset.")]
    protected bool m_FollowPosition = true;

    public override void InternalUpdate()
    {
        base.InternalUpdate();

        if (m_Target != null && m_FollowRotation)
        {
            // Linear Rotation Follow.
            Quaternion lLookDirection = Quaternion.LookRotation(m_Target.position - transform.position, Vector3.up);
            // Rotation aims at the target's raw position, ignoring both the follow offset and the
            // restriction bounds.
            transform.rotation = Quaternion.Lerp(transform.rotation, lLookDirection, m_ReactionSpeed * Time.deltaTime);
        }

        // If position following is enabled, interpolate position.
        if (m_FollowPosition)
        {
            // If we have a valid target...
            if (m_Target != null)
            {
                // Update internal position from the target.
                m_TargetPosition = m_Target.position;
            }

            Vector3 lUpdatedPosition = transform.position;

            // Clamp Target Positions or Camera Position?
            if (m_RestrictionMode == eRestrictionMode.RestrictTargetPosition)
            {
                // Example with bounds x in [-5, 5], offset (3, 0, 0) and target x = 4. This branch
                // gives 4 + 3 = 7, while the other branch gives Clamp(7) = 5.
                lUpdatedPosition = ClampToBounds(m_TargetPosition) + m_FollowOffset;
            }
            else
            {
                lUpdatedPosition = ClampToBounds(m_TargetPosition + m_FollowOffset);
            }
            
            // Linear Interpolation for simple follow.
            transform.position = Vector3.Lerp(transform.position, lUpdatedPosition, m_ReactionSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Passing null clears the target but keeps the stored position, so the camera keeps easing
    /// toward the last point.
    /// </summary>
    public void SetTarget(Transform lTarget, bool lImmediate = false )
    {
        m_Target = lTarget;
        
        if(m_Target != null)
        {
            SetTargetPosition(m_Target.position, lImmediate);
        }
    }

    /// <summary>
    /// The offset is set first so that an immediate snap inside SetTarget already uses it.
    /// </summary>
    public void SetTarget(Transform lTarget, Vector3 lPositionOffset, bool lImmediate = false )
    {
        m_FollowOffset = lPositionOffset;
        SetTarget(lTarget, lImmediate);
    }

    /// <summary>
    /// In RestrictTargetPosition mode the point is clamped here and again in InternalUpdate;
    /// clamping twice gives the same result.
    /// </summary>
    public void SetTargetPosition(Vector3 lTargetPos, bool lImmediate = false )
    {
        if (m_RestrictionMode == eRestrictionMode.RestrictTargetPosition)
        {
            m_TargetPosition = ClampToBounds(lTargetPos);
        }
        else
        {
            m_TargetPosition = lTargetPos;
        }

        // Immediate snaps to the goal instead of easing. The rotation snap reads m_Target, so it
        // is skipped when no target is assigned.
        if(lImmediate)
        {
            if(m_FollowPosition)
            {
                if(m_RestrictionMode == eRestrictionMode.RestrictTargetPosition)
                {
                    // m_TargetPosition is already clamped above, so only the offset is added; this
                    // is the same goal InternalUpdate eases toward.
                    transform.position = m_TargetPosition + m_FollowOffset;
                }
                else
                {
                    transform.position = ClampToBounds(m_TargetPosition + m_FollowOffset);
                }
            }

            if(m_FollowRotation && m_Target != null)
            {
                // Aims from the position just snapped above, so position must be set before
                // rotation for the aim to match.
                transform.rotation = Quaternion.LookRotation(m_Target.position - transform.position, Vector3.up);
            }
        }
    }

    public void SetTargetPosition(Vector3 lTargetPos, Vector3 lOffset, bool lImmediate = false )
    {
        m_FollowOffset = lOffset;
        SetTargetPosition(lTargetPos, lImmediate);
    }

    /// <summary>
    /// Clamps each axis to the collider's world-space bounds; without a collider the point is
    /// returned unchanged.
    /// </summary>
    private Vector3 ClampToBounds(Vector3 lPosition)
    {
        // Clamp the position to the restriction bounds if any.
        if (m_RestrictionBounds != null)
        {
            lPosition.x = Mathf.Clamp(lPosition.x, m_RestrictionBounds.bounds.min.x, m_RestrictionBounds.bounds.max.x);
            lPosition.z = Mathf.Clamp(lPosition.z, m_RestrictionBounds.bounds.min.z, m_RestrictionBounds.bounds.max.z);
            lPosition.y = Mathf.Clamp(lPosition.y, m_RestrictionBounds.bounds.min.y, m_RestrictionBounds.bounds.max.y);
        }

        return lPosition;
    }
}
