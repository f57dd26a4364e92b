/// <summary>
/// Pairs each currency type with the name used as its key and exposes one preset per type.
/// TYPE_COUNT is the number of eType values (eight) and sizes the wallet's array, whose slots are
/// indexed by eType. Each preset's name is the text of its eCurrencyNames member, such as "Coin"
/// for SOFT and "Cash" for PREMIUM, so the two enums must stay paired when a value is added.
/// </summary>
public struct CurrencyData
{
	public enum eType
	{
		SOFT,
		PREMIUM,
		TROPHY,
		XP,
		GOAL,
        EVENTLIFE,
        EVENTPROGRESS,
        EVENTLEVEL
	}

	public static readonly int TYPE_COUNT = System.Enum.GetNames(typeof(eType)).Length;

	public enum eCurrencyNames
    {
        Coin,
        Cash,
        Trophy,
        XP,
		Goal,
        EventLife,
        EventProgress,
        EventLevel
    }

	public static readonly CurrencyData SOFT_CURRENCY_DATA = new CurrencyData() { type = eType.SOFT, name = eCurrencyNames.Coin.ToString() };
	public static readonly CurrencyData PREMIUM_CURRENCY_DATA = new CurrencyData() { type = eType.PREMIUM, name = eCurrencyNames.Cash.ToString() };
    public static readonly CurrencyData TROPHY_CURRENCY_DATA = new CurrencyData() { type = eType.TROPHY, name = eCurrencyNames.Trophy.ToString() };
    public static readonly CurrencyData XP_CURRENCY_DATA = new CurrencyData() { type = eType.XP, name = eCurrencyNames.XP.ToString() };
	public static readonly CurrencyData GOAL_CURRENCY_DATA = new CurrencyData() { type = eType.GOAL, name = eCurrencyNames.Goal.ToString() };
    public static readonly CurrencyData EVENTLIFE_CURRENCY_DATA = new CurrencyData() { type = eType.EVENTLIFE, name = eCurrencyNames.EventLife.ToString() };
    public static readonly CurrencyData EVENTPROGRESS_CURRENCY_DATA = new CurrencyData() { type = eType.EVENTPROGRESS, name = eCurrencyNames.EventProgress.ToString() };
    public static readonly CurrencyData EVENTLEVEL_CURRENCY_DATA = new CurrencyData() { type = eType.EVENTLEVEL, name = eCurrencyNames.EventLevel.ToString() };

    /// <summary>
    /// A default-constructed value has type SOFT and a null name.
    /// </summary>
    public eType type;
    public string name;
}
