/*
 * Watches for the ball entering this team's penalty area during the opposing active puck's shot
 * and plays either a near-miss reaction or anticipation audio. Setting m_IsInBox makes this fire
 * once until the ball leaves. Football.PostShotReset later reads IsInBox, clears it and starts
 * FadeVolume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrivaRo.Attributes;
using BrivaRo.Physics2D;
using IxmeZa;

public class NearMissTrigger : MonoBehaviour {
	#region Inspector Variables
	[SerializeField]
	private TeamController.TeamType m_Team;
	[SerializeField]
	private FFSoundMarker		m_NearMissAudio			= null;
    [SerializeField]
    private FFSoundMarker       m_AnticipationAudio     = null;
	#endregion

	private const float			MINIMUM_MAGNITUDE		= 5f;

	[ReadOnly]
	[SerializeField]
	private bool				m_IsInBox				= false;

    private AudioSource         m_BuildUpAudio          = null;
	#region Public Properties
	public FFSoundMarker		NearMissAudio			{ get { return m_NearMissAudio; } }
	public TeamController.TeamType Team				{ get { return m_Team; } }
	public PhysicsBox			TriggerBox				{ get { return GetComponent<PhysicsBox>(); } }
	/// <summary>
	/// The getter tests live overlap between this box and the match ball's bounds and does not read
	/// m_IsInBox; the setter only writes the field.
	/// </summary>
	public bool					IsInBox					{ get { return GetComponent<PhysicsBox>().Bounds.Overlaps(MatchController.Instance.MatchBall.Bounds); } set { m_IsInBox = value;} }
	#endregion

	private void OnFuzzyPhysicsTriggerEnter(PhysicsBody lOther) {
		if (Puck.ActivePuck != null &&
		   m_Team != Puck.ActivePuck.Team.Team &&
		   lOther.gameObject.CompareTag("Ball") &&
		   !MatchController.Instance.IsHighlight && !m_IsInBox && !MatchController.Instance.HasGoalBeenScored) {

			m_IsInBox = true;

			// A slow entry, below 5 units per second, counts as a near miss at once, while a
			// faster one starts build-up audio that is kept for fading.
			if (MatchController.Instance.MatchBall.Velocity.magnitude.FloatValue < MINIMUM_MAGNITUDE) {
				Puck.ActivePuck.PlayerAnimator.PlayReaction("MissGoal", false, true);
				m_NearMissAudio.Play();
			}
            else {
                m_BuildUpAudio = m_AnticipationAudio.Play();
                if (m_BuildUpAudio != null) {
                    m_BuildUpAudio.volume = 1.0f;
                }
			}
		}
	}

	private void OnFuzzyPhysicsTriggerExit(PhysicsBody lOther) {
		if (lOther.gameObject.CompareTag("Ball") && m_IsInBox) {
			m_IsInBox = false;
		}
	}

	/// <summary>
	/// Waits lDelay seconds, then lowers volume to zero at 1/lDuration per second; for example,
	/// volume 1 over 3 seconds. If no build-up audio was started, this does nothing.
	/// </summary>
	public IEnumerator FadeVolume(float lDuration, float lDelay = 0.0f) {
		if (m_BuildUpAudio != null) {
			float lElapsingTime = 0.0f;
			while (lElapsingTime < lDelay) {
				lElapsingTime += Time.deltaTime;
				yield return 0;
			}

			float t = m_BuildUpAudio.volume;
			while (t > 0f) {
				t -= Time.deltaTime / lDuration;
				m_BuildUpAudio.volume = t;
				yield return 0;
			}
		}
	}
}
