/*
 * Turns a press on one of the active team's pucks into an aimed force, then reports it through
 * callbacks, animation and lobby network messages. EnableDragInput stores the team, force display
 * and callbacks and enables the component. LateUpdate then moves through three phases: it picks a
 * target on a press, updates the force while m_MultiDrag still has input, and finishes on release.
 * The force comes from m_MultiDrag's drag vector, mapped through m_DragThresholds and
 * m_ForceCurve. Input is suspended while m_BlockLevel is above zero, while the local user is a
 * spectator, or while physics is still moving. OnInputActiveChanged listeners receive the new
 * target, or null when control ends.
 */
using UnityEngine;
using BrivaRo.Attributes;
using IxmeZa;

public class DragInputController : SingletonMonoBehaviour<DragInputController>
{
    #region Statics
    /// <summary>
    /// Event triggered when the puck under control changes.
    /// </summary>
    private static event System.Action<Puck> m_OnInputActiveChanged;

    /// <summary>
    /// Event triggered when the puck under control changes.
    /// </summary>
    public static event System.Action<Puck> OnInputActiveChanged
    {
        add
        {
            // Removing before adding means a handler subscribed twice is still called only once
            // per raise; removing an absent handler does nothing.
            m_OnInputActiveChanged -= value;
            m_OnInputActiveChanged += value;
        }
        remove
        {
            m_OnInputActiveChanged -= value;
        }
    }
    #endregion

    #region Properties

    /// <summary>
    /// Becomes true once the drag reaches the max threshold, because GetDragForce clamps
    /// m_ForcePercentage to at most 1.
    /// </summary>
    public bool IsAtMaxForce
    {
        get
        {
            return m_ForcePercentage >= 1.0f;
        }
    }

    public override void Awake()
	{
		base.Awake();
        animData = new AnimationData();
        // The component starts disabled, so LateUpdate does not run until EnableDragInput is
        // called.
        base.enabled = false;

    }

    public Puck ActiveTarget
    {
        get
        {
            return m_CurrentTarget;
        }
    }

    

    #region Methods
    /// <summary>
    /// When lAllowPoseChange is false, the puck does not turn, charge visuals stay off, and no
    /// per-frame force or animation messages are sent during the drag. Double taps are ignored
    /// unless lDoubleClickCallback is supplied.
    /// </summary>
    public void EnableDragInput(TeamController lActiveTeam, ForceDisplay lDisplay, System.Action<Puck, Vector3> lCallback, System.Action<Puck> lDoubleClickCallback = null, bool lAllowPoseChange = true)
    {
        m_ReleaseCallback = lCallback;
        m_DoubleClickCallback = lDoubleClickCallback;
        base.enabled = true;
        m_AllowPoseChange = lAllowPoseChange;
        m_ForceDisplay = lDisplay;
        m_ActiveTeam = lActiveTeam;
    }

    /// <summary>
    /// In a lobby, sends the same puck index -1, zero-force message that FinishTouchTarget sends to
    /// mark that no puck is under control. m_ActiveTeam is kept, so the message uses the last
    /// enabled team.
    /// </summary>
    public void DisableDragInput()
    {
        m_ForceDisplay = null;
        m_ReleaseCallback = null;
        base.enabled = false;
        m_Force = Vector3.zero;
        m_ForcePercentage = 0.0f;
        m_CurrentTarget = null;
        if (SingletonMonoBehaviour<LobbyController>.Instance.HasActiveLobby && m_ActiveTeam != null)
        {
            SingletonMonoBehaviour<LobbyController>.Instance.SendData(new ForceControllData(m_ActiveTeam.TeamIndex, -1, Vector3.zero, 0.0f));
        }
        if (m_ForceDisplay != null)
        {
            m_ForceDisplay.Disable();
        }
        if (m_OnInputActiveChanged != null)
        {
            m_OnInputActiveChanged(null);
        }
    }

    public void OnPreRestart()
    {
        // Clears any AddBlockingLevel calls still outstanding so they cannot keep input locked
        // after a restart.
        m_BlockLevel = 0;
    }

