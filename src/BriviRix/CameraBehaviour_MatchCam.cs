/*
 * Drives the match camera once per frame through InternalUpdate on top of the inherited follow
 * behaviour. With no puck selected or the input released, touches or the mouse drag the floor
 * under them and a released drag keeps gliding; while a puck is aimed, the zoom widens when the
 * input and the puck both sit near a side edge. m_FieldOfView eases toward
 * m_TargetOrthographicSize, which EncompassPositions also sets to frame two points. Input is
 * skipped until SetInput supplies a source and while blocking levels are held, and PlayMatchEnd
 * replaces all of this with a curve-driven zoom.
 */
using System;
using UnityEngine;

namespace BriviRix
{
    public class CameraBehaviour_MatchCam : CameraBehaviour_FollowCam
    {
        #region Variables

        [Header("Drag")]
        [SerializeField]
        [Tooltip("Allow single finger dragging on device (setting to false means pan will only respond when two or more fingers are active")]
        private bool m_SingleFingerDrag;

        [SerializeField]
        [Tooltip("Maximum velocity in units per second for the camera fling.")]
        private float m_MaxPanSpeed;

        [SerializeField]
        [Tooltip("Drag value used to slow down the camera when flung.")]
        private float m_Drag;

        [Header("Zoom")]
        [SerializeField]
        [Tooltip("Speed at which the camera zooms out when auto-zooming for input near screen edge.")]
        private float m_ZoomSpeed;

        [SerializeField]
        [Tooltip("Min (x) and Max (y) range for the camera zoom")]
        private Vector2 m_ZoomRange;

        [SerializeField]
        [Tooltip("Padding value used to add a little extra room when trying to resize the camera to fit two points in the scene.")]
        private float m_AutoEncompassPadding;

        [SerializeField]
        [Tooltip("Offset along the X axis to apply when setting the position during the encompass points action (To account for camera angle.)")]
        private float m_AutoEncompassOffset;

        [SerializeField]
        [Tooltip("Normalized viewport rect specifying the position in viewport space that a point must be within to be considered 'on-screen'.")]
        private Rect m_NormalizedView;

        [SerializeField]
        [Tooltip("NJormalized distance from edge of screen that input mmust be within to qualify for needing auto-zoom.")]
        private float m_AutoZoomInputEdge;

        [SerializeField]
        [Tooltip("Normalized distance from edge of screen that a player must be within to qualify for needing auto-zoom.")]
        private float m_AutoZoomPlayerEdge;

		[Header("Match Cam General")]
		[SerializeField]
		[Tooltip("Enable/disable auto-focus requests when it is not your turn (Only specified here, must be checked/respected at point of call)")]
		private bool m_AllowAutoFocus = true;

        [Header("End Match")]
        [SerializeField]
        [Tooltip("FOV to tween to at the match end")]
        private float m_MatchEndZoom;

        [SerializeField]
        [Tooltip("Match End Zoom Curve")]
        private AnimationCurve m_MatchEndZoomCurve;

        [SerializeField]
        [Tooltip("Match End Time")]
        private float m_MatchEndTime;

        /// <summary>
        /// Floor point grabbed when a drag began; it stays fixed for the drag, so each frame the
        /// gap between the new hit and it is taken off the target position.
        /// </summary>
        private Vector3 m_PrevPosInWorld;
        private Coroutine m_ResetRoutine;
        private bool m_Dragging;
        private int m_PrevTouchCount;
        /// <summary>
        /// Per-frame floor displacement while dragging; Fling turns it into units per second.
        /// </summary>
        private Vector3 m_PanVelocity;
        /// <summary>
        /// Input runs only while this is zero; each AddBlockingLevel needs a matching
        /// RemoveBlockingLevel.
        /// </summary>
        private int m_BlockLevel;

        /// <summary>
        /// m_LastAutoSize is the last size chosen by EncompassPositions and is restored whenever
        /// aiming stops.
        /// </summary>
        private float m_TargetOrthographicSize;
        private float m_LastAutoSize;

        private bool m_Flipped;
        private bool m_StartFlipped;

        private Action m_OnComplete;

        private bool m_MatchEnd;
        private float m_MatchEndTimer;
        private float m_MatchEndFOV;

        private IMatchInput m_MatchInput;

