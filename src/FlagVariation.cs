/*
 * Randomizes a flag's Animator on every enable, picking a speed multiplier and an offset from the
 * inspector ranges, and mirrors it when a draw made once in Awake is below 0.5.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlagVariation : MonoBehaviour 
{
	[SerializeField][Range(0.5f, 5.0f)]
	private float m_MinSpeedValue = 1f;
	[SerializeField][Range(0.5f, 5.0f)]
	private float m_MaxSpeedValue = 1f;
	[SerializeField][Range(0f, 5.0f)]
	private float m_MinOffsetValue;
	[SerializeField][Range(0f, 5.0f)]
	private float m_MaxOffsetValue = 1f;

	private float m_RandomValue;

	private Animator m_Animator;

	private void Awake()
	{
		m_Animator = GetComponent<Animator>();
		// Drawn only once, so the mirror choice holds across every later enable.
		m_RandomValue = Random.value;
	}

	private void OnEnable()
	{
		m_Animator.SetFloat("SpeedMultiplier", Random.Range(m_MinSpeedValue, m_MaxSpeedValue));
		m_Animator.SetFloat("Offset",Random.Range(m_MinOffsetValue, m_MaxOffsetValue));

		if(m_RandomValue < 0.5f)
		{
			m_Animator.SetBool("Mirror", true);
		}
	}
}
