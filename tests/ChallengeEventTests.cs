using UnityEngine;
using Xunit;

/// <summary>
/// Challenge events: the event the sign-in carries is current, and the events panel shows it.
/// </summary>
public class ChallengeEventTests
{
	[Fact]
	public void TheSignInsCurrentEventShowsOnTheEventsPanel()
	{
		MainSceneBoot.ToMainMenu();
		UISwipeMenu lSwipe = UI.Instance.GetScreen<MainMenu>().SwipeMenu;
		UISwipeMenuPanel lPanel = lSwipe.GetPanelFromType<SwipePanelEvent>();

		lSwipe.CenterOnPanel(lPanel);
		Engine.RunFrames(60);

		Assert.NotNull(ChallengeEventsManager.Instance.CurrentEvent);
		Assert.True(((GameObject)MainSceneBoot.Get(lPanel.GetComponent<SwipePanelEvent>(), "m_EventInfo")).activeInHierarchy);
	}
}
