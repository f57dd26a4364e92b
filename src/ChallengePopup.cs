/*
 * Shows a message that depends on ChallengeController's current state. Its collect button asks the
 * controller to collect when the state allows, and it closes the popup either way.
 */
using UnityEngine;

public class ChallengePopup : UIPopup
{
    [Header( "Message" )]
    [SerializeField]
    private UILabel         m_MessageLabel = null;

	//==========================================================================================
	//==========================================================================================
	protected override string	m_ScreenName { get { return "ChallengePopupInner"; } }

	//==========================================================================================
	//==========================================================================================
	public override void ShowMenu()
	{
		// The message is set after the base show, so it reflects the state at the moment of
		// display.
		base.ShowMenu();

		switch ( ChallengeController.Instance.CurrentState )
		{
			case ChallengeController.State.Collect:
			{
				m_MessageLabel.text = "You should not be seeing this popup, challenge should reward packs now.";
				break;
			}
			case ChallengeController.State.Cooldown:
			{
				m_MessageLabel.text = LocalisationManager.Instance.GetLocalisation(LocalisationEnum.ChallengeCooldown);
				break;
			}
			case ChallengeController.State.InProgress:
			{
				// InProgress fills the localised description with the configured goal target.
				m_MessageLabel.text = string.Format( LocalisationManager.Instance.GetLocalisation(LocalisationEnum.ChallengeDescription), ChallengeController.Instance.ChallengeGoalsToScore );
				break;
			}
		}
	}

    public override void ShowMenu_InvokeNextFrame()
    {
        base.ShowMenu_InvokeNextFrame();
    }

	//==========================================================================================
	//==========================================================================================
	public void ButtonEvent_Collect()
	{
		// The state is checked again at press time, since the cooldown may have changed while the
		// popup was open. The popup hides whether or not a collection started.
		if ( ChallengeController.Instance.CurrentState == ChallengeController.State.Collect )
        {
            ChallengeController.Instance.CollectReward();
        }

		HideMenu();
	}
}