    // Update is called once per frame
    private void LateUpdate()
    {
        // When neither a match nor a scenario is active, input is shut down; DisableDragInput also
        // disables the component, which stops further LateUpdate calls.
        if (SingletonMonoBehaviour<MatchController>.Instance.ActiveGame == null && SingletonMonoBehaviour<ScenarioController>.Instance.ActiveScenario == null)
        {
            m_ReleaseCallback = null;
            if (m_ForceDisplay != null)
            {
                m_ForceDisplay.Disable();
            }
            DisableDragInput();
            if (m_OnInputActiveChanged != null)
            {
                m_OnInputActiveChanged(null);
            }
            return;
        }
        // While blocked, spectating or waiting for physics, nothing is updated, so the current
        // target and force stay as they are until input resumes.
        if (m_BlockLevel == 0 && !SingletonMonoBehaviour<LobbyController>.Instance.IsSpectator && !SingletonMonoBehaviour<BrivaRo.Physics2D.PhysicsManager>.Instance.SimulationStillMoving)
        {
            // No target means a pick is attempted; a target with live drag input means the force
            // is updated; a target whose input has ended means the release is processed.
            if (m_CurrentTarget == null)
            {
                TryGetTouchTarget();
            }
            else if (m_MultiDrag.InputActive)
            {
                TryUpdateTouchTarget();
            }
            else
            {
                FinishTouchTarget();
            }
        }
    }

    /// <summary>
    /// Attempts to get the target to influence with this drag action.
    /// </summary>
    private void TryGetTouchTarget()
    {
        // Runs every frame while the press is held and no target is set, so a press that starts
        // off a puck can still pick one if it slides onto it. A press over UI is ignored.
        if (MouseOrTouchDown() && !SingletonMonoBehaviour<UI>.Instance.MouseOverUI)
        {
            if (SingletonMonoBehaviour<MatchController>.Instance.ActiveGame.CurrentPlayer is PlayerLocal)
            {
                SingletonMonoBehaviour<UI>.Instance.GetScreen<GameHUD>().HidePlayerIdentities();
            }
            // GetDragTarget also records m_TargetPuckIndex, which is later sent in the per-frame
            // force messages.
            m_CurrentTarget = GetDragTarget();

            if (m_CurrentTarget != null && !m_CurrentTarget.PuckEnabled)
            {
                m_CurrentTarget = null;
            }

            if (m_CurrentTarget != null)
            {
                // The nudge sound plays when the inactive player is local; the charge sound plays
                // otherwise.
                if (SingletonMonoBehaviour<MatchController>.Instance.ActiveGame.InActivePlayer is PlayerLocal)
                {
                    m_NudgeIgnition.Play();
                }
                else
                {
                    m_ChargeIgnition.Play();
                }
                // Tapping the already selected puck again within m_DoubleClickTime of the previous
                // pick fires the double-click callback. Example: with a 0.3 s window, picks at
                // 10.0 s and 10.2 s differ by 0.2 s, so it fires. The timestamp is refreshed on
                // every pick, so a third tap is measured from the second.
                if (Puck.SelectedPuck == m_CurrentTarget)
                {
                    if(Time.time - m_SelectTimeStamp < m_DoubleClickTime && m_DoubleClickCallback != null)
                    {
                        m_DoubleClickCallback(m_CurrentTarget);
                    }
                }
                else
                {
                    Puck.SelectedPuck = m_CurrentTarget;
                }

                m_SelectTimeStamp = Time.time;
                // The drag is measured from the puck's position. Resetting clears old input
                // points, so the new drag starts from a freshly seeded vector.
                m_MultiDrag.ResetControlPoint(m_CurrentTarget.transform.position);
                if (m_ForceDisplay != null)
                {
                    m_ForceDisplay.MoveToTarget(m_CurrentTarget.transform);
                }
            }
            // Raised on every frame of an off-UI press that has no target yet, with null when no
            // valid puck was hit.
            if (m_OnInputActiveChanged != null)
            {
                m_OnInputActiveChanged(m_CurrentTarget);
            }
        }
    }

