/*
 * Shows the end-of-tutorial prompt and marks it as shown in the FTUX data. On first use it finds a
 * UICharacterPrompt in the scene and shows the localised heading and message. Closing hides the
 * prompt and the screen, then centres the main menu swipe on "MatchPanel".
 */
using UnityEngine;

public class TutorialEnd : UIScreen
{
    private UICharacterPrompt m_Prompt;

    protected override string m_ScreenName
    {
        get
        {
            return "TutorialEndInner";
        }
    }

    public override void ShowMenu()
    {
        base.ShowMenu();

        SingletonMonoBehaviour<BigDataController>.Instance.FTUX.HasTutorialCompletePromptShown = true;

        if(m_Prompt == null)
        {
            m_Prompt = FindObjectOfType<UICharacterPrompt>();
        }

        m_Prompt.ShowPromptMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Tutorial_End_Message_Heading),
                                   SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Tutorial_End_Message));
    }

    public void ButtonEvent_Close()
    {
        // Relies on m_Prompt having been found by an earlier ShowMenu.
        m_Prompt.Hide();
        HideMenu();

        MainMenu lMainMenu = SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>();
        lMainMenu.SwipeMenu.CenterOnPanel(lMainMenu.GetMenuPanel("MatchPanel"));
    }
}
