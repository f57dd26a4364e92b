/*
 * Serializable stats for one field position (one of GK, DF, MF, ST), made of five card tiers that
 * each hold five upgrade levels. Beyond the attribute checks, Validate requires every stat to be
 * monotonically increasing across the upgrade levels of each tier.
 */
using System;
using System.Linq;
using BriviRix.FixedMath;
using BriviRix.Validation;
using ZenveVio.Validation;
using UnityEngine;

namespace BriviRix
{
  [Serializable]
  public class PositionStats : IValidatable
  {
    [SerializeField]
    [NotNull]
    [StringLength(2)]
    [StringMatch("GK|DF|MF|ST")]
    private string m_Position;

    [SerializeField]
    [Validate]
    [NotNull(Field = true, Elements = true)]
    [Size(5)]
    private CardTierData[] m_CardTiers;

    private PositionStats() { }

    public string Position
    {
      get { return m_Position; }
    }

    /// <summary>
    /// Tiers are zero-based, unlike the one-based upgrade-level indexer on CardTierData, so tier 0
    /// is the first of the five.
    /// </summary>
    public CardTierData this[int lTier]
    {
      get { return m_CardTiers[lTier]; }
    }

    public void Validate(ZenveVio.Validation.ValidationResultBuilder lResult)
    {
      // Skips when errors are already recorded, so a failed null or size check doesn't lead to
      // dereferencing missing tiers or stats here.
      if(!lResult.Valid) { return; }

      // Each of the eight card and puck stats is checked separately across the upgrade levels of
      // every tier. One failing stat in any tier fails the whole check, but only one combined
      // error is logged.
      bool ascendingCardTierStats = m_CardTiers.All((t) =>
          t.UpgradeLevels.Select((u) => u.CardStats.Attack).IsIncreasingMonotonically()
          && t.UpgradeLevels.Select((u) => u.CardStats.Defence).IsIncreasingMonotonically()
          && t.UpgradeLevels.Select((u) => u.CardStats.Fitness).IsIncreasingMonotonically()
          && t.UpgradeLevels.Select((u) => u.CardStats.Skill).IsIncreasingMonotonically()
          && t.UpgradeLevels.Select((u) => u.PuckStats.ShotPower).IsIncreasingMonotonically()
          && t.UpgradeLevels.Select((u) => u.PuckStats.NudgePower).IsIncreasingMonotonically()
          && t.UpgradeLevels.Select((u) => u.PuckStats.MaxStamina).IsIncreasingMonotonically()
          && t.UpgradeLevels.Select((u) => u.PuckStats.Radius).IsIncreasingMonotonically());

      if(!ascendingCardTierStats)
      {
        lResult.LogError("Upgrade tiers do not increase card and puck stats monotonically.");
      }
    }
  }
}
