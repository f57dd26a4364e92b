using UnityEngine;
using Xunit;

public class TutorialEndTests
{
	[Fact]
	public void TheTutorialEndPromptMarksItselfShownAndClosingSwipesTheMenuToTheMatchPanel()
	{
		MainSceneBoot.ToMainMenu();
		MainMenu lMenu = UI.Instance.GetScreen<MainMenu>();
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
}
