/*
 * Shows a screen asking the player to log in with Facebook. ShowMenu stores a callback, subscribes
 * to the login-complete event and logs a metric; the handler unsubscribes, then runs the callback
 * whether or not login succeeded.
 */
using System.Collections.Generic;
using BrivaRo.GameSparks.SocialModules;

public class ForceLoginMessageScreen : UIScreen
{
	private System.Action m_LoginCallback;
	protected override string m_ScreenName => "ForceLoginMessageInner";

	public void ShowMenu(System.Action lCallback)
	{
		this.ShowMenu();
        m_LoginCallback = lCallback;
        SingletonMonoBehaviour<GameController>.Instance.Facebook.FacebookLoginComplete += Event_FacebookLoginComplete;
        SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogForcedLoginDisplayed();
    }

	public void ButtonEvent_LoginPressed()
	{
		FacebookController.TryFacebookLogin();
	}

	private void Event_FacebookLoginComplete(bool lSuccess, IEnumerable<string> lPermissionsGranted)
	{
		SingletonMonoBehaviour<GameController>.Instance.Facebook.FacebookLoginComplete -= Event_FacebookLoginComplete;

		if (m_LoginCallback != null)
			m_LoginCallback();
	}
}
