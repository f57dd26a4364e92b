/*
 * While the Animator is in this state, sets its speed to a random value, or adds that value to the
 * current speed when m_Inclusive is set. The earlier speed is restored on exit.
 */
using UnityEngine;

public class RandomAnimationPlaybackSpeed : StateMachineBehaviour
{
	[SerializeField, Tooltip("Minimum time (secs)")]
	private float m_MinTime = 1;
	[SerializeField, Tooltip("Maximum time (secs)")]
	private float m_MaxTime = 1;

	[SerializeField, Tooltip("Add to the current speed")]
	private bool m_Inclusive = false;

	private float m_OldSpeed;

	override public void OnStateEnter(Animator lAnimator, AnimatorStateInfo lStateInfo, int lLayerIndex)
	{
		// Saved before the change so OnStateExit can put it back. With m_Inclusive, a speed of 1
		// and a range of 0.5 to 1 give a speed between 1.5 and 2.
		m_OldSpeed = lAnimator.speed;

		base.OnStateEnter(lAnimator, lStateInfo, lLayerIndex);

		if(m_Inclusive == true)
		{
			lAnimator.speed += Random.Range(m_MinTime, m_MaxTime);
		}
		else
		{
			lAnimator.speed = Random.Range(m_MinTime, m_MaxTime);
		}
	}

	override public void OnStateExit(Animator lAnimator, AnimatorStateInfo lStateInfo, int lLayerIndex)
	{
		base.OnStateExit(lAnimator, lStateInfo, lLayerIndex);

		lAnimator.speed = m_OldSpeed;
	}
}
