/*
 * Derives the player's level, and the XP left within that level, from a total XP value, using the
 * levelling curve held in the data storage. OnUpdate replaces the total, recomputes level and
 * leftover XP through TestToLevelUp, raises OnNormalLevelUp when the level changes, and raises
 * OnAwardExperience when not overwriting. The events are static, so every instance shares the same
 * listeners.
 */
using UnityEngine;

/// <summary>
/// The user's experience level.
/// </summary>
public sealed class PlayerExperience
{
  public delegate void PlayerExperienceCallback(PlayerExperience lPlayerExperience, bool lOverwrite);

  public static event PlayerExperienceCallback OnAwardExperience;
  public static event PlayerExperienceCallback OnNormalLevelUp;
  public static event PlayerExperienceCallback OnRewardMaxLevelUp;

  private int m_CurrentXP;
  private int m_TotalXP;
  private int m_CurrentLevel = 1;

  private PlayerLevellingCurve PlayerLevellingCurve
  {
    get { return BigDataController.Instance.DataStorage.PlayerLevellingCurve; }
  }

  public int CurrentLevel
  {
    get { return m_CurrentLevel; }
  }

  public int MaxLevel
  {
    get { return this.PlayerLevellingCurve.MaxLevel; }
  }

  public int CurrentXP => m_CurrentXP;

  public int CurrentLevelXPUpgradeAmount
  {
    get { return this.PlayerLevellingCurve.GetAmountForUpgrade(m_CurrentLevel); }
  }

  public int NextLevelXPUpgradeAmount
  {
    get { return this.PlayerLevellingCurve.GetAmountForUpgrade(m_CurrentLevel + 1); }
  }

  public bool IsAtMaxLevel {
    get { return m_CurrentLevel == this.MaxLevel; }
  }

  public void OnUpdate(int lAmount, bool lOverwrite)
  {
    m_TotalXP = lAmount;

    var lLevel = 0;
    // Recomputes everything from the total on each call, so the level can go down as well as up.
    this.TestToLevelUp(m_TotalXP, out m_CurrentXP, out lLevel);

    if (lLevel != m_CurrentLevel)
    {
      m_CurrentLevel = lLevel;
      if (OnNormalLevelUp != null)
      {
        OnNormalLevelUp(this, lOverwrite);
      }
    }

    if (!lOverwrite && OnAwardExperience != null)
    {
      OnAwardExperience(this, lOverwrite);
    }
  }

  /// <summary>
  /// Subtracts each level's cost while the remainder strictly exceeds it. With costs 100 then 150
  /// and a total of 260: 260 &gt; 100 leaves 160 at level 1, 160 &gt; 150 leaves 10 at level 2, and
  /// then the loop stops. A total of exactly 100 stays at level 0 with 100 XP.
  /// </summary>
  private void TestToLevelUp(int lTotalXP, out int lXP, out int lLevel)
  {
    lXP = lTotalXP;
    lLevel = 0;

    var upgradeAmount = this.PlayerLevellingCurve.GetAmountForUpgrade(lLevel + 1);
    while (lXP > upgradeAmount)
    {
      lXP = lXP - upgradeAmount;
      lLevel = lLevel + 1;
      upgradeAmount = this.PlayerLevellingCurve.GetAmountForUpgrade(lLevel + 1);
    }
  }

  private void TryToLevelUp(bool lOverwrite)
  {
    if (!this.IsAtMaxLevel)
    {
      // Moves up one level when current XP covers the next level's cost, then subtracts that cost.
      var theNextLevel = m_CurrentLevel + 1;
      var theTestAmount = this.PlayerLevellingCurve.GetAmountForUpgrade(theNextLevel);
      if (m_CurrentXP >= theTestAmount)
      {
        m_CurrentLevel = theNextLevel;

        var theXPTakingIntoAccount = this.PlayerLevellingCurve.GetAmountForUpgrade(m_CurrentLevel);
        m_CurrentXP -= theXPTakingIntoAccount;

        if (OnNormalLevelUp != null)
        {
          OnNormalLevelUp(this, lOverwrite);
        }
      }
    }
  }

  private void TryToRewardMaxLevelUp(bool lOverwrite)
  {
    // Once the max-level reward amount is reached, listeners fire before XP is reset to 0.
    if (m_CurrentXP >= this.PlayerLevellingCurve.MaxLevelXPRewardAmount)
    {
      if (OnRewardMaxLevelUp != null)
      {
        OnRewardMaxLevelUp(this, lOverwrite);
      }

      m_CurrentXP = 0; //reset current xp
    }
  }

  public void Copy(PlayerExperience lPlayerExperience)
  {
    // The level is clamped to 1 through MaxLevel; the total XP is not copied.
    m_CurrentLevel = Mathf.Clamp(lPlayerExperience.m_CurrentLevel, 1, this.MaxLevel);
    m_CurrentXP = lPlayerExperience.m_CurrentXP;
  }
}
