using System;
using UnityEngine;

/// <summary>
/// Full-screen transitions: the hex sheet, or a black fade. Each calls back once the screen is
/// covered and again once it is clear.
/// </summary>
public class Transitions : SingletonMonoBehaviour<Transitions>
{
	public enum eTransitionTypes
	{
		HexSheet,
		BlackFade
	}

	[SerializeField]
	private HexTransition m_HexTransition;

	[SerializeField]
	private TweenAlpha m_BlackFade;

	private Action m_OnFadeCovered;
	private Action m_OnFadeComplete;
	private bool m_Fading;

	public bool IsTransitioning
	{
		get { return m_Fading || (m_HexTransition != null && m_HexTransition.IsTransitioning); }
	}

	public void PlayTransition(eTransitionTypes lType, Action lOnCovered, Action lOnComplete)
	{
		if (lType == eTransitionTypes.HexSheet && m_HexTransition != null)
		{
			m_HexTransition.PlayTransition(lOnCovered, lOnComplete);
		}
		else if (lType == eTransitionTypes.BlackFade && m_BlackFade != null)
		{
			m_OnFadeCovered = lOnCovered;
			m_OnFadeComplete = lOnComplete;
			m_Fading = true;

			m_BlackFade.gameObject.SetActive(true);
			m_BlackFade.SetOnFinished(OnFadeFinished);
			m_BlackFade.PlayForward();
			m_BlackFade.ResetToBeginning();
		}
		else
		{
			// Nothing to play: the screen counts as covered and cleared at once.
			if (lOnCovered != null)
			{
				lOnCovered();
			}
			if (lOnComplete != null)
			{
				lOnComplete();
			}
		}
	}

	/// <summary>
	/// The fade in ends with the screen covered and plays back out; the fade out ends the
	/// transition.
	/// </summary>
	private void OnFadeFinished()
	{
		if (m_BlackFade.direction == AnimationOrTween.Direction.Forward)
		{
			if (m_OnFadeCovered != null)
			{
				m_OnFadeCovered();
			}
			m_BlackFade.PlayReverse();
		}
		else
		{
			m_Fading = false;
			m_BlackFade.gameObject.SetActive(false);

			if (m_OnFadeComplete != null)
			{
				m_OnFadeComplete();
			}
		}
	}
}
