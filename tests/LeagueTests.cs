using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Leagues and stadiums: the player's trophies pick the league the match panel shows and the
/// stadium the boot loads; trophies won count up, and a promotion shows the next league.
/// </summary>
public class LeagueTests
{
	readonly LeagueProgressDisplay m_Display;

	public LeagueTests()
	{
		MainSceneBoot.ToMainMenu(null, lPlayer =>
		{
			lPlayer.ServerData["PlayerDataV2"] = "{\"FTUXProgress\":{\"FirstRun\":\"COMPLETE\"},\"TrainingCampCompleted\":true}";
			lPlayer.Wallet.AddNumber("Trophy", 120);
		});
		m_Display = Object.FindObjectOfType<LeagueProgressDisplay>();
	}

	string Label(string lField)
	{
		return m_Display.transform.Find(lField).GetComponent<UILabel>().text;
	}

	/// <summary>The swipe menu moving off the match panel and back (as on the way back from a match).</summary>
	void RefocusTheMatchPanel()
	{
		SwipePanelMatch lPanel = Object.FindObjectOfType<SwipePanelMatch>();
		lPanel.LostFocus();
		lPanel.GainedFocus();
		Engine.RunSeconds(4);
	}

	[Fact]
	public void TheTrophiesPickTheLeagueShownAndTheStadiumLoaded()
	{
		Assert.True(SceneManager.GetSceneByName("Stadium2").isLoaded);
		Assert.Equal("X league: League rookie one", Label("m_LeagueNameLabel"));
		Assert.Equal("120", Label("m_TrophyCountLabel"));
		Assert.Equal("League rookie one", m_Display.transform.Find("m_StadiumAnchor").GetChild(0).name);
	}

	[Fact]
	public void TrophiesWonCountUpAndAPromotionShowsTheNextLeague()
	{
		BigDataController.Instance.GetCurrency(CurrencyData.eType.TROPHY).Award(30);
		RefocusTheMatchPanel();
		Assert.Equal("150", Label("m_TrophyCountLabel"));
		Assert.Equal("X league: League rookie one", Label("m_LeagueNameLabel"));

		// A promotion, as the match end leaves it.
		BigDataController.Instance.GetCurrency(CurrencyData.eType.TROPHY).Award(110);
		User.Instance.SetSetting("pending_promotion_display", true);
		RefocusTheMatchPanel();
		Assert.Equal("260", Label("m_TrophyCountLabel"));
		Assert.Equal("X league: League semi pro two", Label("m_LeagueNameLabel"));
		Assert.Equal("League semi pro two", m_Display.transform.Find("m_StadiumAnchor").GetChild(0).name);
	}

	[Fact]
	public void ThePromotionPopupShowsTheLeagueTypesItsHeaderAfterTheIntroAndCallsBackWhenClosed()
	{
		LeagueChangePopup lPopup = UI.Instance.GetScreen<LeagueChangePopup>();
		bool lClosed = false;

		lPopup.DisplayPromotion(LeagueConfigUtility.GetLeagueFromIndex(2), null, () => lClosed = true);
		Engine.RunSeconds(1);

		Assert.True(lPopup.IsScreenActive);
		Assert.Equal("Promotion message: League semi pro two", ((UILabel)MainSceneBoot.Get(lPopup, "m_MessageLabel")).text);
		Assert.True(((LetterByLetter)MainSceneBoot.Get(lPopup, "m_HeaderDisplay")).IsShowing);
		lPopup.HideMenu();
		Assert.True(lClosed);
	}
}
