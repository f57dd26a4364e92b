/*
 * Shows a store item's price as an in-app purchase string, a coin amount or a cash amount, and
 * colours the currency label red when the wallet cannot cover it. m_Type and m_Cost remember the
 * last currency price, so the Currency.OnCurrencyChanged handler can recolour the label as the
 * balance moves. SetIAP zeroes m_Cost, so that handler then ignores changes.
 */
using UnityEngine;

public class UICostDisplay : MonoBehaviour
{
	[SerializeField]
	private UILabel m_IapLabel;

	[SerializeField]
	private GameObject m_SoftCurrencySprite;

	[SerializeField]
	private GameObject m_HardCurrencySprite;

	[SerializeField]
	private UILabel m_CurrencyLabel;

	private CurrencyData.eType m_Type;

	private int m_Cost;

	private void Awake()
	{
		Currency.OnCurrencyChanged += OnCurrencyChanged;
	}

	private void OnDestroy()
	{
		Currency.OnCurrencyChanged -= OnCurrencyChanged;
	}

	/// <summary>
	/// Everything is hidden first, so a null item leaves the display blank; unknown short codes are
	/// shown as free.
	/// </summary>
	public bool SetCost(GSStore.StoreItem lItem)
	{
		ShowSoftCurrencySprite(false);
		ShowHardCurrencySprite(false);
		ShowCurrencyLabel(false);
		ShowIapLabel(false);
		if (lItem != null)
		{
			switch (lItem.CurrencyShortCode)
			{
			case "IAP":
				SetIAP(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Buy));
				// A localised buy text is shown until DisplayCost hands back the price string,
				// which replaces it whenever the callback arrives.
				lItem.DisplayCost(delegate(string lDsiplayCost)
				{
					SetIAP(lDsiplayCost);
				});
				break;
			case "Coin":
				// An item is affordable when its cost is at most the balance; for example, a cost
				// of 100 against a balance of 100 stays white.
				SetSoftCurrency(lItem.Cost, lItem.Cost <= SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.SOFT).CurrentAmount);
				break;
			case "Cash":
				SetHardCurrency(lItem.Cost, lItem.Cost <= SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.PREMIUM).CurrentAmount);
				break;
			default:
				SetIAP(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Free));
				break;
			}
		}
		return false;
	}

	public void SetIAP(string lCostString)
	{
		m_Cost = 0;
		if (m_IapLabel != null)
		{
			m_IapLabel.gameObject.SetActive(true);
			m_IapLabel.text = lCostString;
		}
		ShowSoftCurrencySprite(false);
		ShowHardCurrencySprite(false);
		ShowCurrencyLabel(false);
	}

	public void SetHardCurrency(int lValue, bool lCanAfford = true)
	{
		m_Type = CurrencyData.eType.PREMIUM;
		m_Cost = lValue;
		ShowSoftCurrencySprite(false);
		ShowHardCurrencySprite(true);
		ShowCurrencyLabel(true);
		ShowIapLabel(false);
		m_CurrencyLabel.color = ((!lCanAfford) ? Color.red : Color.white);
		m_CurrencyLabel.text = lValue.ToString();
		// A zero or negative cost also moves the label to the local origin.
		if (m_Cost <= 0)
		{
			m_CurrencyLabel.transform.localPosition = Vector3.zero;
		}
	}

	public void SetSoftCurrency(int lValue, bool lCanAfford = true)
	{
		m_Type = CurrencyData.eType.SOFT;
		m_Cost = lValue;
		ShowSoftCurrencySprite(false);
		ShowHardCurrencySprite(false);
		ShowCurrencyLabel(true);
		ShowIapLabel(false);
		m_CurrencyLabel.color = ((!lCanAfford) ? Color.red : Color.white);
		// Zero or less shows the localised free text with no currency sprite, so 0 coins reads as
		// free.
		if (lValue <= 0)
		{
			ShowHardCurrencySprite(false);
			m_CurrencyLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Free);
		}
		else
		{
			ShowSoftCurrencySprite(true);
			m_CurrencyLabel.text = lValue.ToString();
		}
		if (m_Cost <= 0)
		{
			m_CurrencyLabel.transform.localPosition = Vector3.zero;
		}
	}

	private void OnCurrencyChanged(Currency lCurrency)
	{
		// Uses the same affordability rule as SetCost: a cost of 100 with 99 held turns red, and
		// with 100 held stays white. Ignored after SetIAP or for a different currency type.
		if (m_Cost > 0 && lCurrency.Type == m_Type)
		{
			m_CurrencyLabel.color = ((m_Cost > lCurrency.CurrentAmount) ? Color.red : Color.white);
		}
	}

	private void ShowSoftCurrencySprite(bool lShow)
	{
		if (m_SoftCurrencySprite != null)
		{
			m_SoftCurrencySprite.SetActive(lShow);
		}
	}

	private void ShowHardCurrencySprite(bool lShow)
	{
		if (m_HardCurrencySprite != null)
		{
			m_HardCurrencySprite.SetActive(lShow);
		}
	}

	private void ShowCurrencyLabel(bool lShow)
	{
		if (m_CurrencyLabel != null)
		{
			m_CurrencyLabel.gameObject.SetActive(lShow);
		}
	}

	private void ShowIapLabel(bool lShow)
	{
		if (m_IapLabel != null)
		{
			m_IapLabel.gameObject.SetActive(lShow);
		}
	}
}
