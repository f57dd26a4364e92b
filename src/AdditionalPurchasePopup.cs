/*
 * Offers the player a currency pack big enough to cover what they lack for a purchase. The cost is
 * given directly or taken from a store item, and the shortfall is that cost minus the wallet
 * amount. The method then picks the hard or soft currency store front and takes the first item
 * whose bundled good of that currency exceeds the shortfall. That item becomes the base class's
 * m_StoreItem, an icon for it is built under m_PackAnchor, and the base popup is shown. HideMenu
 * clears the icon again.
 */
using System.Collections.Generic;
using UnityEngine;
using GameSparks;
using GameSparks.Api;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class AdditionalPurchasePopup : BasePurchasePopup 
{
	[SerializeField]
	GameObject m_PackAnchor;
	[SerializeField]
	GameObject m_PackPrefab;
	[SerializeField]
	UILabel  m_BuyMassage;


	protected override string m_ScreenName
	{
		get {return "AdditionalPurchasePopupInner";}
	}


	/// <summary>
	/// Forwards the found item's currency and cost to the other overload; if no item matches the
	/// code, nothing is shown.
	/// </summary>
	public void ShowMenu(string lStoreItem)
	{
		m_StoreItem = null;

		GSStore.StoreItem lItem = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FindItem(lStoreItem);
		if( lItem != null )
		{
			string lCurrency = lItem.CurrencyShortCode;
			ShowMenu( lItem.CurrencyShortCode, lItem.Cost );
		}
	}

	public void ShowMenu(string lCurrencyShortCode, int lPurchaseCost)
	{
		m_PurchaseSource = "additional";

		m_StoreItem = null;

		Currency lCash = SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.GetCurrency( lCurrencyShortCode );
		// Example: cost 500 with 320 held gives 180, so a pack must bundle more than 180 of that
		// currency.
		int lShortage = lPurchaseCost - lCash.CurrentAmount;

		m_BuyMassage.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation("BuyMore"+ lCurrencyShortCode);

		GSStore.StoreFront lStore = null;
		// Only "Cash" and "Coin" map to a store front; any other code leaves lStore null and the
		// popup stays hidden.
		switch(lCurrencyShortCode)
		{
			case "Cash": lStore = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.GetStoreFront("HardCurrency");break;
			case "Coin": lStore = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.GetStoreFront("SoftCurrency");break;
		}

		if( lStore != null )
		{
			for( int i = 0; i < lStore.Items.Length; i++ )
			{
				foreach(ListVirtualGoodsResponse._VirtualGood._BundledGood lGood in lStore.Items[i].BundledGoods)
				{
					// The comparison is strictly greater, so a pack of exactly 180 is skipped;
					// items are scanned in store order and the first fit wins, not the smallest.
					if( lGood.ShortCode == lCurrencyShortCode && lGood.Qty != null && lGood.Qty.GetValueOrDefault() > lShortage )
					{
						m_StoreItem = lStore.Items[i];
						if( m_StoreItem != null )
						{
							AddPackIcon();
							ShowMenu();
						}
						// Returning on the first match builds a single pack icon.
						return;
					}
				}
			}
		}
	}

	public override void HideMenu()
	{
		base.HideMenu();

		Generic.DestroyChildren( m_PackAnchor );
	}


	void AddPackIcon()
	{
		// Clearing the anchor first keeps repeated calls from stacking icons.
		Generic.DestroyChildren( m_PackAnchor );

		GameObject lPack = NGUITools.AddChild( m_PackAnchor, m_PackPrefab );
		UIStoreShield lShield = lPack.GetComponent< UIStoreShield >();
		lShield.Init( m_StoreItem, null, Color.white );
	}
}
