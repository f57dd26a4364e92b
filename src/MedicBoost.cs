/*
 * Boost that clears a card's injury when applied, and it never reports itself expired.
 */
using Newtonsoft.Json;

public sealed class MedicBoost : Boost
{
	public MedicBoost(int consumableDataID)
		: base(consumableDataID)
	{
	}

	protected override void OnApply(Card lCard)
	{
		lCard.ApplyInjury(null);
	}

	public override bool IsExpired()
	{
		return false;
	}
}
