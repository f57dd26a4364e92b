/*
 * Bobs the object up and down above its starting height by adding two sine waves. Each wave's
 * amplitude and frequency are random per instance, so crowd members move out of step.
 */
using UnityEngine;

public class CrowdMovement : MonoBehaviour
{
	[SerializeField]
	private float m_Amplitude = 2;
	[SerializeField]
	private float m_Speed = 2;

	private float m_CurrentTime;
	private float m_RandomA, m_RandomB;
    private float m_RandomAA, m_RandomBB;
	private float m_StartHeight;

	void Awake()
	{
        m_RandomA = Random.value;
        m_RandomAA = Random.value;
        m_RandomB = Random.value;
        m_RandomBB = Random.value;

        m_StartHeight = transform.position.y;
	}

	void Update()
	{
		m_CurrentTime += Time.deltaTime;

		Vector3 lNewPosition = transform.position;

        float lSin1 = m_RandomA * Mathf.Sin(m_RandomAA * m_CurrentTime * m_Speed);
        float lSin2 = m_RandomB * Mathf.Sin(m_RandomBB * m_CurrentTime * m_Speed);
		
		float lCombinedSins = (lSin1 + lSin2) * m_Amplitude;
		
		// The absolute value keeps the object at or above its start height. Because Random.value
		// is at most 1, the rise never exceeds 2 * m_Amplitude.
		lNewPosition.y = m_StartHeight + (Mathf.Abs(lCombinedSins) );
		transform.position = lNewPosition;
	}
}
