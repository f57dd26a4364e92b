/*
 * Holds a finished match's scores, rewards, duration and challenge details; the win and draw flags
 * are derived from the two scores.
 */
using System;

/// <summary>
/// Final results after a match
/// </summary>
public class MatchResults
{
    /// <summary>
    /// A draw is not a win: at 2-2 IsLocalWin is false and IsDraw is true.
    /// </summary>
    public bool IsLocalWin { get { return MyScore > OpponentScore; } }
    public bool IsDraw { get { return this.MyScore == this.OpponentScore; } }
    public void SetMatchTime(DateTime lStartTime, DateTime lEndTime)
    {
        // End minus start, so passing the arguments the other way round gives a negative TimeSpan.
        MatchTime = lEndTime.Subtract(lStartTime);
    }

    public BoosterPack Pack { get; set; }

    public bool CanAwardCurrency { get; set; }

    public bool WasDivisionChange { get; set; }
    public bool IsPromotion { get; set; }
    public bool IsFTUXResults { get; set; }

    public TimeSpan MatchTime { get; set; }
    public int MyScore { get; set; }
    public int OpponentScore { get; set; }

    public int TrophyReward { get; set; }
    public int SoftCurrencyReward { get; set; }

    public string ChallengeID { get; set; }
    public string FriendInstanceID { get; set; }
    public bool ChallengeComplete { get; set; }
}
