/*
 * Game-specific subclass of the generic store manager that reacts to store results. After an
 * account update it pushes the returned GameSparks data into the player's wallet and then into the
 * inventory. On a failed purchase it picks a localised message for each status and shows it on the
 * shared error screen. ShowCost looks up an item by short code and writes its cost into a UI
 * label, but only for items that are not in-app purchases.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;


/// <summary>
/// This is my real store manager
/// </summary>
public class FenmevoGSStoreManager : GSStoreManager<FenmevoGSStoreManager>
{
	public FenmevoGSStoreManager () : base()
	{
	}

	/// <summary>
	/// Wallet currency is updated before inventory, both from the same data object; both singletons
	/// are read through Instance with no null check, so both must exist when this runs.
	/// </summary>
	public override void UpdateAccountDetails (GSData lData)
	{
		SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.UpdateCurrency(lData);

		SingletonMonoBehaviour<GSInventoryManager>.Instance.UpdateInventory(lData);
	}

	public override void FailedMessage(string lItemID, GSStore.eStoreStatus lPurchaseStatus) 
	{
		GSErrorMessage errorScreen = SingletonMonoBehaviour<UI>.Instance.GetScreen<GSErrorMessage>();

        switch (lPurchaseStatus)
        {
	        // With no item ID only the generic insufficient-funds message can be shown; with an ID
	        // the additional-purchase popup is opened for that item instead.
	        case GSStore.eStoreStatus.InsufficentFunds:
				//Should only be triggerd by the buy flow
				if(string.IsNullOrEmpty(lItemID))
				{
					errorScreen.DisplaySimpleMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Error_InceficcentFunds), null, null, false, true, true);
				}
				else
				{
					SingletonMonoBehaviour<UI>.Instance.GetScreen<AdditionalPurchasePopup>().ShowMenu(lItemID);
				}
				break;
	        case GSStore.eStoreStatus.Canceled:
		        errorScreen.DisplaySimpleMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Error_PurchaseCancelled), null, null, false, true, true); 
		        break;
	        case GSStore.eStoreStatus.ValidationFailed:
	        case GSStore.eStoreStatus.BadReceipt:
		        // Both validation statuses share one message, formatted with the inherited
		        // LastTransactionID as its first argument.
		        errorScreen.DisplaySimpleMessage(string.Format(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Error_ValidationFailed), LastTransactionID), null, null, false, true, true); 
		        break;
			case GSStore.eStoreStatus.NotReady:
		        errorScreen.DisplaySimpleMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Error_ItemNotReady), null, null, false, true, true); 
				break;
			case GSStore.eStoreStatus.TimedOut:
		        errorScreen.DisplaySimpleMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Error_TimeOut), null, null, false, true, true); 
				break;
			case GSStore.eStoreStatus.NoStore:
				errorScreen.DisplaySimpleMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Error_GooglePlayStore), null, null, false, true, true); 
			break;
        
	        // Any status not listed above falls back to the generic purchase-failed message.
	        default:
		        errorScreen.DisplaySimpleMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Error_PurchaseFailed), null, null, false, true, true); 
		        break;
        }
	}

    /// <summary>
    /// Returns null and leaves the label untouched when the label is null, the short code is null
    /// or empty, FindItem finds nothing, or the item is an in-app purchase; otherwise it sets the
    /// label to the cost and returns the item.
    /// </summary>
    public GSStore.StoreItem ShowCost(string lShortCode, UILabel lLabel)
    {
        //if we have a label and a valid shortcode
        if(lLabel != null && !string.IsNullOrEmpty(lShortCode)) 
        {
            var lItem = FindItem(lShortCode);
            if(lItem != null && !lItem.IsIAP) 
            {
                lLabel.text = lItem.Cost.ToString();
                return lItem;
            }
        }
        return null;
    }

}
