/*
 * Drives the match camera: the user pans it by dragging on the floor, with a fling that coasts to
 * rest; it zooms out while a drag target and the input are both near a screen side; and ball
 * collisions can make it follow the ball. InternalUpdate runs each frame and picks the pan path or
 * the auto-zoom path. It then eases the size toward a target size that both paths and
 * EncompassPositions set. Collision events are subscribed in BeginUse once the physics manager
 * exists, and removed in EndUse.
 */
using System.Collections;

using BrivaRo.Physics2D;
using UnityEngine;

public class CameraBehaviour_MatchCam : CameraBehaviour_FollowCam
{
	/// <summary>
	/// Floor point under the input when the current drag began; drag offsets are measured from it.
	/// </summary>
	private Vector3 m_PrevPosInWorld;
	private Coroutine m_ResetRoutine;
	private bool m_Dragging;
	private int m_PrevTouchCount;
	/// <summary>
	/// While dragging, this is the last frame's world offset; after Fling it is a velocity in units
	/// per second that decays as the camera coasts.
	/// </summary>
	private Vector3 m_PanVelocity = new Vector3 ();

	/// <summary>
	/// Count of outstanding block requests; input handling runs only while it is zero.
	/// </summary>
	private int m_BlockLevel;
    private float m_TargetOrthographicSize;
	/// <summary>
	/// Size to return to whenever no drag target is active; set by ResetTargetSize and
	/// EncompassPositions.
	/// </summary>
	private float m_LastAutoSize;

	private bool m_Flipped;
	private bool m_StartFlipped;

	[Header("Match Cam General")]
	[SerializeField, Tooltip("Enable/disable auto-focus requests when it is not your turn (Only specified here, must be checked/respected at point of call)")]
	private bool m_AllowAutoFocus = true;

	public bool UserControlActive
	{
		get { return m_Dragging; }
	}

	public bool AllowAutoFocus { get { return m_AllowAutoFocus; } }
	public bool IsFlipped { get { return m_Flipped; } }
	public bool StartFlipped 
    {
        get { return m_StartFlipped; }
        set { m_StartFlipped = value; }
    }

    [Header("Drag")]
    [SerializeField, Tooltip("Allow single finger dragging on device (setting to false means pan will only respond when two or more fingers are active")]
    private bool m_SingleFingerDrag = false;
    [SerializeField, Tooltip("Maximum velocity in units per second for the camera fling.")]
    private float m_MaxPanSpeed;
    [SerializeField, Tooltip("Drag value used to slow down the camera when flung.")]
    private float m_Drag;

    [Header("Zoom")]
	[SerializeField, Tooltip("Speed at which the camera zooms out when auto-zooming for input near screen edge.")]
	private float m_ZoomSpeed;
	[SerializeField, Tooltip("Min (x) and Max (y) range for the camera zoom")]
	private Vector2 m_ZoomRange;
	[SerializeField, Tooltip("Padding value used to add a little extra room when trying to resize the camera to fit two points in the scene.")]
	private float m_AutoEncompassPadding;
	[SerializeField, Tooltip("Offset along the X axis to apply when setting the position during the encompass points action (To account for camera angle.)")]
	private float m_AutoEncompassOffset;
	[SerializeField, Tooltip("Normalized viewport rect specifying the position in viewport space that a point must be within to be considered 'on-screen'.")]
	private Rect m_NormalizedView;
	[SerializeField, Tooltip("NJormalized distance from edge of screen that input mmust be within to qualify for needing auto-zoom.")]
	private float m_AutoZoomInputEdge;
	[SerializeField, Tooltip("Normalized distance from edge of screen that a player must be within to qualify for needing auto-zoom.")]
	private float m_AutoZoomPlayerEdge;
	
