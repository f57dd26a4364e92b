/// <summary>
/// Gathers the store names used to identify item data stores as shared constants, so callers can
/// refer to one spelling instead of repeating string literals. A name passed to
/// ItemDatabase.RetrieveDataStore must match a dictionary key exactly, spaces and case included,
/// because that lookup indexes the dictionary directly and throws on a miss. The first block names
/// general stores, and the rest name card stores per club.
/// </summary>
public sealed class ItemDatabaseDefines
{
    public static readonly string CLUBS_DATA_STORE_NAME = "Clubs";
    public static readonly string CONSUMABLES_DATA_STORE_NAME = "Consumables";
    public static readonly string GENERIC_CARDS_DATA_STORE_NAME = "Generic Cards";
    public static readonly string CARD_PACKS_DATA_STORE_NAME = "Card Packs";
    public static readonly string INJURIES_DATA_STORE_NAME = "Injuries";
    /// <summary>
    /// Each suffixed store name puts an underscore and the suffix after the club part, then "
    /// Cards", so it differs from the plain name only in that segment.
    /// </summary>
    public static readonly string BARCELONA_CARDS_DATA_STORE_NAME = "Barcelona Cards";
    public static readonly string BARCELONA_2019_CARDS_DATA_STORE_NAME = "Barcelona_2019 Cards";
    public static readonly string JUVENTUS_CARDS_DATA_STORE_NAME = "Juventus Cards";
    public static readonly string JUVENTUS_2019_CARDS_DATA_STORE_NAME = "Juventus_2019 Cards";
    public static readonly string LIVERPOOL_CARDS_DATA_STORE_NAME = "Liverpool Cards";
    public static readonly string LIVERPOOL_2019_CARDS_DATA_STORE_NAME = "Liverpool_2019 Cards";
    public static readonly string PORTO_CARDS_DATA_STORE_NAME = "Porto Cards";
    public static readonly string PORTO_2019_CARDS_DATA_STORE_NAME = "Porto_2019 Cards";
    public static readonly string PSG_CARDS_DATA_STORE_NAME = "PSG Cards";
    public static readonly string PSG_2019_CARDS_DATA_STORE_NAME = "PSG_2019 Cards";
    public static readonly string DORTMUND_CARDS_DATA_STORE_NAME = "Dortmund Cards";
    public static readonly string DORTMUND_2019_CARDS_DATA_STORE_NAME = "Dortmund_2019 Cards";
    public static readonly string ARSENAL_CARDS_DATA_STORE_NAME = "Arsenal Cards";
    public static readonly string ARSENAL_2019_CARDS_DATA_STORE_NAME = "Arsenal_2019 Cards";
    public static readonly string MONACO_CARDS_DATA_STORE_NAME = "Monaco Cards";
    public static readonly string MONACO_2019_CARDS_DATA_STORE_NAME = "Monaco_2019 Cards";
    /// <summary>
    /// This value has no space inside the club part, even though the constant name splits it with
    /// an underscore.
    /// </summary>
    public static readonly string REAL_MADRID_CARDS_DATA_STORE_NAME = "RealMadrid Cards";
    public static readonly string REAL_MADRID_2019_CARDS_DATA_STORE_NAME = "RealMadrid_2019 Cards";
    /// <summary>
    /// These two entries have only a suffixed form, with no plain counterpart in this class.
    /// </summary>
    public static readonly string ROMA_2019_CARDS_DATA_STORE_NAME = "Roma_2019 Cards";
    public static readonly string BENFICA_2019_CARDS_DATA_STORE_NAME = "Benfica_2019 Cards";
}
