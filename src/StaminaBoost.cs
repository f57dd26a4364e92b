/*
 * Boost that raises a card's current stamina by the consumable's Duration value, clamped between
 * zero and max stamina, and it never expires.
 */
using UnityEngine;

public sealed class StaminaBoost : Boost
{
	public float CardMaxStamina;

	public StaminaBoost(int consumableDataID)
		: base(consumableDataID)
	{
	}

	protected override void OnApply(Card lCard)
	{
		lCard.CurrentStamina = Mathf.Clamp(lCard.CurrentStamina + (float)base.Data.Duration, 0f, lCard.MaxStamina);
	}

	public override bool IsExpired()
	{
		return false;
	}
}
