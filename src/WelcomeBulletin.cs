/*
 * Welcome bulletin that plays the BULLETIN_POPUP tween group after the base show and closes on its
 * OK button.
 */
using UnityEngine;

public class WelcomeBulletin : BulletinPopup
{
	[SerializeField]
	private TweenGroupController m_TweenGroupController = null;

	protected override string m_ScreenName { get { return "WelcomeScreenInner"; } }

	public override void ShowMenu()
	{
		base.ShowMenu();

		m_TweenGroupController.PlayTweenGroupForward("BULLETIN_POPUP", false, true);
	}
	
	public void ButtonEvent_OkButton()
	{
		HideMenu();
	}
}
