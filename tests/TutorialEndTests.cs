/*
 * Boots to the main menu and checks the tutorial-end screen. Showing it marks the prompt as shown
 * and fills the character prompt with the localised end message; closing it sends the swipe menu
 * to the match panel. A second test seeds saved first-run progress and waits for the server copy
 * of the player data to read COMPLETE.
 */
using UnityEngine;
using Xunit;

public class TutorialEndTests
{
	[Fact]
	public void TheTutorialEndPromptMarksItselfShownAndClosingSwipesTheMenuToTheMatchPanel()
	{
		MainSceneBoot.ToMainMenu();
		MainMenu lMenu = UI.Instance.GetScreen<MainMenu>();
		// Starting on the store panel makes the move to MatchPanel observable; starting on the
		// match panel would let the final assertion pass even if closing did nothing.
		lMenu.SwipeMenu.CenterOnPanel(lMenu.GetMenuPanel("StorePanel"));
		Engine.RunSeconds(2f);
		TutorialEnd lEnd = UI.Instance.GetScreen<TutorialEnd>();

		lEnd.ShowMenu();
		Engine.RunSeconds(1f);

		Assert.True(BigDataController.Instance.FTUX.HasTutorialCompletePromptShown);
		UICharacterPrompt lPrompt = Object.FindObjectOfType<UICharacterPrompt>();
		Assert.Equal(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.Tutorial_End_Message), lPrompt.GetComponentsInChildren<UILabel>(true)[0].text);
		lEnd.ButtonEvent_Close();
		Engine.RunSeconds(2f);
		Assert.False(lEnd.IsScreenActive);
		Assert.Same(lMenu.GetMenuPanel("MatchPanel"), lMenu.SwipeMenu.TargetPanel);
	}

	/// <summary>A player who quit after the starter pack (saved step FirstRun_BackToFrontend) is back at the front
	/// end: the first run's FTUX ends, COMPLETE on the server.</summary>
	[Fact]
	public void BackAtTheFrontEndAfterTheStarterPackTheFirstRunIsComplete()
	{
		MainSceneBoot.ToMainMenu(null, lPlayer => lPlayer.ServerData["PlayerDataV2"] = "{\"FTUXProgress\":{\"FirstRun\":\"FirstRun_BackToFrontend\"}}");

		// The check reads the server's stored player data, so it passes only once the completed
		// step has been saved there.
		Assert.True(Engine.RunUntil(() => GameSparks.Core.GSServer.Player.ServerData["PlayerDataV2"].Contains("\"FirstRun\":\"COMPLETE\""), 300));
	}
}
