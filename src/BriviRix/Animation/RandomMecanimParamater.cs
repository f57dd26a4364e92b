/*
 * Sets a named Animator integer parameter to a random value when the state machine is entered, but
 * only while the Animator's "Random" bool is true.
 */
using UnityEngine;

namespace BriviRix.Animation
{
	public class RandomMecanimParamater : StateMachineBehaviour
	{
		[SerializeField]
		private string m_FieldName;
		[SerializeField, Tooltip("Inclusive")]
		private int m_Min;
		[SerializeField, Tooltip("Exclusive")]
		private int m_Max;

		override public void OnStateMachineEnter(Animator lAnimator, int lStateMachinePathHash)
		{
			base.OnStateMachineEnter(lAnimator, lStateMachinePathHash);

			if(string.IsNullOrEmpty(m_FieldName) == false && lAnimator != null && lAnimator.GetBool("Random") == true)
			{
				// Integer Random.Range excludes the maximum, so a min of 0 and a max of 3 give 0,
				// 1 or 2.
				lAnimator.SetInteger(m_FieldName, Random.Range(m_Min, m_Max));
			}
		}
	}
}
