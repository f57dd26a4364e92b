/*
 * Stores serializable free-pack counters and timestamps: challenge goals, last challenge
 * completion time, next chest reward time and free chests available. Each setter writes its field
 * and raises ON_FREE_PACK_DATA_UPDATED only when the value actually changes, so redundant writes
 * don't notify listeners.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

[System.Serializable]
[JsonObject]
public class FreePackData {
    [JsonProperty] private int m_ChallengeGoals = default;
    /// <summary>
    /// This is kept as a long and converted to and from DateTime through GSTime.Convert in the
    /// property.
    /// </summary>
    [JsonProperty] private long m_LastTimeChallengeCompletedTime = default;
    [JsonProperty] private long m_NextChestRewardTime = default;
    [JsonProperty] private int m_FreeChestsAvailable = default;

    [JsonIgnore] public int ChallengeGoals {
        get { return m_ChallengeGoals; }
        set {
            if(m_ChallengeGoals != value) {
                m_ChallengeGoals = value;
                InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_FREE_PACK_DATA_UPDATED, null);
            }
        }
    }

    [JsonIgnore] public DateTime LastTimeChallengeCompletedTime {
        get { return GSTime.Convert(m_LastTimeChallengeCompletedTime); }
        set {
            // The DateTime is converted to the stored long first, and equality is tested on that
            // long; a value that converts to the same long logs an error instead of raising the
            // event.
            long wUnixMSTime = GSTime.Convert(value);
            if (m_LastTimeChallengeCompletedTime != wUnixMSTime) {
                m_LastTimeChallengeCompletedTime = wUnixMSTime;
                InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_FREE_PACK_DATA_UPDATED, null);
            } else {
                UnityEngine.Debug.LogError("NO CHANGE.");
            }
        }
    }

    [JsonIgnore] public long NextChestRewardTime {
        get { return m_NextChestRewardTime; }
        set {
            if(m_NextChestRewardTime != value) {
                m_NextChestRewardTime = value;
                InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_FREE_PACK_DATA_UPDATED, null);
            }
        }
    }

    [JsonIgnore] public int FreeChestsAvailable {
        get { return m_FreeChestsAvailable; }
        set {
            if(m_FreeChestsAvailable != value) {
                m_FreeChestsAvailable = value;
                InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_FREE_PACK_DATA_UPDATED, null);
            }
        }
    }

    // Cached as string, not perfect, but good enough to check if we need a save
    public static string SaveCompareJson;
}