        private GameObject m_SelectedPuck;

        #endregion
        #region Properties

        public bool UserControlActive { get { return m_Dragging; } }

		public bool AllowAutoFocus { get { return m_AllowAutoFocus; } }

        public bool IsFlipped { get { return m_Flipped; } }

        public bool StartFlipped
        {
            get { return m_StartFlipped; }
            set { m_StartFlipped = value; }
        }

        #endregion
        #region Functions

        public void PlayMatchEnd(Action lOnComplete)
        {
            m_OnComplete = lOnComplete;
            m_MatchEndTimer = 0.0f;
            m_MatchEnd = true;
            m_MatchEndFOV = m_FieldOfView;
        }

        public override void BeginUse()
        {
            if (FirstUse)
            {
                m_FollowOffset = transform.position;
            }

            // Set before base.BeginUse, which is where CameraController.Instance.BeginUse runs for
            // this camera.
            CameraController.Instance.SkipTransition = true;

            base.BeginUse();

            // True when exactly one flag is set, e.g. StartFlipped true and not yet flipped, so
            // one flip reaches the requested side.
            if (m_StartFlipped && !m_Flipped || !m_StartFlipped && m_Flipped)
            {
                FlipCamera();
            }

            ResetTargetSize();
            m_BlockLevel = 0;
            m_FieldOfView = m_ZoomRange.x;
        }

        public override void EndUse()
        {
            // Cleared so a later BeginUse does not resume an end-of-match zoom.
            m_MatchEnd = false;
            m_SelectedPuck = null;
            base.EndUse();
        }

