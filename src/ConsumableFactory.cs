/// <summary>
/// Maps a consumable's type to the matching Consumable subclass, passing only the data ID, and
/// returns null for any unlisted type value.
/// </summary>
public class ConsumableFactory
{
    public ConsumableFactory(){}

	public Consumable Construct(ConsumableData lData)
	{
		switch (lData.Type)
		{
			case ConsumableData.eType.TRAINING_BOOST:
				return new TrainingBoost(lData.ID);
			case ConsumableData.eType.STAMINA_BOOST:
				return new StaminaBoost(lData.ID);
			case ConsumableData.eType.MEDIC_BOOST:
				return new MedicBoost(lData.ID);
			case ConsumableData.eType.CONTRACT:
				return new ContractBoost(lData.ID);
		}

		return null;
	}
}
