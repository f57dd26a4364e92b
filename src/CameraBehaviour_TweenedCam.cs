/*
 * Plays a goal camera tween chosen by scoring team and calls back once, either when that tween
 * group finishes or after m_MaxTime seconds, whichever comes first.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A camera view powered by a tween group that you can trigger to play upon action.
/// </summary>
public class CameraBehaviour_TweenedCam : CameraBehaviour
{
	[SerializeField]
	private TweenGroupController m_TweenController;
	[SerializeField]
	private float m_MaxTime;

	[SerializeField]
	private Transform m_TeamAScored;
	[SerializeField]
	private Transform m_TeamBScored;

	private string m_TweenGroup;
	private System.Action m_OnComplete;
	private Vector3 m_NormalTo;
	private Vector3 m_NormalFrom;

	private Transform m_Anchor;

	public override Vector3 Position
    {
        // Follows the chosen anchor once PlayTween has set one, and otherwise this object's
        // transform.
        get { return (m_Anchor != null) ? m_Anchor.position : base.Position; }
    }

	public override Quaternion Rotation
    {
        get { return (m_Anchor != null) ? m_Anchor.rotation : base.Rotation; }
    }

	
	public void PlayTween(TeamController.TeamType lScoringTeam, System.Action lOnComplete)
    {
		// Stops a previous play's timer so it cannot complete this one.
		StopAllCoroutines();

		//Find anchor
		if (lScoringTeam == TeamController.TeamType.TeamA)
		{
			m_Anchor = m_TeamAScored;
		}
		else
        {
			m_Anchor = m_TeamBScored;
        }

        // The tween group is named after the anchor transform.
        m_TweenGroup = m_Anchor.name;
        m_OnComplete = lOnComplete;
		m_TweenController.OnTweenGroupFinished += _TweenComplete;
		m_TweenController.PlayTweenGroupForward(m_TweenGroup, true);

		StartCoroutine(_MaxTimer(m_MaxTime));
	}

	public void CancelCallback()
	{
		m_OnComplete = null;
	}

	private void _TweenComplete(int lGroupIndex, string lGroupName)
    {
		// The name check ignores other groups, and clearing the callback makes the later of tween
		// and timer do nothing.
		if (m_OnComplete != null && lGroupName.Equals(m_TweenGroup))
		{
			m_OnComplete();
			m_OnComplete = null;

			m_TweenController.OnTweenGroupFinished -= _TweenComplete;
		}
    }

	private IEnumerator _MaxTimer(float lTime)
    {
		// With m_MaxTime zero or less, the loop is skipped and completion runs at once.
		while(lTime > 0)
        {
			lTime -= Time.deltaTime;
			yield return null;
        }

		_TweenComplete(0, m_TweenGroup);
    }
}
