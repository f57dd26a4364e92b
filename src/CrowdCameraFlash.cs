/*
 * Replays every UITweener on this object after a random wait of two to six seconds, over and over,
 * while the object is enabled. The coroutine restarts itself after each flash, and its handle is
 * kept so OnEnable and OnDisable can stop it.
 */
using UnityEngine;
using System.Collections;

public class CrowdCameraFlash : MonoBehaviour
{
    private UITweener[]     m_Tweens;
    private Coroutine       m_Routine;
    private Vector2         m_TimeRange = new Vector2(2.0f, 6.0f);

    private void OnEnable()
    {
        // Stopping the running loop first keeps a re-enable from starting a second loop.
        if (m_Routine != null) StopCoroutine(m_Routine);
        m_Routine = StartCoroutine(_Flash());
    }

    private void OnDisable()
    {
        if (m_Routine != null)
        {
            StopCoroutine(m_Routine);
            m_Routine = null;
        }
    }

    private IEnumerator _Flash()
    {
        if (m_Tweens == null || m_Tweens.Length == 0)
        {
            m_Tweens = GetComponents<UITweener>();
        }

        if (m_Tweens.Length > 0)
        {
            float lDelay = Random.Range(m_TimeRange.x, m_TimeRange.y);
            
            while (lDelay > 0.0f)
            {
                lDelay -= Time.deltaTime;
                yield return null;
            }
            
            for (int i = 0; i < m_Tweens.Length; ++i)
            {
                m_Tweens[i].PlayForward();
                m_Tweens[i].ResetToBeginning();
            }
            
            // Each cycle starts a fresh coroutine and stores its handle, so m_Routine refers to
            // the newest cycle.
            m_Routine = StartCoroutine(_Flash());
        }
        else
        {
            m_Routine = null;
        }
    }
}
