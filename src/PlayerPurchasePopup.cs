/*
 * Popup for buying duplicate copies of one store card with soft currency. ShowMenu binds the card,
 * fills its name, portrait, position and tier visuals, subscribes to currency changes and draws
 * prices; HideMenu unsubscribes. Each purchase method either spends currency, adds duplicates and
 * records the purchase, or, when funds are short, opens a currency offer for the shortfall.
 * RefreshPurchaseDisplay recomputes prices and the affordability flags that gate purchases.
 */
using UnityEngine;
using BrivaRo.Metrics;
using IxmeZa;

public class PlayerPurchasePopup : UIPopup
{
	public static System.Action<Card> OnPurchaseCard;
	[SerializeField] private UILabel m_PlayerName;
	[SerializeField] private UITexture m_PlayerImage;
	[SerializeField] private PositionSensitiveIcons m_PositionIcons;
	[SerializeField] private UILabel m_CardsLeftQuantityLabel;
	[SerializeField] private UILabel m_PurchaseAllPriceLabel;
	[SerializeField] private UILabel m_PurchaseOnePriceLabel;
	[SerializeField] private UILabel m_BuyAllButtonLabel;
	[SerializeField] private UIProgressBar m_DuplicateProgressBar;
	[SerializeField] private UILabel m_ProgressLabel;
	[SerializeField] private FFSoundMarker m_PositiveSound;
	[SerializeField] private FFSoundMarker m_NegativeSound;

	private UIPlayerStoreCard m_PlayerStoreCard;

	/// <summary>
	/// These flags gate the purchase methods. They start true and are recomputed from the current
	/// balance by RefreshCanAffordFlags.
	/// </summary>
	private bool m_HasEnoughGoldForOne = true;
	private bool m_HasEnoughGoldForAll = true;

	/// <summary>
	/// Price shown for one card. It is set only when RefreshPurchaseDisplay finds purchases left,
	/// and PurchaseOneCard spends it.
	/// </summary>
	private int m_NextCardPrice;
	private Currency m_SoftCurrency;

	private ITierSensitive[] m_TierSensitives;
    
    protected override string m_ScreenName
    {
        get
        {
            return "PlayerPurchaseInner";
        }
    }
	
	public void ShowMenu (UIPlayerStoreCard lPlayerStoreCard)
	{
		// The wallet currency is fetched on each show and kept, so spending and balance checks
		// work on the same object.
		m_SoftCurrency = SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.SOFT);
		m_NextCardPrice = 0;
		m_PlayerStoreCard = lPlayerStoreCard;
		
		if(m_PlayerName != null)
		{
			m_PlayerName.text = m_PlayerStoreCard.Card.DisplayName;
		}
		
		if(m_PlayerImage != null)
		{
			GameAssetBundleSystem.AssetProvider lPlayerImageBundle = SingletonMonoBehaviour<GameAssetBundleSystem>.Instance.GetAssetProvider();
			Texture lPlayerTexture = lPlayerImageBundle.LoadAsset<Texture> (lPlayerStoreCard.Card.PortaitAssetName);
			m_PlayerImage.mainTexture = lPlayerTexture;
		}
		
		if(m_PositionIcons != null)
		{
			m_PositionIcons.SetPosition(FootballPositionUtils.GetPosition(lPlayerStoreCard.Card.Position));
		}

		// Paired with the unsubscribe in HideMenu; showing again without hiding adds a second
		// handler.
		Currency.OnCurrencyChanged += OnCurrencyChanged;

        // Child components, inactive ones included, are searched once and reused on later shows.
        if(m_TierSensitives == null)
        {
            m_TierSensitives = GetComponentsInChildren<ITierSensitive>(true);
        }
        UITierValueUtility.eTier lTier = UITierValueUtility.GetTierForPlayerLevel(lPlayerStoreCard.CardOffer.OfferLevel);
        for(int iTier = 0; iTier < m_TierSensitives.Length; iTier++)
        {
            m_TierSensitives[iTier].SetTier(lTier);
        }

