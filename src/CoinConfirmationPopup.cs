/*
 * Confirmation dialog for buying or collecting a store item. ShowMenu stores a close callback,
 * shows the item and picks Buy or Collect text. ShowWaitingText locks the dialog while something
 * runs, and the callback receives whether the player confirmed. With close-on-press off,
 * confirming reports true once and clears the callback while the dialog stays open.
 * HideMenuWithoutCallback then closes it without a second report.
 */
using UnityEngine;
using BrivaRo.Metrics;

public class CoinConfirmationPopup : UIPopup 
{
    [Header("Item Display")]
    [SerializeField]
    private UIStoreShield       m_ItemDisplay = null;
    [SerializeField]
    private UILabel             m_WaitingLabel = null;
    [SerializeField]
    private GameObject          m_ConfirmButton = null;
    [SerializeField]
    private GameObject          m_CancelButton = null;
	[SerializeField]
	private TweenedPopupMarker	m_TweenedPopupMarkern = null;

	[SerializeField]
	private UILabel           m_BuyLabel = null;

    private System.Action<bool> m_OnClose = null;
	private TweenGroupController m_TweenController = null;

    /// <summary>
    /// This is the result passed to m_OnClose. It is reset to false on each show, so closing
    /// without confirming reports no purchase.
    /// </summary>
    private bool                m_Purchase = false;
    private bool                m_CloseOnButtonPress;    
    
    protected override string	m_ScreenName { get { return "CoinConfirmationInner"; } }
    //==========================================================================================
    //==========================================================================================
    public UIStoreShield ItemDisplay {get {return m_ItemDisplay; } set { m_ItemDisplay = value; } }
    
    //==========================================================================================
    //==========================================================================================
    public void ShowMenu( GSStore.StoreItem lItem, System.Action<bool> lOnClose, bool lCloseOnButtonPress = true )
    {
        m_OnClose = lOnClose;

        m_Purchase = false;
        m_CloseOnButtonPress = lCloseOnButtonPress;

        m_ItemDisplay.gameObject.SetActive(true);
        m_ItemDisplay.Init( lItem, null, Color.white );

        // The confirm button appears only when the item reports IsReady. Cancel is always shown.
        m_ConfirmButton.SetActive( lItem.IsReady );
        m_CancelButton.SetActive( true );
        m_WaitingLabel.gameObject.SetActive( false );

        // Outside clicks are enabled again here, because ShowWaitingText may have disabled them
        // during an earlier show.
        m_TweenedPopupMarkern.ClickOutsideWindowDisabled = false;

        FenmevoMetrics.Instance.LogStoreItemSelected( lItem, "store" );

        // A zero cost labels the button Collect; any other cost labels it Buy.
        if ( lItem.Cost == 0)
            m_BuyLabel.text = LocalisationManager.Instance.GetLocalisation( LocalisationEnum.Collect );
        else
            m_BuyLabel.text = LocalisationManager.Instance.GetLocalisation( LocalisationEnum.Buy );

        ShowMenu();
    }

    public void ShowWaitingText()
    {
        m_ConfirmButton.SetActive( false );
        m_CancelButton.SetActive( false );
        m_WaitingLabel.gameObject.SetActive( true );
        // Hides both buttons and blocks outside clicks, so the dialog cannot be dismissed while
        // waiting.
        m_TweenedPopupMarkern.ClickOutsideWindowDisabled = true;
    }

	//==========================================================================================
	//==========================================================================================
    public override void HideMenu()
    {
        // Reports the current m_Purchase value on every hide. The callback is not cleared here.
        if ( m_OnClose != null )
        {
            m_OnClose( m_Purchase );
        }

        base.HideMenu();
    }

    /// <summary>
    /// Closes without calling m_OnClose, for callers that have already received the result.
    /// </summary>
    public void HideMenuWithoutCallback()
    {
        base.HideMenu();
    }

    public void ButtonEvent_Buy()
    {        
        m_Purchase = true;

        if ( m_CloseOnButtonPress == true)
        {
            HideMenu();
        }
        else
        {
            // We still need to call our on close event in case of additonal logic needs to occur
            if ( m_OnClose != null )
            {
                m_OnClose( m_Purchase );
                // Cleared so that a later HideMenu does not report the purchase a second time.
                m_OnClose = null;
            }
        }
    }

    public void ButtonEvent_Cancel()
    {
        m_Purchase = false;
        HideMenu();
    }
}
