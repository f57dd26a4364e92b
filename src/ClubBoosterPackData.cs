/*
 * Holds immutable item data for a club booster pack: a name, a loot box definition for player
 * cards, and a consumable level with its own loot box definition, all serialized through private
 * fields.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

[JsonObject]
public sealed class ClubBoosterPackData : ItemData {
    [JsonProperty] private readonly string m_Name;
    [JsonProperty] private readonly LootBoxData m_PlayerCardLootBoxData;
    [JsonProperty][JsonConverter(typeof(StringEnumConverter))] private readonly ConsumableData.eLevel m_ConsumableLevel;
    [JsonProperty] private readonly LootBoxData m_ConsumableLootBoxData;

    /// <summary>
    /// Creates a booster pack which gives player cosmetics or consumables for
    /// a club.
    /// </summary>
    /// <param name="id">Id of booster pack data.</param>
    [JsonConstructor]
    public ClubBoosterPackData( int id, string name, LootBoxData playerCardLootBoxData,
        ConsumableData.eLevel consumableLevel, LootBoxData consumableLootBoxData )
        : base( id ) {
        // The constructor stores its own copies of the name and of both LootBoxData values, so
        // later changes to the caller's objects don't reach this pack; none of these arguments may
        // be null.
        m_Name = string.Copy( name );
        m_PlayerCardLootBoxData = new LootBoxData( playerCardLootBoxData );
        m_ConsumableLevel = consumableLevel;
        m_ConsumableLootBoxData = new LootBoxData( consumableLootBoxData );
    }

    /// <summary>
    /// Copying goes through the main constructor, so the copy gets fresh LootBoxData objects too.
    /// </summary>
    public ClubBoosterPackData( ClubBoosterPackData lData ) : this ( lData.ID, lData.Name, lData.PlayerCardLootBoxData, lData.ConsumableLevel, lData.ConsumableLootBoxData ) {
    }

    [JsonIgnore] public string Name {
        get { return m_Name; }
    }

    [JsonIgnore] public LootBoxData PlayerCardLootBoxData {
        get { return m_PlayerCardLootBoxData; }
    }

    [JsonIgnore] public ConsumableData.eLevel ConsumableLevel {
        get { return m_ConsumableLevel; }
    }

    [JsonIgnore] public LootBoxData ConsumableLootBoxData {
        get { return m_ConsumableLootBoxData; }
    }
}