	public override void BeginUse()
	{
		if (FirstUse)
        {
            // Read before base.BeginUse, which clears the first-use flag; the follow offset starts
            // as the behaviour's world position.
            m_FollowOffset = transform.position;
        }
        
		SingletonMonoBehaviour<CameraController>.Instance.SkipTransition = true;
		base.BeginUse();

		// Flips only when the current state differs from StartFlipped, so the camera ends up
		// matching it.
		if ((m_StartFlipped && !m_Flipped) || (!m_StartFlipped && m_Flipped))
        {
			FlipCamera();
        }

		// Started after base.BeginUse activates the object, since a coroutine cannot start on an
		// inactive one.
		StartCoroutine(RegisterPhysics());

		ResetTargetSize();
		m_BlockLevel = 0;
	}

	public override void EndUse()
	{
		SingletonMonoBehaviour<PhysicsManager>.Instance.Events.OnCollision -= PhysicsEvent_OnCollision;
		base.EndUse();
	}

	public override void InternalUpdate()
	{
		base.InternalUpdate();

		// With no drag controller or no active drag target, the size falls back to the last auto
		// size and the user can pan; with a target, panning stops and only auto-zoom runs.
		if (m_BlockLevel <= 0)
        {
			if (SingletonMonoBehaviour<DragInputController>.Instance == null ||
				SingletonMonoBehaviour<DragInputController>.Instance.ActiveTarget == null)
			{
				m_TargetOrthographicSize = m_LastAutoSize;
				NormalUpdate();
			}
			else
			{
				m_Dragging = false;
				AutoPanUpdate();
			}

			m_PrevTouchCount = Input.touchCount;
		}

		// Eases toward the target size; for example size 10, target 20 and deltaTime times
		// reaction speed 0.1 give 11 this frame. This runs even while blocked.
		if (Mathf.Abs(m_FieldOfView - m_TargetOrthographicSize) > 0.1f)
			m_FieldOfView = Mathf.Lerp(m_FieldOfView, m_TargetOrthographicSize, Time.deltaTime * m_ReactionSpeed);
	}

	public void FlipCamera()
	{
		m_Flipped = !m_Flipped;
		// Mirroring the follow offset on X and rotating 180 degrees about the world up axis
		// through the origin views the field from the other side.
		m_FollowOffset.x = m_FollowOffset.x * -1;

		transform.RotateAround(Vector3.zero, Vector3.up, 180.0f);
		SetTargetPosition(m_TargetPosition, true);
	}

	private void NormalUpdate()
	{
		Vector3 lInputPos = Vector3.zero;
		
		if (GetPanInput(out lInputPos))
		{
			Vector3 lWorldPos = Vector3.zero;
			
			// A change in finger count, or a touch starting or ending, ends the drag with a fling,
			// so a later frame grabs a fresh floor point.
			if (m_PrevTouchCount != Input.touchCount || StartOrEndOfTouch())
            {
				Fling();
            }
			else if (!m_Dragging)
			{
				// Starting a drag drops any follow target so the camera stays under user control.
				SetTarget(null);

				lWorldPos = Vector3.zero;
				m_Dragging = CastInputToWorld(lInputPos, out lWorldPos);

				if (m_Dragging)
				{
					m_PrevPosInWorld = lWorldPos;
				}
			}
			else
			{
				lWorldPos = Vector3.zero;
				if (CastInputToWorld(lInputPos, out lWorldPos))
				{
					// The offset from the grabbed floor point is subtracted from the target,
					// moving the camera against the drag.
					m_PanVelocity = lWorldPos - m_PrevPosInWorld;
					m_TargetPosition -= m_PanVelocity;
					SetTargetPosition(m_TargetPosition, true);
				}
			}
		}
		else if (m_Dragging)
		{
			Fling();
		}
		
		//If the camera has no target, it is not being dragged, and we have a velocity.. slow down the velocity.
		if (m_Target == null && !m_Dragging && m_PanVelocity.sqrMagnitude > 0.0f)
		{
			m_TargetPosition -= m_PanVelocity * Time.deltaTime;
			// Each frame the velocity loses the fraction m_Drag; with m_Drag 0.1, a speed of 10
			// becomes 9, then 8.1.
			m_PanVelocity = m_PanVelocity - m_PanVelocity * m_Drag;

			if (m_PanVelocity.sqrMagnitude < 0.001f)
				m_PanVelocity = Vector3.zero;

			SetTargetPosition(m_TargetPosition, true);
		}
	}

