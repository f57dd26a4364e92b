using Newtonsoft.Json;

/// <summary>
/// What each level of a card tier costs: the duplicates used up and the coins spent to reach the
/// next level (entry 0 is the cost from level 1 to 2).
/// </summary>
[JsonObject]
public class CardTierUpgradeCurveSet
{
	[JsonProperty] private UpgradeCurve m_DuplicatesNeeded = new UpgradeCurve();
	[JsonProperty] private UpgradeCurve m_SoftCurrencyCost = new UpgradeCurve();

	[JsonIgnore] public UpgradeCurve DuplicatesNeeded { get { return m_DuplicatesNeeded; } }
	[JsonIgnore] public UpgradeCurve SoftCurrencyCost { get { return m_SoftCurrencyCost; } }
}
