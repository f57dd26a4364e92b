#pragma warning disable 0649
using UnityEngine;
using System.Collections;

/// <summary>
///  Simple display of a progress bar, designed to be animated when changed.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class LinearStatBar : MonoBehaviour 
{
	[SerializeField] private float 					m_AnimationDuration 		= 0;
	[SerializeField] private AnimationCurve 		m_AnimCurve 				= null;
	[SerializeField] private UIProgressColourizer	m_ProgressColourizer		= null;

	private UISprite 	m_BarSprite 		= null;
	private float 		m_CurrentProgress 	= 0;

	/// <summary>
	///  Caches required data.
	/// </summary>
	private void OnEnable()
	{
		m_BarSprite = GetComponent<UISprite>();

		// Reapplies the cached progress, since the sprite reference is only available from this
		// point on.
		SetProgress(m_CurrentProgress);
	}

	/// <summary>
	///  Sets the progress of the bar.
	/// </summary>
	/// <param name="lProgress">Progress to transition to or be at.</param>
	/// <param name="lAnimate">If set to <c>true</c> animate to progress.</param>
	public void SetProgress(float lProgress, bool lAnimate = false)
	{
		if(!lAnimate)
		{
			// Only the immediate path clamps; an animated target outside 0 to 1 passes through
			// until the final SetProgress here clamps it.
			m_CurrentProgress = Mathf.Clamp01(lProgress);

			if(m_BarSprite != null)
			{
				m_BarSprite.fillAmount = m_CurrentProgress;
			}

			if(m_ProgressColourizer != null)
			{
				m_ProgressColourizer.Refresh(m_CurrentProgress);
			}
		}
		else
		{
			// Earlier animations are not stopped, so overlapping calls run side by side and the
			// last frame written wins.
			StartCoroutine(AnimateToValue(lProgress));
		}
	}

	/// <summary>
	/// Coroutine: Animates this instance progress to the given target value.
	/// </summary>
	/// <param name="lTargetValue">Value to animate to.</param>
	/// <param name="lOnUpdate">Callback for value when updated.</param>
	/// <param name="lOnComplete">Callback for when animation is complete.</param>
	public IEnumerator AnimateToValue(float lTargetValue, System.Action<float> lOnUpdate = null, System.Action lOnComplete = null)
	{
		// Starts from whatever value is shown now, so a new animation resumes from the middle of
		// an older one.
		float lDifference 		= lTargetValue - m_CurrentProgress;
		float lAnimationTime 	= 0;
		float lStartProgress 	= m_CurrentProgress;

		// A zero duration skips the loop and jumps straight to the target.
		while(lAnimationTime < m_AnimationDuration)
		{
			lAnimationTime += Time.deltaTime;
			// Normalised time, so the curve is read on 0 to 1 whatever the duration.
			float lAnimProg = lAnimationTime / m_AnimationDuration;
			float lNewProgress = lStartProgress + (lDifference * m_AnimCurve.Evaluate(lAnimProg));
		
			SetProgress(lNewProgress);

			if(lOnUpdate != null)
			{
				lOnUpdate(lNewProgress);
			}

			yield return new WaitForEndOfFrame();
		}

		// Setting the target at the end makes the bar finish exactly there even if the curve or
		// the last step falls short.
		SetProgress(lTargetValue);

		if(lOnComplete != null)
		{
			lOnComplete();
		}
	}
}
