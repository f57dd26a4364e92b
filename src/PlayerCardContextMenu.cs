/*
 * Context popup placed over a player card. It shows at most one of the info, upgrade or injury
 * buttons, plus an optional swap button. ShowMenu stores the card, moves the popup to the card's
 * position and picks the buttons from the card's state before showing. The use button then raises
 * the static OnCardUsePressed with that card, and the info button opens the card info screen.
 */
using UnityEngine;

public class PlayerCardContextMenu : UIPopup
{
    #region VARIABLES

    [SerializeField] private GameObject m_InfoButton;
    [SerializeField] private GameObject m_UpgradeButton;
	[SerializeField] private UILabel	m_UpgradeCostLabel;
    [SerializeField] private GameObject m_InjuryButton;
    [SerializeField] private GameObject m_SwapButton;

	private static event System.Action<UIPlayerCardClean> m_OnCardUsePressed;
	/// <summary>
	/// Removing the handler before adding it means a handler subscribed twice is still called only
	/// once per press.
	/// </summary>
	public static event System.Action<UIPlayerCardClean> OnCardUsePressed { add { m_OnCardUsePressed -= value; m_OnCardUsePressed += value; } remove { m_OnCardUsePressed -= value; } }

    private UIPlayerCardClean m_UIPlayerCardClean;

    protected override string m_ScreenName
    {
		get { return "ContectMenu"; }
    }

    public enum eInfoState
    {
        Disable,
        Info,
        Upgrade,
        Injury
    }

    public enum eUseState
    {
        Disable,
        Swap
    }

    #endregion
    //========================================================================================================
    #region FUNCTIONS

    public void ShowMenu(UIPlayerCardClean lUIPlayerCardClean, eUseState lUseState)
    {
        m_UIPlayerCardClean = lUIPlayerCardClean;
        transform.position = m_UIPlayerCardClean.transform.position;

        ButtonStatus(lUIPlayerCardClean.GetCard);
        // Info buttons are set from the card first, then the swap button from lUseState, before
        // the popup is shown.
        SetUseState(lUseState);
        
        base.ShowMenu();
    }

    /// <summary>
    /// The first matching case wins: premium cards show no info button, then injured cards, then
    /// max-level cards show info, then cards with enough duplicates show upgrade, and all others
    /// show info. A null card leaves the buttons as the previous showing left them.
    /// </summary>
    private void ButtonStatus(Card lCard)
    {
        if(lCard != null)
        {
			Card.UpgradeStatus upgradeStatus = new Card.UpgradeStatus();
			// Fills upgradeStatus with the duplicates and soft currency needed; the return value
			// is not used here.
			lCard.CanUpgrade(ref upgradeStatus);

			if (lCard.IsPremiumCard)
			{
				SetInfoState(eInfoState.Disable);
			}
			else if(lCard.Injury != null)
			{
				SetInfoState(eInfoState.Injury);
			}
			else if(lCard.IsAtMaxLevel)
			{
                SetInfoState(eInfoState.Info);
            }
            else if (lCard.DuplicateCount >= upgradeStatus.duplicatesNeeded)
            {
                SetInfoState(eInfoState.Upgrade);

				Currency softCurrency = SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.SOFT);
				m_UpgradeCostLabel.text = upgradeStatus.softCurrencyNeeded.ToString();
				// The cost turns red when the wallet holds less soft currency than needed, for
				// example 80 held against 100. The upgrade button is shown either way.
				m_UpgradeCostLabel.color = softCurrency.CurrentAmount >= upgradeStatus.softCurrencyNeeded ? Color.white : Color.red;
			}
            else
            {
                SetInfoState(eInfoState.Info);
            }
        }
    }

    private void SetInfoState(eInfoState lInfoState)
    {
        // All three buttons are hidden first, so at most one of them is visible afterwards.
        SetAvtiveGameObject(m_InfoButton, false);
        SetAvtiveGameObject(m_UpgradeButton, false);
        SetAvtiveGameObject(m_InjuryButton, false);

        switch(lInfoState)
        {
			case eInfoState.Disable:
				break;
	        case eInfoState.Info:
		        SetAvtiveGameObject(m_InfoButton, true);
		        break;
	        case eInfoState.Injury:
		        SetAvtiveGameObject(m_InjuryButton, true);
		        break;
	        case eInfoState.Upgrade:
		        SetAvtiveGameObject(m_UpgradeButton, true);
		        break;
        }
    }

    private void SetUseState(eUseState lUseState)
    {
        SetAvtiveGameObject(m_SwapButton, false);

        switch(lUseState)
        {
			case eUseState.Disable:
				break;
	        case eUseState.Swap:
		        SetAvtiveGameObject(m_SwapButton, true);
		        break;
        }
    }

    private void SetAvtiveGameObject(GameObject lGameObject, bool lActive)
    {
        if(lGameObject != null)
        {
            lGameObject.SetActive(lActive);
        }
    }

    //========================================================================================================
    // BUTTON EVENTS

    public void ButtonEvent_UsePressed()
    {
        // Hides the popup before raising the event; handlers receive the card stored by the most
        // recent ShowMenu.
        HideMenu();

        if (m_OnCardUsePressed != null)
        {
			m_OnCardUsePressed(m_UIPlayerCardClean);
        }
    }

    public void ButtonEvent_InfoPressed()
    {
        HideMenu();

		// If the screen lookup returns null, the press only hides the popup.
		CardInfoScreen cardInfoScreen = SingletonMonoBehaviour<UI>.Instance.GetScreen<CardInfoScreen>();

		if (cardInfoScreen != null)
        {
            cardInfoScreen.ShowMenu(m_UIPlayerCardClean);
        }
    }

    #endregion
}
