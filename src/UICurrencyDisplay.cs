/*
 * Shows the balance of one currency type, resyncing from each Currency.OnCurrencyChanged event and
 * on enable. Particle callbacks nudge a local copy so the number can count up as particles land.
 */
using System;
using UnityEngine;

public class UICurrencyDisplay : UIComponent
{
	[SerializeField]
	[Tooltip("What currency does this display show.")]
	protected CurrencyData.eType m_Currency;

	[SerializeField]
	[Tooltip("Label used to display currency currency amount.")]
	protected UILabel m_Label;

	[SerializeField]
	[Tooltip("If targetted by particles, this will be the transform they aim for.")]
	protected Transform m_ParticleTarget;

	public Transform ParticleTarget
	{
		get
		{
			// Falls back to this component's own transform when no target is assigned.
			return (m_ParticleTarget != null) ? m_ParticleTarget : base.transform;
		}
	}

	private int m_InternalAmount;

	protected override void OnSetup(UIScreen lUIScreen)
	{
		base.OnSetup(lUIScreen);
		Init();
	}

	protected override void OnSetup(SwipePanelBase lSwipePanel)
	{
		base.OnSetup(lSwipePanel);
		Init();
	}

	protected void Init()
	{
		m_Label.text = "0";
		Currency.OnCurrencyChanged += Event_OnCurrencyChanged;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		Currency.OnCurrencyChanged -= Event_OnCurrencyChanged;
	}

	private void OnEnable()
	{
		// Skips the sync until the data controller and its player data exist.
		if (SingletonMonoBehaviour<BigDataController>.Instance != null && SingletonMonoBehaviour<BigDataController>.Instance.PlayerData != null)
		{
			Event_OnCurrencyChanged(SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.GetCurrency(m_Currency));
		}
	}

	/// <summary>
	/// Changes only the shown figure, not the wallet. For example, with 550 shown, a decrease of 50
	/// gives 500, then five particles worth 10 each bring it back to 550. Any later currency event
	/// overwrites this local value.
	/// </summary>
	public void DecreaseForParticles(int lAmount)
	{
		m_InternalAmount -= lAmount;
		m_Label.text = m_InternalAmount.ToString();
	}

	public void IncreaseFromParticle(CurrencyParticle lParticle)
	{
		m_InternalAmount += lParticle.ContributionAmount;
		m_Label.text = m_InternalAmount.ToString();
	}

	protected virtual void Event_OnCurrencyChanged(Currency lCurrency)
	{
		if (lCurrency.Type == m_Currency)
		{
			m_InternalAmount = lCurrency.CurrentAmount;
			m_Label.text = m_InternalAmount.ToString();
		}
	}

	public void ButtonEvent_GetMore()
	{
		// Does nothing while a premium card offer swap is in progress.
		if (!PremiumCardOfferUtility.IsSwapping)
		{
			MenuFunctionalCommon.GotoBuyMoreCurrencyFromStore(m_Currency);
		}
	}
}