    /// <summary>
    /// Updates the input influence on the target during an ongoing drag
    /// </summary>
    private void TryUpdateTouchTarget()
    {
        // GetDragForce updates m_ForcePercentage as a side effect, so it must run before the
        // percentage checks below.
        m_Force = GetDragForce();
        if (m_ForcePercentage > 0)
        {
            if (m_AllowPoseChange)
                m_CurrentTarget.PlayerAnimator.SetDashAnticipation(m_ForcePercentage);

            if (m_AllowPoseChange && m_ForcePercentage >= 1)
            {
                m_CurrentTarget.PowerCharge.SetActive(true);
            }
            else
            {
                m_CurrentTarget.PowerCharge.SetActive(false);
            }

            // Without a force display, this calls the release callback with the current force on
            // every frame the charge is above zero.
            TrySetNudgeIndicator(m_CurrentTarget);
            // The flag makes the dash-anticipation messages go out once when the drag crosses the
            // min threshold, not every frame. The matching pair, with the flag false, goes out
            // once when the drag drops back under at 220.
            if (!m_DashAnticipationSentToRemote)
            {
                m_DashAnticipationSentToRemote = true;
                if (SingletonMonoBehaviour<LobbyController>.Instance.HasActiveLobby && m_AllowPoseChange)
                {
                    animData = new AnimationData("Dash_Anticipation", (int)m_CurrentTarget.Team.Team, m_CurrentTarget.GetPuckNumber(), true, m_Force, m_DashAnticipationSentToRemote);
                    SingletonMonoBehaviour<LobbyController>.Instance.SendData(animData);
                    animData = new AnimationData("Charge_Percentage", (int)m_CurrentTarget.Team.Team, m_CurrentTarget.GetPuckNumber(), 1);
                    SingletonMonoBehaviour<LobbyController>.Instance.SendData(animData);
                }
            }
        }
        else
        {
            // When the drag falls back under the min threshold after charging, the charge effect
            // and dash anticipation are cancelled locally.
            if (m_DashAnticipationSentToRemote)
            {
                m_CurrentTarget.PowerCharge.SetActive(false);
                m_CurrentTarget.PlayerAnimator.CancelDashAnticipation();
                m_DashAnticipationSentToRemote = false;
                if (SingletonMonoBehaviour<LobbyController>.Instance.HasActiveLobby && m_AllowPoseChange)
                {
                    animData = new AnimationData("Dash_Anticipation", (int)m_CurrentTarget.Team.Team, m_CurrentTarget.GetPuckNumber(), true, m_Force, m_DashAnticipationSentToRemote);
                    SingletonMonoBehaviour<LobbyController>.Instance.SendData(animData);
                    animData = new AnimationData("Charge_Percentage", (int)m_CurrentTarget.Team.Team, m_CurrentTarget.GetPuckNumber(), 1);
                    SingletonMonoBehaviour<LobbyController>.Instance.SendData(animData);
                }
            }
        }
        // The display is updated every frame, including with zero force while the drag is below
        // the min threshold.
        if (m_ForceDisplay != null)
        {
            m_ForceDisplay.SetForce(m_Force, m_ForcePercentage, m_CurrentTarget);
        }

        if (m_AllowPoseChange)
        {
            m_CurrentTarget.TurnToDirection(m_Force);
            // The per-frame lobby message carries the team index, the picked puck index, the force
            // and the percentage.
            if (SingletonMonoBehaviour<LobbyController>.Instance.HasActiveLobby)
            {
                SingletonMonoBehaviour<LobbyController>.Instance.SendData(new ForceControllData(m_ActiveTeam.TeamIndex, m_TargetPuckIndex, m_Force, m_ForcePercentage));
            }
        }
    }

    /// <summary>
    /// Reached on the first frame after m_MultiDrag reports no input while a target is held. The -1
    /// message tells the lobby that no puck is under control.
    /// </summary>
    private void FinishTouchTarget()
    {
        if (SingletonMonoBehaviour<LobbyController>.Instance.HasActiveLobby)
        {
            SingletonMonoBehaviour<LobbyController>.Instance.SendData(new ForceControllData(m_ActiveTeam.TeamIndex, -1, Vector3.zero, 0.0f));
        }
        m_CurrentTarget.PowerCharge.SetActive(false);
        
        SingletonMonoBehaviour<AIController>.Instance.ChargeShoot.Play();
        // With a release callback, the puck and final force are passed on only when a force
        // display is set; without a display, TrySetNudgeIndicator has already fed the callback
        // each frame.
        if (m_ReleaseCallback != null)
        {
            m_CurrentTarget.BallKicked     = false;
            if(m_ForceDisplay != null)
            {
                m_ForceDisplay.Disable();
                m_ReleaseCallback(m_CurrentTarget, m_Force);
            }
        }
        else
        {
            // With no release callback, the kick animations are reset instead of launching.
            m_CurrentTarget.PlayerAnimator.ResetAllKicking();
        }
        if (m_ForceDisplay != null)
        {
            m_ForceDisplay.Disable();
        }
        // Clearing the target returns LateUpdate to the picking phase on the next frame.
        m_CurrentTarget = null;
        m_Force = Vector3.zero;
        m_DashAnticipationSentToRemote = false;
        if(m_OnInputActiveChanged != null)
        {
            m_OnInputActiveChanged(null);
        }
    }

