/*
 * Popup offered when the player lacks currency. A soft shortfall can be bought with premium
 * currency at one premium per 16 soft, rounded up, while a premium shortfall only points to the
 * store. ShowForCurrencyNeed fills the popup and resets the result to Declined. The buttons set
 * the result and call HideMenu, which opens the store for ToStore and then reports the result to
 * the optional callback.
 */
using UnityEngine;
using System;

public class CurrencyOffer : UIPopup
{
    #region Public Enumerations

    public enum eResult
    {
        OfferTaken,
        Declined,
        ToStore,
    }

    #endregion
    #region Public Fields

    [Header( "- Labels -" )]
    [SerializeField]
    private UILabel m_MessageLabel = default( UILabel );

    [Header( "Conversion" )]
    [SerializeField]
    private GameObject m_ConvertButton = default( GameObject );

    [SerializeField]
    private UICostDisplay m_CostDisplay = default( UICostDisplay );

    [Header( "Store" )]
    [SerializeField]
    private GameObject m_StoreButton = default( GameObject );

    #endregion
    #region Private Fields

    private UIProfileDisplay m_ProfileDisplay;
    private int m_ConversionsCost;
    private int m_Short;

    private Currency m_Soft;
    private Currency m_Hard;

    private Action< eResult > m_OnClosed;

    private eResult m_Result;

    #endregion
    #region Public Properties

    public int ConversionCost
    {
        get { return m_ConversionsCost; }
    }

    protected override string m_ScreenName
    {
        get { return "CurrencyOfferInner"; }
    }

    #endregion
    #region Public Methods

    public void ShowForCurrencyNeed( CurrencyData.eType lType, int lAmount, Action< eResult > lOnClosed = null )
    {
        m_OnClosed = lOnClosed;

        // TROPHY and any unlisted type log an error and return before the result is reset or the
        // popup is shown.
        switch ( lType )
        {
            case CurrencyData.eType.TROPHY:
            default:
                Debug.LogError( "Invalid currency type for this popup." );
                return;
            case CurrencyData.eType.SOFT:
                m_Soft = SingletonMonoBehaviour< BigDataController >.Instance.PlayerWallet.GetCurrency( CurrencyData.eType.SOFT );
                m_Hard = SingletonMonoBehaviour< BigDataController >.Instance.PlayerWallet.GetCurrency( CurrencyData.eType.PREMIUM );

                m_Short = lAmount;

                m_StoreButton.SetActive( false );
                m_ConvertButton.SetActive( true );

                // For a shortfall of 250, 250 / 16 = 15.625, which rounds up to 16 premium.
                m_ConversionsCost = Mathf.CeilToInt( m_Short / 16f );
                // The second argument marks whether the current premium balance covers the
                // conversion.
                m_CostDisplay.SetHardCurrency( m_ConversionsCost, m_Hard.CurrentAmount >= m_ConversionsCost );

                m_MessageLabel.text = string.Format(
                    "Looks like you need more coins.\nBuy {0} coins?",
                    m_Short );
                break;
            case CurrencyData.eType.PREMIUM:
                m_Short = lAmount;

                m_StoreButton.SetActive( true );
                m_ConvertButton.SetActive( false );

                m_MessageLabel.text = string.Format(
                    "Looks like you need {0} more cash.\nBuy some from the store?",
                    m_Short );
                break;
        }

        // Any close that does not come through a button reports Declined.
        m_Result = eResult.Declined;

        ShowMenu();
    }

    /// <summary>
    /// Store navigation runs before the callback, so for a ToStore result the callback fires after
    /// the store has been requested.
    /// </summary>
    public override void HideMenu()
    {
        HideMenuImmediate();

        if ( m_Result == eResult.ToStore )
        {
            MenuFunctionalCommon.GotoBuyMoreCurrencyFromStore( CurrencyData.eType.PREMIUM );
        }

        if ( m_OnClosed != null )
        {
            m_OnClosed.Invoke( m_Result );
        }
    }

    public void ButtonEvent_Convert()
    {
        // Only the SOFT branch activates this button, and only that branch fills m_Soft and
        // m_Hard. Affordability is checked again at press time; if the balance falls short, the
        // press is treated as a store request.
        if ( m_Hard.CurrentAmount >= m_ConversionsCost )
        {
            m_Soft.Award( m_Short );
            m_Hard.Spend( m_ConversionsCost );

            if ( m_ProfileDisplay == null )
            {
                // The profile display is looked up once, including inactive objects, and reused on
                // later conversions.
                m_ProfileDisplay = SingletonMonoBehaviour< UI >.Instance.Root.GetComponentInChildren< UIProfileDisplay >( true );
            }

            m_ProfileDisplay.SpawnParticles( CurrencyData.eType.SOFT, 16, Vector3.zero, m_Short );

            m_Result = eResult.OfferTaken;
            HideMenu();
        }
        else
        {
            ButtonEvent_Store();
        }
    }

    public void ButtonEvent_Store()
    {
        m_Result = eResult.ToStore;
        HideMenu();
    }

    #endregion

    #region Debugging

    [ContextMenu( "Test SOFT" )]
    private void TestSoft()
    {
        ShowForCurrencyNeed( CurrencyData.eType.SOFT, 250 );
    }

    [ContextMenu( "Test PREMIUM" )]
    private void TestHard()
    {
        ShowForCurrencyNeed( CurrencyData.eType.PREMIUM, 20 );
    }

    #endregion
}
