/*
 * On entering this state machine, clears each listed Animator trigger so triggers set earlier
 * don't fire inside it. Null or empty names are skipped.
 */
using UnityEngine;

public class ResetTriggers : StateMachineBehaviour
{
	[SerializeField, Tooltip("Inclusive")]
	private string[] m_TriggerName;

	override public void OnStateMachineEnter(Animator lAnimator, int lStateMachinePathHash)
	{
		base.OnStateMachineEnter(lAnimator, lStateMachinePathHash);

		for(int i = 0; i < m_TriggerName.Length; i++)
		{
			if(string.IsNullOrEmpty(m_TriggerName[i]) == false && lAnimator != null)
			{
				lAnimator.ResetTrigger(m_TriggerName[i]);
			}
		}
	}
}
