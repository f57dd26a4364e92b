/*
 * Replays the goal just scored: it restores a recorded physics snapshot, re-applies the stored
 * shot and its nudges, and films it from randomly chosen camera anchors whose conditions accept
 * the shot. PlayReplay builds a queue of Shot cuts. TransitionsAndReplay hides the first cut
 * behind a screen transition and runs PlaySequence. The whole sequence plays twice, with a fresh
 * camera draw, before OnReplayComplete restores time scale and calls the caller's callback.
 * m_ReplayData must be set by PlayReplay before CutToReplayCamera or GetValidCameras run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ReplayController : SingletonMonoBehaviour<ReplayController>
{
    /// <summary>
    /// Its properties are set only by the constructor. Nudges may be null, and ScoringTeam feeds
    /// the camera conditions.
    /// </summary>
    public class ReplayData
    {
        public ReplayData(ShotData lReplayShot, NudgeData lNudges, TeamController lScoringTeam)
        {
            ReplayShot = lReplayShot;
            Nudges = lNudges;
            ScoringTeam = lScoringTeam;
        }

        public ShotData ReplayShot { get; private set; }
        public NudgeData Nudges { get; private set; }
        public TeamController ScoringTeam { get; private set; }
    }

    /// <summary>
    /// One camera cut. startPosition selects the snapshot time, and a duration of zero or less
    /// means waiting for the ball to settle in the goal instead of waiting a fixed time.
    /// </summary>
    class Shot
    {
        public ReplayCameraAnchor cameraAnchor;
        public float startPosition;
        public float duration;
        public float timeScale = 1f;

        public void InitShot(ReplayController lController)
        {
            if(startPosition < 0) { startPosition = 0; }
            // The order matters: physics takes the snapshot first, then the ball is reset, then
            // the camera cuts, and only then is the time scale applied, so the cut plays at
            // timeScale from its first frame.
            SingletonMonoBehaviour<BrivaRo.Physics2D.PhysicsManager>.Instance.AssumeSnapshot(SingletonMonoBehaviour<PhysicsSnapshotUtility>.Instance.GetSnapshot(startPosition));
            SingletonMonoBehaviour<MatchController>.Instance.MatchBall.ResetBounce();

            // Eradicate goal particle system (to avoid it being visible if the first clip we capture is a goal)
            SingletonMonoBehaviour<MatchController>.Instance.MatchBall.ReplayParticleBurst.Stop();

            // Move camera to correct cut for replay start position
            lController.CutToReplayCamera(cameraAnchor);

            // Begin Time Scaling
            Time.timeScale = timeScale;
        }
    }

    public static Action OnSecondReplayStart; 

    [SerializeField, Tooltip("Maximum number of camera shots used in replay sequences.")]
    int m_MaxShots = 2;

    [SerializeField, Tooltip("Time in seconds that the ball must be in the goal before replay can continue to the next shot.")]
    float m_InGoalExitTime = 1.5f;

    [SerializeField, Tooltip("Link to the CameraBehaviour for the replays")]
    CameraBehaviour_Replay m_ReplayCamerBehaviour;

    List<ReplayCameraAnchor> m_CameraAnchors;
    /// <summary>
    /// Filled from MatchBall.GetFocusList and walked in order by PlayerHit. m_FocusOrderIndex is
    /// the next entry PlayerHit will accept and is reset to 0 for each cut.
    /// </summary>
    List<Puck> m_FocusOrder;
    int m_FocusOrderIndex;
    Action m_OnReplayComplete;
    bool m_ReplayPlaying;

    Queue<Shot> m_ShotQueue;
    ReplayData m_ReplayData;
    /// <summary>
    /// Passes completed for the current replay; reaching 2 ends it, and OnReplayComplete resets the
    /// count to 0.
    /// </summary>
    int m_ReplaysShown;
    ReplayCameraAnchor m_PrevCamAnchor;// last camera anchor used, so consecutive shots avoid repeating it

    public bool ReplayPlaying
    {
        get { return m_ReplayPlaying; }
    }

    void Start()
    {
        // List all valid camera anchors
        m_CameraAnchors = new List<ReplayCameraAnchor>();
        // Only anchors active in the hierarchy at Start are kept, each with its conditions
        // refreshed once; anchors enabled later are never added.
        ReplayCameraAnchor[] anchors = GetComponentsInChildren<ReplayCameraAnchor>();
        for (int i = 0; i < anchors.Length; ++i)
        {
            if (anchors[i].gameObject.activeInHierarchy)
            {
                anchors[i].RefreshConditions();
                m_CameraAnchors.Add(anchors[i]);
            }
        }
    }
    
    /// <summary>
    /// Aborts a replay in progress and restores normal time scale. Unlike SkipReplay, it does not
    /// invoke the completion callback, and it keeps m_PrevCamAnchor.
    /// </summary>
    void OnPreRestart()
    {
        StopAllCoroutines();
        Time.timeScale = 1f;
        m_ReplayPlaying = false;
        m_ReplaysShown = 0;
        m_ReplayData = null;
    }

    public void SkipReplay()
    {
        // m_ReplayPlaying turns true only once the opening transition finishes, so a skip during
        // the transition is ignored. After that, a skip cancels the crowd pan callback, stops
        // every coroutine and completes at once.
        if (m_ReplayPlaying)
        {
            CameraBehaviour_TweenedCam crowdPan = SingletonMonoBehaviour<CameraController>.Instance.FindBehaviour("CrowdPan") as CameraBehaviour_TweenedCam;
            if (crowdPan != null)
            {
                crowdPan.CancelCallback();
            }

            m_ReplayPlaying = false;

            StopAllCoroutines();
            OnReplayComplete();
        }
    }

    // called externally for easy angle debugging - CameraControllerDebug.cs
    public void CutToReplayCamera(ReplayCameraAnchor lCameraAnchor)
    {
        // Frames the shooting puck named by m_ReplayData, refreshing its transform before the
        // camera reads it.
        TeamController team = SingletonMonoBehaviour<MatchController>.Instance.MatchTeams[m_ReplayData.ReplayShot.teamIndex];
        Puck puck = team.Players[m_ReplayData.ReplayShot.puckIndex];
        puck.RefreshTransform();
        m_ReplayCamerBehaviour.SetReplayPosition(lCameraAnchor, puck.transform);
        // BeginUse is called only when the replay behaviour is not already current, so consecutive
        // cuts just reposition it.
        if (SingletonMonoBehaviour<CameraController>.Instance.CurrentBehaviour != m_ReplayCamerBehaviour)
        {
            SingletonMonoBehaviour<CameraController>.Instance.BeginUse(m_ReplayCamerBehaviour.gameObject.name);
        }
    }

    ReplayCameraAnchor[] GetValidCameras()
    {
        var validCams = new List<ReplayCameraAnchor>();

        for (int i = 0; i < m_CameraAnchors.Count; ++i)
        {
            if (m_CameraAnchors[i].IsCameraValidForShot(m_ReplayData.ReplayShot, m_ReplayData.ScoringTeam))
            {
                validCams.Add(m_CameraAnchors[i]);
            }
        }

        return validCams.ToArray();
    }

    /// <summary>
    /// Plays the replay mentioned in targetData.
    /// </summary>
    /// <param name="lReplayData">Data containing lShot that was played to cause the last goal for the game.</param>
    /// <param name="lOnReplayComplete">Action to play on completion of replay.</param>
    public void PlayReplay(ReplayData lReplayData, Action lOnReplayComplete = null)
    {
        SingletonMonoBehaviour<MatchController>.Instance.ActiveGame.InActivePlayer.CloseNudgeWindow();
		
        // Cache valuable information
        m_ReplayData = lReplayData;
        m_FocusOrder = SingletonMonoBehaviour<MatchController>.Instance.MatchBall.GetFocusList();
        m_FocusOrderIndex = 0;
        // Stays false through the opening transition; the transition's completion callback sets
        // it.
        m_ReplayPlaying = false;
        m_OnReplayComplete = lOnReplayComplete;


        // Populate shot replay sequence
        m_ShotQueue = new Queue<Shot>();

        // Player hits not valid if they create a goal
        List<ReplayCameraAnchor> validCams = new List<ReplayCameraAnchor>(GetValidCameras());

        // Create a random shot sequence
        int shots = Mathf.Min(m_MaxShots, validCams.Count);
        // The cut count is the smaller of m_MaxShots and the number of valid anchors. Each pick is
        // removed, so one pass never repeats an anchor. Slow motion eases off per cut: 0.75 for
        // the first, 0.5 for the second.
        for (int i = 0; i < shots; ++i)
        {
            if (validCams.Count == 0) { break; }

            // Create a shot based on
            int camIndex = UnityEngine.Random.Range(0, validCams.Count);
            // m_PrevCamAnchor carries over between passes and is cleared only by OnReplayComplete,
            // so the second pass avoids opening on the anchor the first pass ended on. For
            // example, with valid anchors [A, B, C] and A previous, drawing A removes it and the
            // redraw comes from [B, C]. A single valid anchor may repeat.
            ReplayCameraAnchor randomCam = validCams[camIndex];

            // if repeat cam as last shot
            if (m_PrevCamAnchor != null && randomCam == m_PrevCamAnchor && validCams.Count > 1)
            {
                validCams.Remove(m_PrevCamAnchor);// remove curr anchor and make pick new one
                camIndex = UnityEngine.Random.Range(0, validCams.Count);
            }

            // update prev
            m_PrevCamAnchor = validCams[camIndex];


            // add into queue
            m_ShotQueue.Enqueue(new Shot()
                {
                    cameraAnchor = validCams[camIndex],
                    startPosition = 0,
                    duration = 0,
                    timeScale = 0.75f - (i * 0.25f)
                }
            );

            // remove so it can't be selected again
            validCams.RemoveAt(camIndex);
        }

        // With no valid anchor, the replay completes at once, with no transition.
        if (m_ShotQueue.Count == 0)
        {
            OnReplayComplete();
            return;
        }

        StartCoroutine(TransitionsAndReplay());
    }

	/// <summary>
	/// Retargets the camera only when the hit puck is the next focus entry; hits out of order or
	/// past the end of the list are ignored.
	/// </summary>
	public void PlayerHit (Puck lPlayer)
	{
		if (m_FocusOrder != null && m_FocusOrder.Count > 0 && m_FocusOrderIndex >= 0 && m_FocusOrderIndex < m_FocusOrder.Count &&
		    lPlayer == m_FocusOrder [m_FocusOrderIndex]) {
            m_ReplayCamerBehaviour.SetTarget(lPlayer.transform, false);
			m_FocusOrderIndex += 1;
		}
	}

    public void SwitchToFollowBall()
    {
        m_ReplayCamerBehaviour.SetTarget(SingletonMonoBehaviour<MatchController>.Instance.MatchBall.transform, false);
    }

    IEnumerator TransitionsAndReplay()
    {
        // The first cut is initialised while the transition covers the screen, which hides the
        // jump, and PlaySequence initialises it again when dequeuing it.
        yield return StartCoroutine(TransitionUpClose(
            // On Open (normal cam up close view - found in player anims)
            delegate
            {
                for (int i = 0; i < SingletonMonoBehaviour<MatchController>.Instance.MatchTeams.Length; ++i)
                {
                    SingletonMonoBehaviour<MatchController>.Instance.MatchTeams[i].SetPlayersVisible(true);
                }

                m_ShotQueue.Peek().InitShot(this);
                SingletonMonoBehaviour<MatchController>.Instance.ResetPlayerAnimations();
            },

            // On Cutaway Complete
            delegate
            {
                m_ReplayPlaying = true;
            }
        ));

        // Play the Queued Replays
        yield return StartCoroutine(PlaySequence());
     
        // restore time scale
        Time.timeScale = 1f;

        // Move camera off shot
        m_ReplayCamerBehaviour.SetTarget(null, false);
		
        // Replay Finished!
        m_ReplayPlaying = false;
        // After the first pass, PlayReplay runs again with the same data, drawing a new camera
        // sequence and starting a new coroutine; the second pass ends the replay.
        m_ReplaysShown++;

        if (m_ReplaysShown >= 2)
        {
            OnReplayComplete();
        }
        else
        {
            if (OnSecondReplayStart != null) { OnSecondReplayStart(); }

            PlayReplay(m_ReplayData, m_OnReplayComplete);
        }
    }

    #region IENumerators

    /// <summary>
    /// Polls a flag each frame until the transition's completion callback runs. lOnScreenCovered
    /// goes to the transition as is, and lOnTransitionComplete is optional.
    /// </summary>
    public IEnumerator TransitionUpClose(Action lOnScreenCovered, Action lOnTransitionComplete = null)
    {
        bool lTransitionComplete = false;

        SingletonMonoBehaviour<Transitions>.Instance.PlayTransition(Transitions.eTransitionTypes.HexSheet, lOnScreenCovered, delegate
        {
            lTransitionComplete = true;
            if(lOnTransitionComplete != null)
            {
                lOnTransitionComplete();
            }
        });

        while (!lTransitionComplete)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Poses the shooter with the force display sized and aimed from the stored X and Z force. It
    /// yields one frame so the pose is shown before the current player acts on the stored shot.
    /// </summary>
    IEnumerator ChargeAndShot()
    {
        TeamController team = SingletonMonoBehaviour<MatchController>.Instance.MatchTeams[m_ReplayData.ReplayShot.teamIndex];

        Puck.ActivePuck = team.Players[m_ReplayData.ReplayShot.puckIndex];
        Puck puck = Puck.ActivePuck;

        var shotVector = new BrivaRo.Physics2D.FpVector2(m_ReplayData.ReplayShot.X_Force, m_ReplayData.ReplayShot.Z_Force);
        var shotVectorFloat = new Vector3(shotVector.x.FloatValue, 0, shotVector.y.FloatValue);

        team.ForceDisplay.SetForce(shotVectorFloat);

        puck.PlayerAnimator.SetDashAnticipation(1);
        puck.RefreshTransform();

        team.ForceDisplay.MoveToTarget(puck.transform);

        puck.TurnToDirection(shotVectorFloat, true);
        yield return null;

        team.ForceDisplay.Disable();

        SingletonMonoBehaviour<MatchController>.Instance.CurrentPlayer.ActOnShot(m_ReplayData.ReplayShot);

        // Recorded nudges are re-applied to their pucks right after the shot, in stored order.
        // Jump entries trigger nudge animation 0 and plain nudges animation 1; null nudge data
        // skips this step.
        if(m_ReplayData.Nudges != null && m_ReplayData.Nudges.nudges != null)
        {
            for(int i = 0; i < m_ReplayData.Nudges.nudges.Count; ++i)
            {
                NudgeData.Nudge nudge = m_ReplayData.Nudges.nudges[i];

                TeamController nudgeTeam = SingletonMonoBehaviour<MatchController>.Instance.MatchTeams[nudge.teamIndex];
                Puck nudgePuck = nudgeTeam.Players[nudge.puckIndex];

                nudgePuck.ApplyForce(nudge.force, true);

                if(nudge.jump)
                {
                    nudgePuck.PlayerAnimator.TriggerNudge(0, true);
                }
                else
                {
                    nudgePuck.PlayerAnimator.TriggerNudge(1, true);
                }
            }
        }
    }


    /// <summary>
    /// For each cut: restore its snapshot, replay the shot if its start position is 0, then wait
    /// either a fixed duration or until the ball has stayed in the goal long enough. Ball trails
    /// are cleared before the next cut.
    /// </summary>
    IEnumerator PlaySequence()
    {
        while (m_ShotQueue.Count > 0)
        {
			m_FocusOrderIndex = 0;

            Shot activeShot = m_ShotQueue.Dequeue();
            activeShot.InitShot(this);
            
            // Don't need to record last player so clear it
            Puck.ActivePuck = null;

            if (activeShot.startPosition == 0)
            {
                yield return StartCoroutine(ChargeAndShot());
            }

            // At the moment, all are dynamic durations
            if (activeShot.duration > 0)
            {
                float elapsed = 0f;
                while (elapsed < activeShot.duration)
                {
                    elapsed += Time.deltaTime;
                    yield return null;
                }
            }
            else
            {
                yield return StartCoroutine(BallInGoalEarlyEscape());
            }

            SingletonMonoBehaviour<MatchController>.Instance.MatchBall.ResetTrails();
        }

        Puck.ActivePuck = null;
    }

    /// <summary>
    /// Time counts only once the ball is first seen in the goal trigger, and it keeps counting even
    /// if the ball leaves. Time.deltaTime is scaled, so 1.5 s at timeScale 0.75 takes 2 real
    /// seconds.
    /// </summary>
    IEnumerator BallInGoalEarlyEscape()
    {
        float elapsed = 0;
        bool counting = false;

        while (elapsed < m_InGoalExitTime)
        {
            if (!counting)
            {
                if (SingletonMonoBehaviour<MatchController>.Instance.MatchBall.CurrentlyInGoalTrigger)
                {
                    counting = true;
                }
            }
            else
            {
                elapsed += Time.deltaTime;
            }

            yield return null;
        }
    }

    #endregion

    /// <summary>
    /// Shared end point for finished, skipped and empty replays. It restores time scale and clears
    /// per-replay state, including the previous anchor, before calling the caller's callback.
    /// </summary>
    void OnReplayComplete()
    {
        Time.timeScale = 1f;
        SingletonMonoBehaviour<MatchController>.Instance.MatchBall.ResetTrails();
        m_ReplaysShown = 0;
		m_PrevCamAnchor = null;

        m_ReplayCamerBehaviour.SetTarget(null, false);

        if(m_OnReplayComplete != null)
        {
            m_OnReplayComplete();
        }
    }
}
