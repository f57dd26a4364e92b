/// <summary>
/// Boost that adds itself to the card's active boosts when applied, is always typed as a shot-power
/// boost, and never expires.
/// </summary>
public class TrainingBoost : Boost
{
	public enum BoostType
	{
		ShotPowerBoost = 0
	}

	public float CardMaxShotPower;

	public BoostType m_Type;

	public TrainingBoost(int consumableDataID)
		: base(consumableDataID)
	{
		m_Type = BoostType.ShotPowerBoost;
	}

	protected override void OnApply(Card lCard)
	{
		lCard.ActiveBoosts.Add(this);
	}

	public override bool IsExpired()
	{
		return false;
	}
}