    /// <summary>
    /// Gets the drag force to payload on release of input
    /// </summary>
    /// <returns></returns>
    private Vector3 GetDragForce()
    {
        if (m_CurrentTarget != null)
        {
            // The pull vector is negated, so the force points away from the direction of the drag.
            Vector3 vect = -m_MultiDrag.CurrentVector;
            // Comparing squared lengths skips the square root when the drag is below the min
            // threshold.
            if (vect.sqrMagnitude > m_DragThresholds.x * m_DragThresholds.x)
            {
                // Example: thresholds (1, 5) and a drag of 3 give (3 - 1) / 4 = 0.5; full charge
                // comes at the max, 5.
                m_ForcePercentage = Mathf.Clamp01((vect.magnitude - m_DragThresholds.x) / (m_DragThresholds.y - m_DragThresholds.x));
                // The direction comes from the drag, while the length comes from the curve
                // evaluated at the 0..1 percentage.
                vect = Vector3.Normalize(vect) * m_ForceCurve.Evaluate(m_ForcePercentage);
                return vect;
            }
            else
            {
                m_ForcePercentage = 0;
            }
        }
        // Zero is returned when there is no target or when the drag has not passed the min
        // threshold.
        return Vector3.zero;
    }

    private void TrySetNudgeIndicator(Puck lCurrentTarget)
    {
        if (lCurrentTarget != null)
        {
            if (m_ForceDisplay == null && m_ReleaseCallback != null)
            {
                m_ReleaseCallback(lCurrentTarget, m_Force);
            }
        }
    }

    
    /// <summary>
    /// Resets the drags for the start of game.
    /// </summary>
    public void ResetForTurnover()
    {
        // Drops the target and force without calling callbacks, notifying listeners or sending
        // lobby messages; only the animator and display are reset.
        if (m_DashAnticipationSentToRemote)
        {
            m_DashAnticipationSentToRemote = false;
        }

        if (m_CurrentTarget != null)
        {
            if (m_CurrentTarget.PlayerAnimator != null)
            {
                m_CurrentTarget.PlayerAnimator.ResetAllKicking();
                m_CurrentTarget.PlayerAnimator.SetDash(false);
            }
            if(m_ForceDisplay != null)
            {
                m_ForceDisplay.Disable();
            }
            m_CurrentTarget = null;
            m_Force = Vector3.zero;
        }
    }

    /// <summary>
    /// Finds the puck of the active team under the mouse or touch position.
    /// </summary>
    /// <returns>The puck hit by the input ray, or <c>null</c> if none was hit.</returns>
    private Puck FindTargetFromActiveTeam()
    {
        // Only the first touch, or the mouse, is tested. The first player in array order that the
        // ray hits wins, so overlapping pucks resolve by that order.
        Vector3 pos = MouseOrTouchPosition();
        Ray raycast = Camera.main.ScreenPointToRay(pos);
        int numbPlayers = m_ActiveTeam.Players.Length;
        
        Puck selectedPuck = null;
        for (int i = 0; i < numbPlayers; i++)
        {
            if (m_ActiveTeam.Players[i].DoesRayIntersect(raycast))
            {
                selectedPuck = m_ActiveTeam.Players[i];
                break;
            }
        }

        return selectedPuck;
    }



    private Puck GetDragTarget()
    {
        Puck target = FindTargetFromActiveTeam();
        if (target == null)
        {
            // Only a miss resets m_TargetPuckIndex; the rejection paths below return null and
            // leave it unchanged.
            m_TargetPuckIndex = -1;
            return null;
        }
        TeamController team     = target.Team;
        
        // Three rule sets apply in order. In nudge play outside a scenario, the puck's team must
        // belong to the local current or local inactive player and also match the active team's
        // index. With goalkeepers on, only the local-team test applies. Otherwise, the puck's team
        // must be m_ActiveTeam.
        if(SingletonMonoBehaviour<MatchController>.Instance.NudgePlay && SingletonMonoBehaviour<ScenarioController>.Instance.ActiveScenario == null)
        {
            if (SingletonMonoBehaviour<MatchController>.Instance.CurrentPlayer is PlayerLocal && team == SingletonMonoBehaviour<MatchController>.Instance.CurrentPlayer.UserTeam
                || SingletonMonoBehaviour<MatchController>.Instance.ActiveGame.InActivePlayer is PlayerLocal && team == SingletonMonoBehaviour<MatchController>.Instance.ActiveGame.InActivePlayer.UserTeam)
            {
                if (team.TeamIndex != m_ActiveTeam.TeamIndex)
                    return null;

                m_TargetPuckIndex = team.GetPuckIndex(target);
                return target;
            }
            return null;
        }
        if (SingletonMonoBehaviour<MatchController>.Instance.GoalKeepersOn)
        {
            if (SingletonMonoBehaviour<MatchController>.Instance.CurrentPlayer is PlayerLocal && team == SingletonMonoBehaviour<MatchController>.Instance.CurrentPlayer.UserTeam ||SingletonMonoBehaviour<MatchController>.Instance.ActiveGame.InActivePlayer is PlayerLocal && team == SingletonMonoBehaviour<MatchController>.Instance.ActiveGame.InActivePlayer.UserTeam)
            {
                m_TargetPuckIndex = team.GetPuckIndex(target);
                return target;
            }
            return null;
        }
        if (team == m_ActiveTeam)
        {
            m_TargetPuckIndex = team.GetPuckIndex(target);
            return target;
        }
        return null;
        
    }

