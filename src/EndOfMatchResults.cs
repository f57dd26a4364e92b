/*
 * JSON-bound trophy and soft currency rewards for a match, with private league movement codes 1,
 * -1 and 0.
 */
using Newtonsoft.Json;

[JsonObject]
public sealed class EndOfMatchResults
{
    public int TrophyReward { get; set; }
    public int SoftCurrencyReward { get; set; }

    private const int LEAGUE_MOVEMENT_TYPE_PROMOTION = 1;
    private const int LEAGUE_MOVEMENT_TYPE_RELEGATION = -1;
    private const int LEAGUE_MOVEMENT_TYPE_NONE = 0;
}
