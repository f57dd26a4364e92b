/// <summary>
/// Consumable subtype that adds a remaining-days field and an abstract expiry check.
/// </summary>
public abstract class Boost : Consumable
{
	public float m_RemainingDays;

	public abstract bool IsExpired();

	protected Boost(int consumableDataID)
		: base(consumableDataID)
	{
	}
}
