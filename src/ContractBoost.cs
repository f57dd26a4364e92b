/*
 * Boost with no effect when applied, and it never reports itself expired.
 */
using Newtonsoft.Json;

public sealed class ContractBoost : Boost
{
	public ContractBoost(int consumableDataID)
		: base(consumableDataID)
	{
	}

	protected override void OnApply(Card lCard)
	{
	}

	public override bool IsExpired()
	{
		return false;
	}
}