    /// <summary>
    /// Acts as a nesting counter: each Add needs a matching Remove, and input runs only at zero.
    /// </summary>
    public void AddBlockingLevel()
    {
        ++m_BlockLevel;
    }

    public void RemoveBlockingLevel()
    {
        // Clamped so extra removes cannot go negative. Example: two popups raise the level to 2,
        // closing both returns it to 0, and a third remove leaves it at 0.
        m_BlockLevel = Mathf.Max(0, m_BlockLevel - 1);
    }

    private bool MouseOrTouchDown(int lMouseButton = 0)
    {
        for (int i = 0; i < Input.touchCount; ++i)
        {
			// Only Began and Moved phases count, so a finger held still falls through to the mouse
			// button check.
			if(Input.touches[i].phase == TouchPhase.Began || Input.touches[i].phase == TouchPhase.Moved)
            {
                return true;
            }
        }
        return Input.GetMouseButton(lMouseButton);
    }

    private Vector3 MouseOrTouchPosition(int lTouchIndex = 0)
    {
        // Returns the touch at lTouchIndex if that many touches exist; otherwise returns the mouse
        // position.
        for (int i = 0; i < Input.touchCount; ++i)
        {
            if(i == lTouchIndex)
            {
                return Input.touches[i].position;
            }
        }
        return Input.mousePosition;
    }
    #endregion
    #endregion 
    #region Fields/Properties
    [SerializeField]
    [Tooltip("Assistant class that allows mutliple touches to contribute/control the force input.")]
	private MultiPointDragControl m_MultiDrag;

    /// <summary>
    /// x is the drag length at which force starts, and y is the length at which it reaches full
    /// charge.
    /// </summary>
    [SerializeField]
    [Tooltip("Min(x) and Max(y) drag distance in world space that will be considered.")]
    private Vector2 m_DragThresholds;

    [SerializeField]
    [Tooltip("Curve to remap the dragging force to allow for non-linear response.")]
    private AnimationCurve m_ForceCurve;

    [Header("SFX")]
    [SerializeField] FFSoundMarker m_ChargeIgnition;
    [SerializeField] FFSoundMarker m_ChargeShoot;
    [SerializeField] FFSoundMarker m_NudgeIgnition;

    /// <summary>
    /// Shown read-only in the inspector and changed through AddBlockingLevel, RemoveBlockingLevel
    /// and OnPreRestart.
    /// </summary>
    [SerializeField]
    [ReadOnly]
    [Tooltip("Block level increases/decreases as UI popups display as a means of locking the input form this controller.")]
    private int m_BlockLevel;
    [SerializeField]
    [Tooltip("Window in seconds for two clicks/taps to be considered a double tap")]
    private float m_DoubleClickTime;

    private Puck m_CurrentTarget;
    private Vector3 m_Force;
    private float m_ForcePercentage;
    /// <summary>
    /// True while the dash-anticipation start has been sent and its cancel has not, so each change
    /// is sent once.
    /// </summary>
    private bool m_DashAnticipationSentToRemote;
    private AnimationData animData;
    private Vector3 m_TrackingPoint;
    /// <summary>
    /// Index of the picked puck within its team, or -1 after a miss.
    /// </summary>
    private int m_TargetPuckIndex;
    private System.Action<Puck, Vector3> m_ReleaseCallback;
    private System.Action<Puck> m_DoubleClickCallback;
    private bool m_AllowPoseChange;
    /// <summary>
    /// Time.time of the last pick, used for the double-tap window.
    /// </summary>
    private float m_SelectTimeStamp;
    #endregion
    private TeamController m_ActiveTeam;
    private ForceDisplay m_ForceDisplay;
}
