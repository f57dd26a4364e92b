/*
 * Extends the upgrade curve with a serialized max-level XP reward amount, exposed read-only.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;


[JsonObject]
public class PlayerLevellingCurve : UpgradeCurve {

    [JsonProperty] private int m_MaxLevelXPRewardAmount = /* 100 * 836 = */ 83600;
    public int MaxLevelXPRewardAmount {
        get { return m_MaxLevelXPRewardAmount; }
    }
}