		// Prices and flags must be refreshed before the popup shows, because the purchase methods
		// read m_NextCardPrice and the flags.
		RefreshPurchaseDisplay(m_PlayerStoreCard);
        base.ShowMenu();
	}

	public override void HideMenu ()
	{
		// Needs a prior ShowMenu to set m_PlayerStoreCard. The store card is redrawn so it
		// reflects purchases made here.
		m_PlayerStoreCard.RefreshDisplay ();
		Currency.OnCurrencyChanged -= OnCurrencyChanged;
		base.HideMenu ();
	}
	
	public void PurchaseOneCard ()
	{
		// Purchases are allowed only while the card level is below 5 and the offer's purchase
		// count is under maxPurchases.
		if (m_PlayerStoreCard.Card.Level < 5)
		{
			if(m_PlayerStoreCard.CardOffer.PurchaseCount < (int)m_PlayerStoreCard.Cost.maxPurchases && m_HasEnoughGoldForOne)
			{	
				m_PositiveSound.Play();
				m_PlayerStoreCard.Card.DuplicateCount += 1;
				m_PlayerStoreCard.CardOffer.PurchaseMade(1);
				SingletonMonoBehaviour<FenmevoMetrics>.Instance.LogCardPurchase(m_PlayerStoreCard.Card, 1);
				
				// Spends the displayed price, then checks the remaining balance against that same
				// price. RefreshPurchaseDisplay afterwards recomputes the price for the new
				// purchase count.
				m_SoftCurrency.Spend(m_NextCardPrice);
				m_HasEnoughGoldForOne = m_SoftCurrency.CurrentAmount >= m_NextCardPrice;

				InventoryEvents.Instance.SendEvent (InventoryEvents.eType.ON_ADD_ITEM, m_PlayerStoreCard);
				RefreshPurchaseDisplay(m_PlayerStoreCard);
			}

			else if(m_PlayerStoreCard.CardOffer.PurchaseCount < (int)m_PlayerStoreCard.Cost.maxPurchases)
			{
				// When funds are short, the offer asks for the gap between the one-card price and
				// the balance; for example, a price of 300 with 120 held asks for 180.
				TriggerCurrencyOffer (CalculateCostForOneCard() - m_SoftCurrency.CurrentAmount);
			}
		}
	}
	
	public void PurchaseRemainingCards ()
	{
		if (m_PlayerStoreCard.Card.Level < 5)
		{
			if(((int)m_PlayerStoreCard.Cost.maxPurchases - m_PlayerStoreCard.CardOffer.PurchaseCount) > 0 && m_HasEnoughGoldForAll)
			{
				m_PositiveSound.Play();
				// The total is computed before PurchaseMade raises the purchase count, because
				// CalculatePriceForAllCards subtracts the cards already bought.
				m_SoftCurrency.Spend(CalculatePriceForAllCards());

				// All remaining purchases are made at once; for example, maxPurchases 4 with 1
				// bought adds 3 duplicates.
				int lSizeToIncrementBy = (int)m_PlayerStoreCard.Cost.maxPurchases - m_PlayerStoreCard.CardOffer.PurchaseCount;
				m_PlayerStoreCard.Card.DuplicateCount += lSizeToIncrementBy;
				m_PlayerStoreCard.CardOffer.PurchaseMade(lSizeToIncrementBy);
				SingletonMonoBehaviour<FenmevoMetrics>.Instance.LogCardPurchase(m_PlayerStoreCard.Card, lSizeToIncrementBy);
				
				InventoryEvents.Instance.SendEvent (InventoryEvents.eType.ON_ADD_ITEM, m_PlayerStoreCard);
				RefreshPurchaseDisplay (m_PlayerStoreCard);
			}

			else if(((int)m_PlayerStoreCard.Cost.maxPurchases - m_PlayerStoreCard.CardOffer.PurchaseCount) > 0)
			{
				TriggerCurrencyOffer(CalculatePriceForAllCards() - m_SoftCurrency.CurrentAmount);
			}
		}
	}

	private void TriggerCurrencyOffer(int lRequiredAmount)
	{
		// A need of zero or less opens nothing. Otherwise the offer's result is logged; going to
		// the store closes this popup, and any other result redraws the prices.
		if( lRequiredAmount > 0) 
		{
			m_NegativeSound.Play();
			var lOffer = SingletonMonoBehaviour<UI>.Instance.GetScreen<CurrencyOffer> ();

			lOffer.ShowForCurrencyNeed (CurrencyData.eType.SOFT, lRequiredAmount, (CurrencyOffer.eResult lResult) => 
			                            {
				FenmevoMetrics.TryLogSoftToHardCurrencyConversion(lResult, "PlayerPurchasePopup", lRequiredAmount, lOffer.ConversionCost);

				if(lResult == CurrencyOffer.eResult.ToStore)
					HideMenu();
				else
					RefreshPurchaseDisplay(m_PlayerStoreCard);
			});
		}
	}

	private void RefreshCanAffordFlags() 
	{
		// Affordability for one card uses the linear price count * costStep + baseCost (base 100,
		// step 50, count 2 gives 200). The displayed one-card price comes from
		// CalculateCostForOneCard.
		m_HasEnoughGoldForOne = m_SoftCurrency.CurrentAmount >= CalculatePriceForNextCard(m_PlayerStoreCard.CardOffer.PurchaseCount);
		m_HasEnoughGoldForAll = m_SoftCurrency.CurrentAmount >= CalculatePriceForAllCards ();
	}

	private int CalculatePriceForNextCard(int lPurchaseAmount)
	{
		return lPurchaseAmount * (int)m_PlayerStoreCard.Cost.costStep + (int)m_PlayerStoreCard.Cost.baseCost;
	}

	private int CalculateCostForOneCard ()
	{
		// baseCost is added once, plus once per past purchase, giving baseCost * (PurchaseCount +
		// 1); base 100 with 2 bought gives 300.
		int lPriceForOne = (int)m_PlayerStoreCard.Cost.baseCost;
		for(int i = 0; i < m_PlayerStoreCard.CardOffer.PurchaseCount; i++)
		{
			lPriceForOne += (int)m_PlayerStoreCard.Cost.baseCost;
		}
		return lPriceForOne;
	}

	private int CalculatePriceForAllCards()
	{
		// Sums the linear prices of every slot, then subtracts those already bought, leaving the
		// slots from PurchaseCount to maxPurchases - 1. With base 100, step 50, max 4 and 1
		// bought: 700 - 100 = 600.
		int lPriceForAll = 0;
		for(int i = 0; i < (int)m_PlayerStoreCard.Cost.maxPurchases; i++)
		{
			lPriceForAll += CalculatePriceForNextCard(i);
		}
		
		for(int i = 0; i < m_PlayerStoreCard.CardOffer.PurchaseCount; i++)
		{
			lPriceForAll -= CalculatePriceForNextCard(i);
		}

		return lPriceForAll;
	}
	
	private void RefreshPurchaseDisplay (UIPlayerStoreCard lPlayerStoreCard)
	{
		Card.UpgradeStatus lNextUpgradeStatus = new Card.UpgradeStatus();
		// CanUpgrade fills duplicatesNeeded through the ref status; both the bar fraction and the
		// progress text divide by it.
		m_PlayerStoreCard.Card.CanUpgrade(ref lNextUpgradeStatus);

		m_DuplicateProgressBar.value = (float)m_PlayerStoreCard.Card.DuplicateCount / (float)lNextUpgradeStatus.duplicatesNeeded;
		m_BuyAllButtonLabel.text = string.Format("Buy {0} Cards", (int)m_PlayerStoreCard.Cost.maxPurchases - m_PlayerStoreCard.CardOffer.PurchaseCount);

		// There are three cases. With purchases left below level 5, prices are shown and coloured
		// red when unaffordable. At max level, the max-level and sold-out texts are shown.
		// Otherwise progress stays visible with sold-out texts.
		if(m_PlayerStoreCard.CardOffer.PurchaseCount < (int)m_PlayerStoreCard.Cost.maxPurchases && lPlayerStoreCard.Card.Level < 5)
		{
			m_ProgressLabel.text = string.Format("{0}/{1}", m_PlayerStoreCard.Card.DuplicateCount, lNextUpgradeStatus.duplicatesNeeded);
			m_CardsLeftQuantityLabel.text = ((int)m_PlayerStoreCard.Cost.maxPurchases - lPlayerStoreCard.CardOffer.PurchaseCount).ToString();	
			
			m_NextCardPrice = CalculateCostForOneCard ();
			
			m_PurchaseAllPriceLabel.text = CalculatePriceForAllCards().ToString();
			m_PurchaseOnePriceLabel.text = m_NextCardPrice.ToString();

			RefreshCanAffordFlags();
			m_PurchaseAllPriceLabel.color = m_HasEnoughGoldForAll ? Color.white : Color.red;
			m_PurchaseOnePriceLabel.color = m_HasEnoughGoldForOne ? Color.white : Color.red;
		}
		
		else if (lPlayerStoreCard.Card.IsAtMaxLevel)
		{
			m_ProgressLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.MaxLevel);
			m_CardsLeftQuantityLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Store_SoldOut);
			m_PurchaseAllPriceLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Store_SoldOut);
			m_PurchaseOnePriceLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Store_SoldOut);
		}
		
		else
		{
			m_ProgressLabel.text = string.Format("{0}/{1}", m_PlayerStoreCard.Card.DuplicateCount, lNextUpgradeStatus.duplicatesNeeded);
			m_CardsLeftQuantityLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Store_SoldOut);
			m_PurchaseAllPriceLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Store_SoldOut);
			m_PurchaseOnePriceLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Store_SoldOut);
		}
	}

	private void OnCurrencyChanged(Currency lCurrency)
	{
		// Only the flags change here; the price label colours wait for the next
		// RefreshPurchaseDisplay.
		RefreshCanAffordFlags();
	}
}