	private void AutoPanUpdate()
	{
		Vector3 lInputPos = Vector3.zero;
		
		// No auto-zoom happens once the drag controller reports maximum force, or when there is no
		// pan input.
		if (!SingletonMonoBehaviour<DragInputController>.Instance.IsAtMaxForce &&
			GetPanInput(out lInputPos))
		{
			Vector3 lScreenPercentage = SingletonMonoBehaviour<CameraController>.Instance.Camera.ScreenToViewportPoint(lInputPos);
			Vector3 lPlayerScreenPercentage = SingletonMonoBehaviour<CameraController>.Instance.Camera.WorldToViewportPoint(SingletonMonoBehaviour<DragInputController>.Instance.ActiveTarget.transform.position);
			
			// Both tests use viewport X only; with m_AutoZoomInputEdge 0.1, input at x 0.95
			// qualifies because 0.95 is at least 0.9.
			bool lOutOfInputRange = lScreenPercentage.x <= m_AutoZoomInputEdge || lScreenPercentage.x >= 1.0f - m_AutoZoomInputEdge;
			bool lPlayerInZoomRange = lPlayerScreenPercentage.x <= m_AutoZoomPlayerEdge || lPlayerScreenPercentage.x >= 1.0f - m_AutoZoomPlayerEdge;

			// Zoom only grows here, by m_ZoomSpeed per second up to the range maximum;
			// NormalUpdate restores m_LastAutoSize once the drag target is gone.
			if (lPlayerInZoomRange && lOutOfInputRange)
            {
				float lSizeChange = Time.deltaTime * m_ZoomSpeed;
				m_TargetOrthographicSize = Mathf.Clamp(m_TargetOrthographicSize + lSizeChange, m_ZoomRange.x, m_ZoomRange.y);
			}
		}
	}

	public void ResetTargetSize()
    {
		m_TargetOrthographicSize = m_LastAutoSize = m_ZoomRange.x;
    }

	private void Fling()
	{
		if (m_Dragging)
		{
			// Turns the last frame's offset into units per second, for example 0.2 units at
			// deltaTime 0.02 gives 10, then caps it at m_MaxPanSpeed.
			m_PanVelocity = m_PanVelocity * (1.0f / Time.deltaTime);
			
			if (m_PanVelocity.magnitude > m_MaxPanSpeed)
				m_PanVelocity = m_PanVelocity.normalized * m_MaxPanSpeed;
			
			m_Dragging = false;
		}
	}

	private bool StartOrEndOfTouch()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			if (Input.touches[i].phase == TouchPhase.Began || Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
				return true;
		}

