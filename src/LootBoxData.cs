using Newtonsoft.Json;

[JsonObject]
public class LootBoxData : ItemData {

    [JsonProperty] private readonly int m_MaxRolls;
    [JsonProperty] private readonly int m_Distribution;

    /// <summary>
    /// Creates data for lootboxes, which give the player items of a specified level.
    /// </summary>
    /// <param name="id">Id of item data.</param>
    [JsonConstructor]
    public LootBoxData(int id, int maxRolls, int distribution) : base(id) {
        m_MaxRolls = maxRolls;
        m_Distribution = distribution;
    }

    /// <summary>
    /// Copies both numbers and keeps the same ID.
    /// </summary>
    public LootBoxData( LootBoxData lData ) : base( lData.ID ) {
        m_Distribution = lData.Distribution;
        m_MaxRolls = lData.MaxRolls;
    }

    //Properties
    [JsonIgnore] public int Distribution {
        get { return m_Distribution; }
    }

    [JsonIgnore] public int MaxRolls {
        get { return m_MaxRolls; }
    }
}
