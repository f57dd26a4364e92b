/*
 * Prompt asking the player to log in with Facebook. The player's answer is logged to metrics, and
 * the login button starts a login attempt before closing. Closing goes through CloseMenu, which
 * reverses the scale tween and reports false to the callback.
 */
using UnityEngine;
using BrivaRo.Metrics;

public class FacebookLoginPopup : UIPopup 
{
    [SerializeField]
    private UILabel     m_FacebookLabel = null;
    [SerializeField]
    private GameObject  m_LoginButton = null;
    [SerializeField]
    private GameObject  m_CancelButton = null;
    [SerializeField]
    private TweenScale  m_TweenScale = null;

    private System.Action<bool> m_Callback = null;

    protected override string	m_ScreenName { get { return "FacebookLoginInner"; } }

    public void ShowMenu( System.Action<bool>  lCallback )
    {
        m_TweenScale.PlayForward();
        m_FacebookLabel.text = LocalisationManager.Instance.GetLocalisation( LocalisationEnum.FacebookLoginPropmpt );
        m_Callback = lCallback;
        base.ShowMenu();

        FenmevoMetrics.Instance.LogFacebookLoginPromptDisplayed();
    }

    /// <summary>
    /// Left empty so that generic hide requests leave the prompt open. CloseMenu calls the base
    /// hide directly.
    /// </summary>
    public override void HideMenu()
    {
        // NOTE: Do nothing, use close menu instead
    }

    public void CloseMenu()
    {
        base.HideMenu();
        m_TweenScale.PlayReverse();
        // The callback gets false on every close, including after the login button was pressed.
        if ( m_Callback != null)
            m_Callback(false);
    }

    public void ButtonEvent_FacebookPressed()
    {
        FenmevoMetrics.Instance.LogFacebookLoginPromptResponse(true);
        FacebookController.TryFacebookLogin();

        CloseMenu();
    }

    public void ButtonEvent_CancelPressed()
    {
        FenmevoMetrics.Instance.LogFacebookLoginPromptResponse(false);
        CloseMenu();
    }
}
