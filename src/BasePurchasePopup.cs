/*
 * Runs the shared purchase confirmation flow. Subclasses set m_StoreItem and m_PurchaseSource
 * before ShowMenu. SetUpScreen resets the buttons, logs the selection and fills in the price
 * asynchronously. Confirming either sends an in-app purchase or checks the wallet first, and
 * restarts stay blocked while the request is pending. PurchaseCallback lifts that block, then
 * either plays a success flourish and shows the OK button after one second, or closes the popup
 * and reports why the purchase failed.
 */
using UnityEngine;
using GameSparks;
using GameSparks.Api;
using GameSparks.Core;
using GameSparks.Api.Responses;

public class BasePurchasePopup : UIPopup 
{
	[SerializeField]
	protected TweenGroupController 	m_TweenController;
	[SerializeField]
	protected UILabel 				m_PriceLabel;
	[SerializeField]
	protected UILabel 				m_WaitingLabel;

	[SerializeField]
	protected GameObject			m_PurchaseButton;
	[SerializeField]
	protected GameObject			m_CancelButton;
	[SerializeField]
	protected GameObject			m_OkButton;
	[SerializeField]
	protected GameObject			m_PurchaseSuccess;

	/// <summary>
	/// Item being bought; while it is null, ButtonEvent_ConfirmPurchase does nothing.
	/// </summary>
	protected GSStore.StoreItem 	m_StoreItem;

	/// <summary>
	/// Tag passed to both the metrics log and the purchase request.
	/// </summary>
	protected string 				m_PurchaseSource = string.Empty;

	public override void ShowMenu()
	{
		base.ShowMenu();

		SetUpScreen();
	}

	protected virtual void SetUpScreen()
	{
		if( m_TweenController != null )
		{
		 	m_TweenController.PlayTweenGroupForward( 1, false, true );
		}

		m_PurchaseButton.SetActive( false );
		// This turns the purchase and cancel buttons back on and hides the waiting label, so the
		// purchase button's final state depends on the item check below.
		ShowWaitingText( false );

		ShowOkButton(false);
		if( m_PurchaseSuccess != null)
		{
			m_PurchaseSuccess.SetActive( false );
		}

		// Track purchase option selected
		SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogStoreItemSelected( m_StoreItem, m_PurchaseSource );

		if( m_PriceLabel != null && m_StoreItem != null )
		{
			// Until the display cost arrives, the button shows only if the item reports IsReady.
			m_PurchaseButton.SetActive( m_StoreItem.IsReady );

			// The localised Buy text is a placeholder; the DisplayCost callback replaces it with
			// the price and forces the button on.
			m_PriceLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation( LocalisationEnum.Buy );

			m_StoreItem.DisplayCost
			(
				(lDisplayCost) =>
				{
					m_PriceLabel.text = lDisplayCost;
					m_PurchaseButton.SetActive( true );
				}
			);
		}
	}

	public virtual void ButtonEvent_Closemenu()
	{
		if( m_TweenController != null )
		{
		 	// Reverses tween group 1, the group SetUpScreen plays forward on open.
		 	m_TweenController.PlayTweenGroupReverse( 1, false, true );
		}
		HideMenu();
	}

	public virtual void ButtonEvent_ConfirmPurchase()
	{
		if( m_StoreItem != null )
		{
			if( m_StoreItem.IsIAP )
			{
				// This is a purchase using IAP
				ShowWaitingText(true);
				// The block is lifted in PurchaseCallback whatever the outcome.
				SingletonMonoBehaviour<SuspensionController>.Instance.BlockRestart = true;
				SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.Purchase
				(
					m_StoreItem,
					1,
					PurchaseCallback,
					m_PurchaseSource
				);
			}
			else
			{
				// Need to purchase with cash or coins
				Currency lCurrency = SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.GetCurrency( m_StoreItem.CurrencyShortCode );
				// Example: cost 200 with 150 held goes to the insufficient funds message with no
				// purchase request; a missing currency takes the same path.
				if( lCurrency != null && m_StoreItem.Cost <= lCurrency.CurrentAmount )
				{
					ShowWaitingText(true);
					SingletonMonoBehaviour<SuspensionController>.Instance.BlockRestart = true;
					SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.Purchase
					(
						m_StoreItem,
						1,
						PurchaseCallback,
						m_PurchaseSource
					);
				}
				else
				{
					SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FailedMessage( m_StoreItem.ShortCode, GSStore.eStoreStatus.InsufficentFunds );
				}
			}
		}
	}

	/// <summary>
	/// On success the popup stays open for the flourish; on any other status it closes before the
	/// failure message is shown.
	/// </summary>
	void PurchaseCallback(string lItemID, GSStore.eStoreStatus lPurchaseStatus, GSData lAdditionalData)
	{
		SingletonMonoBehaviour<SuspensionController>.Instance.BlockRestart = false;
		
		GSStore.StoreItem lItem = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FindItem( lItemID );
		if( lPurchaseStatus == GSStore.eStoreStatus.Success )
		{
			if( m_PurchaseSuccess != null )
			{
				m_PurchaseSuccess.SetActive(true);
			}
			m_WaitingLabel.gameObject.SetActive( false );
			PurchaseSuccessCallback( lItemID, lAdditionalData );
		}
		else
		{
			ButtonEvent_Closemenu();
			// Tell the user the purchase failed and the reason why
			SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FailedMessage( lItemID, lPurchaseStatus );
		}
		
	}

	protected virtual void PurchaseSuccessCallback(string lItemID, GSData lAdditionalData)
	{
		if( m_TweenController != null )
		{
		 	m_TweenController.PlayTweenGroupForward( 2, false, true );
		}
		// Invoke looks the method up by name, so renaming PurchaseFlourishCallback would break
		// this one-second delay.
		Invoke("PurchaseFlourishCallback", 1);
	}

	protected void PurchaseFlourishCallback()
	{
		ShowOkButton(true);
		if( m_PurchaseSuccess != null )
		{
			m_PurchaseSuccess.SetActive(false);
		}
	}

	protected void ShowOkButton(bool lShow)
	{
		m_OkButton.gameObject.SetActive(lShow);
	}

	/// <summary>
	/// The buttons are hidden while the waiting label shows, so the player cannot send a second
	/// purchase while one is pending.
	/// </summary>
	protected void ShowWaitingText(bool lShow)
	{
		m_PurchaseButton.SetActive( !lShow );
		m_CancelButton.SetActive( !lShow );
		m_WaitingLabel.gameObject.SetActive( lShow );
	}
}
