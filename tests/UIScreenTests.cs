/*
 * Exercises the screen stack end to end in the stubbed engine. Each test builds a UI root while it
 * is inactive, attaches screens and their windows, then activates the root so everything wakes
 * together. The constructor resets the engine and clears the screen stack, so no TopScreen carries
 * over from an earlier test. Screen builds a popup whose intro and outro tween groups drive a
 * widget's alpha. The tests check IsScreenActive, TopScreen and window activity straight after
 * each call, then step frames with Engine.RunUntil to watch the transitions finish.
 */
using UnityEngine;
using Xunit;

public class UIScreenTests
{
	public UIScreenTests()
	{
		Engine.Reset();
		UIScreenBase.ClearStack(false);
	}

	/// <summary>
	/// Every helper builds its hierarchy through this, so paths such as
	/// "LeagueInfoInner/FullScreenBlocker" resolve with transform.Find.
	/// </summary>
	static GameObject Child(GameObject lParent, string lName)
	{
		GameObject lObject = new GameObject(lName);
		lObject.transform.SetParent(lParent.transform);
		return lObject;
	}

	/// <summary>
	/// A screen under the root with its window ("[name]Inner", closed) holding a tweened popup
	/// marker, a widget that fades in over the intro and out over the outro, and a click-outside
	/// blocker.
	/// </summary>
	static T Screen<T>(GameObject lRoot, string lInner) where T : UIScreen
	{
		GameObject lObject = Child(lRoot, typeof(T).Name);
		T lScreen = lObject.AddComponent<T>();
		GameObject lWindow = Child(lObject, lInner);
		// The window starts inactive, so the later activeSelf checks prove that showing the screen
		// opened it.
		lWindow.SetActive(false);
		lWindow.AddComponent<FFPooledWindow>();
		TweenGroupController lTweens = lWindow.AddComponent<TweenGroupController>();
		// Group index 0 is the intro and 1 the outro; the two TweenAlpha components below choose
		// their group by these indices.
		MainSceneBoot.Set(lTweens, "_tweenGroups", new[]
		{
			new TweenGroupController.TweenGroup { TweenGroupName = "Intro", TweenGroupIndex = 0 },
			new TweenGroupController.TweenGroup { TweenGroupName = "Outro", TweenGroupIndex = 1 },
		});
		lWindow.AddComponent<TweenedPopupMarker>();
		GameObject lContent = Child(lWindow, "Content");
		lContent.AddComponent<UIWidget>();
		TweenAlpha lIn = lContent.AddComponent<TweenAlpha>();
		lIn.from = 0f; lIn.to = 1f; lIn.duration = 0.3f; lIn.tweenGroup = 0;
		TweenAlpha lOut = lContent.AddComponent<TweenAlpha>();
		lOut.from = 1f; lOut.to = 0f; lOut.duration = 0.3f; lOut.tweenGroup = 1;
		// The outro tween starts disabled, so only the fade-in is live when the window first
		// activates.
		lOut.enabled = false;
		// The blocker is a button, so UICamera.SimulateClick has something to hit when
		// click-outside closing is tested.
		Child(lWindow, "FullScreenBlocker").AddComponent<UIButton>();
		return lScreen;
	}

	/// <summary>The UI root as the scene holds it: the UI object and the screens under it.</summary>
	static GameObject Root()
	{
		GameObject lRoot = new GameObject("UI Root");
		// The root stays inactive while children are added, so all screens are in place before any
		// of them wakes.
		lRoot.SetActive(false);
		lRoot.AddComponent<UIRoot>();
		Child(lRoot, "UI").AddComponent<UI>();
		return lRoot;
	}

	static float Alpha(UIScreen lScreen)
	{
		return lScreen.GetComponentInChildren<UIWidget>(true).alpha;
	}

	[Fact]
	public void GetScreenFindsScreensBuiltUnderTheRoot()
	{
		GameObject lRoot = Root();
		LeagueInfoScreen lInfo = Screen<LeagueInfoScreen>(lRoot, "LeagueInfoInner");
		// This screen is attached bare, with no window, and GetScreen still finds it.
		LookingForOpponentScreen lLooking = Child(lRoot, "LookingForOpponent").AddComponent<LookingForOpponentScreen>();
		lRoot.SetActive(true);

		Assert.Same(lInfo, UI.Instance.GetScreen<LeagueInfoScreen>());
		Assert.Same(lLooking, SingletonMonoBehaviour<UI>.Instance.GetScreen<LookingForOpponentScreen>());
		// A screen type with nothing built under the root yields null.
		Assert.Null(UI.Instance.GetScreen<LoadingScreen>());
	}

