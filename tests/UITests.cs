/*
 * xUnit tests that build small UI object trees in code and check their behaviour: localised label
 * text, argument filling, plural and fallback lookups, a button click dismissing a prompt,
 * swipe-menu centering and a progress-bar tween. xUnit makes a new instance for each test, so the
 * constructor's Engine.Reset runs before every test. Tests that need frames to pass call
 * Engine.RunUntil with a limit of 300. Private fields are assigned by name through
 * MainSceneBoot.Set.
 */
using UnityEngine;
using Xunit;

public class UITests
{
	public UITests()
	{
		Engine.Reset();
	}

	static LocalisationManager Localisation()
	{
		return new GameObject("Localisation").AddComponent<LocalisationManager>();
	}

	[Fact]
	public void LocalisedLabelShowsTheShippedText()
	{
		Localisation();
		GameObject lObject = new GameObject("Title");
		lObject.SetActive(false);
		UILabel lLabel = lObject.AddComponent<UILabel>();
		lObject.AddComponent<UILocalisation>().m_Id = "AdvertPopupTitle";

		lObject.SetActive(true);

		Assert.Equal("Advert popup title", lLabel.text);
		Assert.Equal("en", LocalisationManager.Instance.CurrentLanguage);
	}

	[Fact]
	public void LocalisationFillsArgumentsPicksPluralsAndFallsBackToTheKey()
	{
		LocalisationManager lManager = Localisation();

		Assert.Equal("Challenge description: 3", lManager.GetLocalisation(LocalisationEnum.ChallengeDescription, "3"));
		// GetLocalisationPlural returns a format string chosen by count, so 1 gives the singular
		// form and 5 the plural, and string.Format then inserts the number.
		Assert.Equal("1 hour", string.Format(lManager.GetLocalisationPlural(LocalisationEnum.Hour.ToString(), 1), 1));
		Assert.Equal("5 hours", string.Format(lManager.GetLocalisationPlural(LocalisationEnum.Hour.ToString(), 5), 5));
		// An unknown key comes back unchanged as the result.
		Assert.Equal("EventName_Unknown", lManager.GetLocalisation("EventName_Unknown"));
	}

	[Fact]
	public void ButtonClickRunsItsEventDelegate()
	{
		GameObject lPromptObject = new GameObject("CharacterPrompt");
		lPromptObject.SetActive(false);
		UICharacterPrompt lPrompt = lPromptObject.AddComponent<UICharacterPrompt>();
		GameObject lRoot = new GameObject("PromptRoot");
		lRoot.transform.SetParent(lPromptObject.transform);
		GameObject lBlocker = new GameObject("FullBlocker");
		lBlocker.transform.SetParent(lPromptObject.transform);
		UIButton lButton = lBlocker.AddComponent<UIButton>();
		lButton.onClick.Add(new EventDelegate(lPrompt, "Hide"));
		// These private fields are filled by name before the prompt is activated.
		MainSceneBoot.Set(lPrompt, "m_TweenController", lPromptObject.AddComponent<TweenGroupController>());
		MainSceneBoot.Set(lPrompt, "m_FullBlocker", lBlocker);
		MainSceneBoot.Set(lPrompt, "m_PromptRoot", lRoot);
		lPromptObject.SetActive(true);
		// The controller gets exactly one tween group, named "TextPromptShow".
		MainSceneBoot.Set(lPrompt.GetComponent<TweenGroupController>(), "_tweenGroups", new[] { new TweenGroupController.TweenGroup { TweenGroupName = "TextPromptShow" } });

		bool lDismissed = false;
		lPrompt.ShowPromptMessage("Heading", "Tap to go on", true, false, () => lDismissed = true);
		Assert.True(lBlocker.activeSelf);

		// The click reaches the blocker's EventDelegate, which calls Hide on the prompt. That runs
		// the dismiss callback and deactivates both the root and the blocker.
		Assert.True(UICamera.SimulateClick(lBlocker));

		Assert.True(lDismissed);
		Assert.False(lRoot.activeSelf);
		Assert.False(lBlocker.activeSelf);
	}

	[Fact]
	public void SwipeMenuFocusesAPanelOnceTheViewArrives()
	{
		GameObject lView = new GameObject("ScrollView");
		lView.AddComponent<UIPanel>();
		lView.AddComponent<UIScrollView>();
		GameObject lMenuObject = new GameObject("SwipeMenu");
		lMenuObject.transform.SetParent(lView.transform);
		lMenuObject.AddComponent<UICenterOnChild>();
		UISwipeMenu lMenu = lMenuObject.AddComponent<UISwipeMenu>();
		GameObject lStore = new GameObject("SwipeMenu_StorePanel");
		lStore.transform.SetParent(lMenuObject.transform);
		lStore.transform.localPosition = new Vector3(1000f, 0f, 0f);
		UISwipeMenuPanel lPanel = lStore.AddComponent<UISwipeMenuPanel>();
		lStore.AddComponent<UIDragScrollView>();

		UISwipeMenuPanel lStarted = null, lCompleted = null;
		lMenu.OnFocusChangeStarted += p => lStarted = p;
		lMenu.OnFocusChangeComplete += p => lCompleted = p;

		Assert.Same(lPanel, lMenu.GetPanelFromType<UIDragScrollView>());
		lMenu.CenterOnPanel(lMenu.GetPanelFromName("SwipeMenu_StorePanel"));

		Assert.Same(lPanel, lStarted);
		Assert.Same(lPanel, lMenu.TargetPanel);
		// Right after CenterOnPanel only the target is set, and FocusedPanel stays null until the
		// move finishes.
		Assert.Null(lMenu.FocusedPanel);

		// RunUntil returns false if the completion event has not fired within the limit of 300.
		Assert.True(Engine.RunUntil(() => lCompleted != null, 300));
		Assert.Same(lPanel, lMenu.FocusedPanel);
		Assert.Equal(-1000f, lView.transform.localPosition.x, 1);
	}

	[Fact]
	public void ProgressTweenMovesTheBarFromItsValueToTheTarget()
	{
		UIProgressBar lBar = new GameObject("Bar").AddComponent<UIProgressBar>();
		lBar.value = 0.2f;

		TweenProgress.Begin(lBar.gameObject, 0.5f, 0.8f);
		// The first wait shows the value starts rising from 0.2, and the second shows it reaches
		// the 0.8 target.
		Assert.True(Engine.RunUntil(() => lBar.value > 0.2f, 300));
		Assert.True(Engine.RunUntil(() => lBar.value >= 0.8f, 300));
	}
}