        public override void InternalUpdate()
        {
            base.InternalUpdate();

            if (m_MatchEnd)
            {
                m_MatchEndTimer += Time.deltaTime;
                // For example, 1 second into a 2 second end evaluates the curve at 0.5; Mathf.Lerp
                // clamps the curve's output to 0..1.
                m_FieldOfView = Mathf.Lerp(m_MatchEndFOV, m_MatchEndZoom, m_MatchEndZoomCurve.Evaluate((1.0f / m_MatchEndTime) * m_MatchEndTimer));

                if (m_MatchEndTimer >= m_MatchEndTime && m_OnComplete != null)
                {
                    m_OnComplete();
                    m_OnComplete = null;
                }

                // Skips input and the easing below so they cannot fight the curve.
                return;
            }

            if (m_BlockLevel <= 0 && m_MatchInput != null)
            {
                // Released input or no selected puck means free panning, and any aiming zoom-out
                // falls back to the last encompass size; otherwise only auto-zoom runs.
                if (m_MatchInput.Released || m_SelectedPuck == null)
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

            // With size 10, target 14 and Time.deltaTime * m_ReactionSpeed of 0.1 the size becomes
            // 10.4; gaps of 0.1 or less are left alone.
            if (Mathf.Abs(m_FieldOfView - m_TargetOrthographicSize) > 0.1f)
            {
                m_FieldOfView = Mathf.Lerp(m_FieldOfView, m_TargetOrthographicSize, Time.deltaTime * m_ReactionSpeed);
            }
        }

        /// <summary>
        /// Half turn about the world vertical axis through the origin with the offset's x mirrored,
        /// then the current target is reapplied at once so the view lands on the other side without
        /// easing.
        /// </summary>
        public void FlipCamera()
        {
            m_Flipped = !m_Flipped;
            m_FollowOffset.x *= -1.0f;
            transform.RotateAround(Vector3.zero, Vector3.up, 180.0f);
            SetTargetPosition(m_TargetPosition, lImmediate: true);
        }

        private void NormalUpdate()
        {
            Vector3 inputPos = Vector3.zero;
            if (GetPanInput(out inputPos))
            {
                Vector3 posInWorld = Vector3.zero;
                // A changed finger count, or any touch beginning, ending or being canceled, ends
                // the drag so the averaged point cannot jump; the next steady frame grabs a fresh
                // floor point.
                if (m_PrevTouchCount != Input.touchCount || StartOrEndOfTouch())
                {
                    Fling();
                }
                else if (!m_Dragging)
                {
                    SetTarget(null, lImmediate: false);
                    posInWorld = Vector3.zero;
                    m_Dragging = CastInputToWorld(inputPos, out posInWorld);
                    if (m_Dragging) m_PrevPosInWorld = posInWorld;
                }
                else
                {
                    posInWorld = Vector3.zero;
                    if (CastInputToWorld(inputPos, out posInWorld))
                    {
                        m_PanVelocity = posInWorld - m_PrevPosInWorld;
                        // Moves the camera against the finger so the grabbed floor point stays
                        // under it.
                        m_TargetPosition -= m_PanVelocity;
                        SetTargetPosition(m_TargetPosition, lImmediate: true);
                    }
                }
            }
            else if (m_Dragging)
            {
                Fling();
            }

            if (m_Target == null && !m_Dragging && m_PanVelocity.sqrMagnitude > 0.0f)
            {
                m_TargetPosition -= m_PanVelocity * Time.deltaTime;
                // Each frame removes the fraction m_Drag, e.g. 0.1 keeps 90 percent; below a
                // squared length of 0.001 the glide stops.
                m_PanVelocity -= m_PanVelocity * m_Drag;

                if (m_PanVelocity.sqrMagnitude < 0.001f)
                {
                    m_PanVelocity = Vector3.zero;
                }

                SetTargetPosition(m_TargetPosition, lImmediate: true);
            }
        }

        /// <summary>
        /// While below maximum force, grows the target size by m_ZoomSpeed per second within
        /// m_ZoomRange when both input and puck are within their edge distance of a side, e.g. 0.1
        /// means viewport x at most 0.1 or at least 0.9.
        /// </summary>
        private void AutoPanUpdate()
        {
            Vector3 inputPos = Vector3.zero;
            if (!m_MatchInput.IsAtMaxForce && GetPanInput(out inputPos))
            {
                Vector3 playerViewport = CameraController.Instance.Camera.ScreenToViewportPoint(inputPos);
                Vector3 puckViewport = CameraController.Instance.Camera.WorldToViewportPoint(m_SelectedPuck.transform.position);
                bool inputNearScreenEdge = playerViewport.x <= m_AutoZoomInputEdge || playerViewport.x >= (1.0f - m_AutoZoomInputEdge);
                bool puckNearScreenEdge = puckViewport.x <= m_AutoZoomPlayerEdge || puckViewport.x >= (1.0f - m_AutoZoomPlayerEdge);
                if (puckNearScreenEdge && inputNearScreenEdge)
                {
                    float zoomAmount = Time.deltaTime * m_ZoomSpeed;
                    m_TargetOrthographicSize = Mathf.Clamp(m_TargetOrthographicSize + zoomAmount, m_ZoomRange.x, m_ZoomRange.y);
                }
            }
        }

        public void ResetTargetSize()
        {
            m_TargetOrthographicSize = m_LastAutoSize = m_ZoomRange.x;
        }

        /// <summary>
        /// For example, 0.2 units in a 0.02 second frame gives 10 units per second, cut to
        /// m_MaxPanSpeed with the direction kept; ending the drag lets the glide in NormalUpdate
        /// run.
        /// </summary>
        private void Fling()
        {
            if (m_Dragging)
            {
                m_PanVelocity = m_PanVelocity * (1.0f / Time.deltaTime);
                if (m_PanVelocity.magnitude > m_MaxPanSpeed)
                {
                    m_PanVelocity = m_PanVelocity.normalized * m_MaxPanSpeed;
                }

                m_Dragging = false;
            }
        }

        /// <summary>
        /// The point a pan follows: the touches' average, or the mouse while its button is held. One finger
        /// (or the mouse) pans only with m_SingleFingerDrag; otherwise it is left to aim and nudge.
        /// </summary>
        private bool GetPanInput(out Vector3 lInputPos)
        {
            lInputPos = Vector3.zero;
            for (int i = 0; i < Input.touchCount; ++i)
            {
                // Each touch is divided by the count so the sum is their average, e.g. x 100 and
                // 300 give 200.
                lInputPos += (Vector3)Input.touches[i].position / Input.touchCount;
            }
            if (Input.touchCount == 0 && Input.GetMouseButton(0))
            {
                lInputPos = Input.mousePosition;
            }
            return Input.touchCount > (m_SingleFingerDrag ? 0 : 1) || (m_SingleFingerDrag && Input.GetMouseButton(0));
        }

        private bool StartOrEndOfTouch()
        {
            for (int i = 0; i < Input.touchCount; ++i)
            {
                if (Input.touches[i].phase == TouchPhase.Began || Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns where a ray from Camera.main through the point hits the floor collider on the
        /// Default layer, or false and zero on a miss.
        /// </summary>
        private bool CastInputToWorld(Vector3 lInputPos, out Vector3 lWorldPos)
        {
            var lHitResult = RaycastingUtils.Instance.GetHitOnTarget(RaycastingUtils.Instance.FloorCollider.transform, Camera.main.ScreenPointToRay(lInputPos), LayerMask.GetMask("Default"));
            if (lHitResult != null)
            {
                lWorldPos = lHitResult.Hit.point;
                return true;
            }

            lWorldPos = Vector3.zero;
            return false;
        }

        public void AddBlockingLevel()
        {
            m_BlockLevel++;
        }

        public void RemoveBlockingLevel()
        {
            // Clamped at zero so extra removes cannot swallow later adds.
            m_BlockLevel = Mathf.Max(0, m_BlockLevel - 1);
        }

        public bool IsTransformOutsideView(Camera lCamera, Transform lTarget)
        {
            return IsPositionOutsideView(lCamera, lTarget.position);
        }

        public bool IsTransformOutsideView(Camera lCamera, Transform lTarget, out Vector3 lViewportPos)
        {
            return IsPositionOutsideView(lCamera, lTarget.position, out lViewportPos);
        }

        /// <summary>
        /// Rect.Contains tests only viewport x and y against m_NormalizedView.
        /// </summary>
        public bool IsPositionOutsideView(Camera lCamera, Vector3 lPosition)
        {
            var viewportPos = lCamera.WorldToViewportPoint(lPosition);
            return !m_NormalizedView.Contains(viewportPos);
        }

        public bool IsPositionOutsideView(Camera lCamera, Vector3 lPosition, out Vector3 lViewportPos)
        {
            lViewportPos = lCamera.WorldToViewportPoint(lPosition);
            return !m_NormalizedView.Contains(lViewportPos);
        }

        /// <summary>
        /// Size is half the x distance plus padding: x 0 and 10 with padding 2 give (10 + 2) * 0.5
        /// = 6, clamped to m_ZoomRange.
        /// </summary>
        public void EncompassPositions(Vector3 lPositionA, Vector3 lPositionB)
        {
            SetTarget(null, lImmediate: false);

            Vector3 diff = (lPositionA - lPositionB);
            float mag = (Mathf.Abs(diff.x) + m_AutoEncompassPadding) * 0.5f;

            m_TargetOrthographicSize = Mathf.Clamp(mag, m_ZoomRange.x, m_ZoomRange.y);
            float storedSize = m_FieldOfView;
            // Swapped in only for the visibility tests below and restored after, so the visible
            // zoom still eases there through InternalUpdate.
            CameraController.Instance.Camera.orthographicSize = m_TargetOrthographicSize;

            Vector3 viewportPosA;
            Vector3 viewportPosB = Vector3.zero;
            // B is tested only when A is inside, hence the zero start for viewportPosB.
            if (IsPositionOutsideView(CameraController.Instance.Camera, lPositionA, out viewportPosA) || IsPositionOutsideView(CameraController.Instance.Camera, lPositionB, out viewportPosB))
            {
                Vector3 midpoint = Vector3.Lerp(lPositionA, lPositionB, 0.5f);
                midpoint.y = 0.0f;
                midpoint.x -= m_AutoEncompassOffset;
                SetTargetPosition(midpoint, lImmediate: false);
            }

            // Stops any glide; the new size is what aiming falls back to.
            m_PanVelocity = Vector3.zero;
            CameraController.Instance.Camera.orthographicSize = storedSize;
            m_LastAutoSize = m_TargetOrthographicSize;
        }

        /// <summary>
        /// Until this is called InternalUpdate does no panning or auto-zoom.
        /// </summary>
        public void SetInput(IMatchInput lInput)
        {
            m_MatchInput = lInput;
        }

        public void SelectedPuckChanged(Visual.Puck lSelectedPuck)
        {
            m_SelectedPuck = lSelectedPuck != null ? lSelectedPuck.gameObject : null;
        }
        #endregion
    }
}