		return false;
	}

	bool CastInputToWorld(Vector3 lInputPos, out Vector3 lWorldPos)
    {
		// Casts from Camera.main through the screen point and accepts only a hit on the floor
		// collider.
		RaycastingUtils.HitResult<Transform> lHit = RaycastingUtils.Instance.GetHitOnTarget(RaycastingUtils.Instance.FloorCollider.transform, Camera.main.ScreenPointToRay(lInputPos), 1);
        if (lHit != null)
		{
			lWorldPos = lHit.Hit.point;
			return true;
		}
		else
		{
			lWorldPos = Vector3.zero;
			return false;
		}
	}

	public void AddBlockingLevel()
	{
		m_BlockLevel ++;
	}

	public void RemoveBlockingLevel()
	{
		// Extra removals clamp at zero rather than going negative.
		m_BlockLevel = Mathf.Max(0, m_BlockLevel - 1);
	}

    private void PhysicsEvent_OnCollision(Intersection lIntersection)
    {
		// Ignored while the user is dragging; otherwise a ball collision makes the camera follow
		// the ball if auto-focus is allowed or the current player is local.
		if (!UserControlActive)
		{
			if (SingletonMonoBehaviour<MatchController>.Instance != null && SingletonMonoBehaviour<MatchController>.Instance.ActiveGame != null)
			{
				if (AllowAutoFocus || SingletonMonoBehaviour<MatchController>.Instance.ActiveGame.CurrentPlayer is PlayerLocal)
				{
					if (lIntersection.BodyA.body == SingletonMonoBehaviour<MatchController>.Instance.MatchBall || lIntersection.BodyB.body == SingletonMonoBehaviour<MatchController>.Instance.MatchBall)
						SetTarget(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.transform);
				}
			}
		}
    }

	private IEnumerator RegisterPhysics()
	{
		// Waits frame by frame for the physics manager, since BeginUse can run before it exists.
		while(SingletonMonoBehaviour<PhysicsManager>.Instance == null)
        {
			yield return null;
        }

		SingletonMonoBehaviour<PhysicsManager>.Instance.Events.OnCollision += PhysicsEvent_OnCollision;
	}


	public bool IsTransformWithinView(Camera lCamera, Transform lTarget)
	{
		return IsPositionWithinView(lCamera, lTarget.position);
	}

	public bool IsTransformWithinView(Camera lCamera, Transform lTarget, out Vector3 lViewportPos)
	{
		return IsPositionWithinView(lCamera, lTarget.position, out lViewportPos);
	}

	public bool IsPositionWithinView(Camera lCamera, Vector3 lPosition)
    {
		Vector3 lScreenPos = lCamera.WorldToViewportPoint(lPosition);
		return !m_NormalizedView.Contains(lScreenPos);
    }

	public bool IsPositionWithinView(Camera lCamera, Vector3 lPosition, out Vector3 lViewportPos)
	{
		lViewportPos = lCamera.WorldToViewportPoint(lPosition);
		return !m_NormalizedView.Contains(lViewportPos);
	}

	public void EncompassPositions(Vector3 lPositionA, Vector3 lPositionB)
	{
		SetTarget(null);

		Vector3 lDir = lPositionA - lPositionB;
		// Half the X distance plus padding: points at x 4 and -6 with padding 2 give (10 + 2) *
		// 0.5 = 6, before clamping to the zoom range.
		float lTargetSize = (Mathf.Abs(lDir.x) + m_AutoEncompassPadding) * 0.5f;

		m_TargetOrthographicSize = Mathf.Clamp(lTargetSize, m_ZoomRange.x, m_ZoomRange.y);

		float lPrev = m_FieldOfView;
		// The camera size is set to the target only for the viewport checks below, then set back
		// to the behaviour's current size.
		SingletonMonoBehaviour<CameraController>.Instance.Camera.orthographicSize = m_TargetOrthographicSize;

		Vector3 lCenterPoint;

		Vector3 lScreenSpaceA, lScreenSpaceB;
		if (IsPositionWithinView(SingletonMonoBehaviour<CameraController>.Instance.Camera, lPositionA, out lScreenSpaceA) || IsPositionWithinView(SingletonMonoBehaviour<CameraController>.Instance.Camera, lPositionB, out lScreenSpaceB))
		{
			lCenterPoint = Vector3.Lerp(lPositionA, lPositionB, 0.5f);
			lCenterPoint.y = 0;
			lCenterPoint.x -= m_AutoEncompassOffset;

			SetTargetPosition(lCenterPoint, false);
		}

		// Clearing velocity stops a coast from carrying the camera away from the framed points.
		m_PanVelocity = Vector3.zero;

		SingletonMonoBehaviour<CameraController>.Instance.Camera.orthographicSize = lPrev;
		m_LastAutoSize = m_TargetOrthographicSize;
	}
}
