/*
 * A follow camera that sits on replay anchors, taking each anchor's field of view override and
 * rotation permission.
 */
using UnityEngine;

/// <summary>
/// Camera used for a match's replay... far less focused.
/// </summary>
public class CameraBehaviour_Replay : CameraBehaviour_FollowCam
{
	private TweenPosition m_PositionTween;
	private float m_CurrentFovOverride;

	public override float FOV
	{
		get
		{
			// Zero means no override, so the base field of view applies.
			if (m_CurrentFovOverride > 0.0f)
				return m_CurrentFovOverride;

			return base.FOV;
		}
	}

	public override void BeginUse()
	{
		m_PositionTween = GetComponent<TweenPosition>();
		base.BeginUse();
	}

	public override void EndUse()
	{
		base.EndUse();
	}

	public void SetReplayPosition(ReplayCameraAnchor lAnchor, Transform lInitialTarget = null)
    {
		if (m_PositionTween != null)
        {
			// Disabled so the position tween cannot move the camera away from the anchor.
			m_PositionTween.enabled = false;
        }

		// Parented at zero local offset and rotation, the camera moves with the anchor.
		transform.parent = lAnchor.transform;
		transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;

		m_CurrentFovOverride = (lAnchor.OverrideFov ? lAnchor.Fov : 0.0f);
		m_FollowRotation = lAnchor.AllowRotation;

        if (lInitialTarget != null)
            SetTarget(lInitialTarget, true);
	}
}
