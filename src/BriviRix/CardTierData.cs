/*
 * Holds five serialized stat sets, one per upgrade level, and exposes them through a one-based
 * level indexer and as an enumerable sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenveVio.Validation;
using UnityEngine;

namespace BriviRix
{
  [Serializable]
  public class CardTierData
  {
    [SerializeField]
    [Validate]
    [NotNull(Field = true, Elements = true)]
    [Size(5)]
    private FootballerStats[] m_UpgradeLevel;

    private CardTierData() { }

    /// <summary>
    /// Levels are one-based: level 1 reads index 0 and level 5 reads index 4, while level 0 always
    /// throws.
    /// </summary>
    public FootballerStats this[int lLevel]
    {
      get
      {
        return m_UpgradeLevel[lLevel - 1];
      }
    }

    public IEnumerable<FootballerStats> UpgradeLevels
    {
      get { return m_UpgradeLevel; }
    }
  }
}
