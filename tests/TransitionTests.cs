/*
 * Builds a Transitions object with a BlackFade child holding a UIWidget and a TweenAlpha, plays
 * the black fade, and records the order and state of its two callbacks. The object stays inactive
 * while the components are added and m_BlackFade is set, so Unity runs their Awake only once the
 * fade is in place.
 */
using UnityEngine;
using Xunit;

public class TransitionTests
{
	public TransitionTests()
	{
		Engine.Reset();
	}

	[Fact]
	public void BlackFadeCoversThenClearsOverFrames()
	{
		GameObject lObject = new GameObject("Transitions");
		lObject.SetActive(false);
		Transitions lTransitions = lObject.AddComponent<Transitions>();
		GameObject lFadeObject = new GameObject("BlackFade");
		lFadeObject.transform.SetParent(lObject.transform);
		UIWidget lFadeWidget = lFadeObject.AddComponent<UIWidget>();
		TweenAlpha lFade = lFadeObject.AddComponent<TweenAlpha>();
		lFade.from = 0f; lFade.to = 1f; lFade.duration = 0.25f;
		MainSceneBoot.Set(lTransitions, "m_BlackFade", lFade);
		lObject.SetActive(true);

		string lSteps = "";
		lTransitions.PlayTransition(Transitions.eTransitionTypes.BlackFade, () => lSteps += "covered(" + lFadeWidget.alpha + ") ", () => lSteps += "clear");

		Assert.True(lTransitions.IsTransitioning);
		Assert.True(Engine.RunUntil(() => !lTransitions.IsTransitioning, 100));
		// The first callback ran with the widget fully covered (alpha 1) and before the second;
		// once the transition is done the fade object is switched off.
		Assert.Equal("covered(1) clear", lSteps);
		Assert.False(lFadeObject.activeSelf);
	}
}
