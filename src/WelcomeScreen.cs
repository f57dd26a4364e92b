/*
 * Welcome screen that shows a starter pack card with no cost and a tutorial prompt, and when
 * hidden closes the prompt and then runs the callback given to ShowWithCallback.
 */
using System;

using UnityEngine;

public class WelcomeScreen : UIScreen
{
    [SerializeField]
    private UICardPackCard m_PackDisplay;
    private Action m_OnComplete;
    private UICharacterPrompt m_Prompt;

    protected override string m_ScreenName
    {
        get
        {
            return "WelcomeInner";
        }
    }

    public void ShowWithCallback(Action lOnComplete)
    {
        // m_Prompt and m_OnComplete are only set here, so HideMenu depends on this method having
        // run first.
        ShowMenu();
        m_OnComplete = lOnComplete;
        m_PackDisplay.InitWithPack(new StarterPack());
        m_PackDisplay.OverrideCostDisplay(null);
        m_PackDisplay.OverrideLabel(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.StarterPack));
        m_Prompt = FindObjectOfType<UICharacterPrompt>();
        m_Prompt.ShowPromptMessage(
            SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Tutorial_PackOpening),
            SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.TutorialWelcome_Message),
            true, false, null);
    }

    public override void HideMenu()
    {
        Debug.LogWarning("HIDING WELCOME");
        base.HideMenu();
        // Hidden after the base screen closes and before the callback, so the callback sees the
        // prompt already hidden.
        m_Prompt.Hide();
        if (m_OnComplete != null)
        {
            m_OnComplete.Invoke();
        }
    }
}