	[Fact]
	public void PopupShowsAndHidesThroughItsTransitions()
	{
		GameObject lRoot = Root();
		LeagueInfoScreen lPopup = Screen<LeagueInfoScreen>(lRoot, "LeagueInfoInner");
		lRoot.SetActive(true);
		GameObject lWindow = lPopup.transform.Find("LeagueInfoInner").gameObject;
		TweenedPopupMarker lMarker = lWindow.GetComponent<TweenedPopupMarker>();
		bool lIntroDone = false;
		lMarker.OnIntroComplete += () => lIntroDone = true;

		UI.Instance.ShowMenu<LeagueInfoScreen>();

		// State changes at once: the popup is active and on top of the stack while its intro tween
		// is still running.
		Assert.True(lPopup.IsScreenActive && lPopup.IsPopup);
		Assert.Same(lPopup, UIScreenBase.TopScreen);
		Assert.True(lWindow.activeSelf);
		// RunUntil is asserted true, so the intro must complete within its 100-frame limit and
		// leave alpha at 1.
		Assert.True(Engine.RunUntil(() => lIntroDone, 100));
		Assert.Equal(1f, Alpha(lPopup), 3);

		lPopup.HideMenu();

		// Hiding pops the stack at once but leaves the window open while the outro plays; the
		// window deactivates only after the fade reaches alpha 0.
		Assert.False(lPopup.IsScreenActive);
		Assert.Null(UIScreenBase.TopScreen);
		Assert.True(lWindow.activeSelf);
		Assert.True(Engine.RunUntil(() => !lWindow.activeSelf, 100));
		Assert.Equal(0f, Alpha(lPopup), 3);

		// The flag is cleared so that the second wait proves a fresh intro ran.
		lIntroDone = false;
		lPopup.ShowMenu();

		Assert.True(Engine.RunUntil(() => lIntroDone, 100));
		Assert.True(lWindow.activeSelf);
		Assert.Equal(1f, Alpha(lPopup), 3);
	}

	[Fact]
	public void ClickOutsideOrBackClosesAPopupUnlessItForbidsIt()
	{
		GameObject lRoot = Root();
		LeagueInfoScreen lPopup = Screen<LeagueInfoScreen>(lRoot, "LeagueInfoInner");
		MaintenaceMode lMaintenance = Screen<MaintenaceMode>(lRoot, "MaintenanceMessageInner");
		// Only MaintenaceMode is handed its popup marker here, under m_TweenedPopupMarker.
		MainSceneBoot.Set(lMaintenance, "m_TweenedPopupMarker", lMaintenance.GetComponentInChildren<TweenedPopupMarker>(true));
		lRoot.SetActive(true);

		lPopup.ShowMenu();
		// The same blocker click closes LeagueInfoScreen but leaves MaintenaceMode open; the back
		// button still closes it.
		Assert.True(UICamera.SimulateClick(lPopup.transform.Find("LeagueInfoInner/FullScreenBlocker").gameObject));
		Assert.False(lPopup.IsScreenActive);

		lMaintenance.ShowMenu();
		Assert.True(UICamera.SimulateClick(lMaintenance.transform.Find("MaintenanceMessageInner/FullScreenBlocker").gameObject));
		Assert.True(lMaintenance.IsScreenActive);

		((UIScreen)UIScreenBase.TopScreen).FireBackButton();
		Assert.False(lMaintenance.IsScreenActive);
	}

	[Fact]
	public void ScreenWithoutMarkerOpensAndClosesAtOnce()
	{
		GameObject lRoot = Root();
		Child(lRoot, "Localisation").AddComponent<LocalisationManager>();
		LookingForOpponentScreen lScreen = Child(lRoot, "LookingForOpponent").AddComponent<LookingForOpponentScreen>();
		GameObject lWindow = Child(lScreen.gameObject, "LookingForOpponentInner");
		lWindow.SetActive(false);
		UILabel lLabel = Child(lWindow, "Message").AddComponent<UILabel>();
		MainSceneBoot.Set(lScreen, "m_MessageLabel", lLabel);
		lRoot.SetActive(true);

		// With no tweened marker the window opens within the call, so no frames are run before
		// checking it.
		lScreen.ShowMenu();
		lScreen.SwitchMessage("Rejoining");
		Assert.True(lWindow.activeSelf);
		Assert.Equal("Rejoining", lLabel.text);

		((UIScreen)UIScreenBase.TopScreen).FireBackButton();
		Assert.True(lScreen.IsScreenActive);

		// Hiding closes the window within the same call.
		lScreen.HideMenu();
		Assert.False(lWindow.activeSelf);
	}

	[Fact]
	public void LoadingBarFillsOverFramesAndEmptiesOnRestart()
	{
		GameObject lRoot = Root();
		LoadingScreen lScreen = Child(lRoot, "Loading").AddComponent<LoadingScreen>();
		UIProgressBar lBar = Child(lScreen.gameObject, "Bar").AddComponent<UIProgressBar>();
		MainSceneBoot.Set(lScreen, "m_ProgressBar", lBar);
		lRoot.SetActive(true);

		// Progress 1 is only the target: the bar fills over later frames, so FillComplete is still
		// false right after the call.
		lScreen.SetLoadingProgress(1f);
		Assert.False(lScreen.FillComplete);
		Assert.True(Engine.RunUntil(() => lScreen.FillComplete, 100));
		Assert.Equal(1f, lBar.value, 3);

		// Setting 0 after a full fill empties the bar at once, with no frames run.
		lScreen.SetLoadingProgress(0f);
		Assert.Equal(0f, lBar.value, 3);
	}
}
