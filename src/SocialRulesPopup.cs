/*
 * Opens the social rules popup and plays tween group 1 after the base show.
 */
using UnityEngine;

public class SocialRulesPopup : UIPopup
{
	[SerializeField] private TweenGroupController			m_TweenGroupController;

	protected override string m_ScreenName{ get { return "SocialRulesInner"; } }

	public override void ShowMenu ()
	{
		base.ShowMenu ();
		m_TweenGroupController.PlayTweenGroupForward( 1, true, true );
	}
}
