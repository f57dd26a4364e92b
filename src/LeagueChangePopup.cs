/*
 * End-of-match popup announcing a move up or down a league. DisplayPromotion and DisplayRelegation
 * show the popup, hide the game HUD, switch on the matching display and particles, and fill the
 * message and header text. The header animates in only when the window's intro tween completes,
 * through the handler hooked up in OnEnable. HideMenu turns off both particle sets, restores the
 * crowd object, hides the popup and then runs the optional callback.
 */
using System;
using UnityEngine;

public class LeagueChangePopup : UIPopup
{
    #region Private Fields

    [Header( "Content" )]
    [SerializeField]
    private LetterByLetter m_HeaderDisplay = default( LetterByLetter );
    [SerializeField]
    private UILabel m_MessageLabel = default( UILabel );
    [SerializeField]
    private UISprite m_LeagueSprite = default( UISprite );
    [SerializeField]
    private GameObject m_PromotionDisplay = default( GameObject );
    [SerializeField]
    private GameObject m_RelegationDisplay = default( GameObject );
    [SerializeField]
    private GameObject m_CrowdObject = default( GameObject );

    [SerializeField]
    private GameObject m_PromotionParticle = default( GameObject );
    [SerializeField]
    private GameObject m_RelegationParticles = default( GameObject );

    private BriviRix.Player m_Winner;

    private string m_HeaderString;

    private Action m_OnHideCallback;

    #endregion
    #region Public Methods

    protected override string m_ScreenName
    {
        get { return "LeagueChangePopupInner"; }
    }

    /// <summary>
    /// Subscribes on each enable; WindowMarker must be a TweenedPopupMarker, or the cast throws.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();

        ((TweenedPopupMarker)WindowMarker).OnIntroComplete += OnIntroComplete;
    }

    public void DisplayPromotion( LeagueConfig lToLeague, BriviRix.Player lWinner, Action lOnHideCallback = null )
    {
        // The popup is shown before its content is set. The header text is stored and hidden here
        // and revealed only by OnIntroComplete.
        ShowMenu();

        m_OnHideCallback = lOnHideCallback;

        m_PromotionParticle.SetActive(true);
        SingletonMonoBehaviour< UI >.Instance.GetScreen< BriviRix.GameHUDController >().HideMenu();
        m_PromotionDisplay.SetActive( true );
        m_RelegationDisplay.SetActive( false );

        m_Winner = lWinner;

        m_HeaderDisplay.Hide();
        m_HeaderString = SingletonMonoBehaviour< LocalisationManager >.Instance.GetLocalisation( LocalisationEnum.PromotionTitle );
        // The localised message is a format string that takes the destination league's localised
        // name as its only argument.
        m_MessageLabel.text = string.Format( SingletonMonoBehaviour< LocalisationManager >.Instance.GetLocalisation( LocalisationEnum.PromotionMessage ), lToLeague.LocalisedName );

        SingletonMonoBehaviour< UI >.Instance.SetSprite( m_LeagueSprite, lToLeague.TrophySprite );
    }

    public void DisplayRelegation( LeagueConfig lToLeague, BriviRix.Player lWinner, Action lOnHideCallback = null )
    {
        ShowMenu();

        // Relegation also stops the crowd and hides the optional crowd object, which HideMenu
        // turns back on.
        SingletonMonoBehaviour< CrowdController >.Instance.StopCrowd();

        m_OnHideCallback = lOnHideCallback;

        m_RelegationParticles.SetActive(true);
        SingletonMonoBehaviour< UI >.Instance.GetScreen< BriviRix.GameHUDController >().HideMenu();

        m_HeaderDisplay.Hide();
        m_HeaderString = SingletonMonoBehaviour< LocalisationManager >.Instance.GetLocalisation( LocalisationEnum.DemotionTitle );

        m_MessageLabel.text = string.Format( SingletonMonoBehaviour< LocalisationManager >.Instance.GetLocalisation( LocalisationEnum.DemotionMessage ), lToLeague.LocalisedName );
        m_Winner = lWinner;

        if (m_CrowdObject != null)
        {
            m_CrowdObject.SetActive( false );
        }

        m_PromotionDisplay.SetActive( false );
        m_RelegationDisplay.SetActive( true );
    }

    public override void HideMenu()
    {
        // Both particle sets are switched off, whichever display was used.
        m_PromotionParticle.SetActive(false);
        m_RelegationParticles.SetActive(false);

        if (m_CrowdObject != null)
        {
            m_CrowdObject.SetActive(true);
        }

        base.HideMenu();

        // The callback runs only after the base hide has completed.
        if ( m_OnHideCallback != null )
        {
            m_OnHideCallback();
        }
    }

    #endregion
    #region Private Methods

    /// <summary>
    /// Plays the header stored by the last Display call, with no completion callback.
    /// </summary>
    private void OnIntroComplete()
    {
        m_HeaderDisplay.Show( m_HeaderString, null );
    }

    #endregion
}
