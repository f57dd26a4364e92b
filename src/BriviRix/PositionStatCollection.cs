/*
 * Singleton asset that holds the per-position stat entries and finds one by its position string.
 * Its validation also rejects two entries that share a position.
 */
using System.Linq;
using ZenveVio;
using ZenveVio.Validation;
using UnityEngine;

namespace BriviRix
{
  [CreateAssetMenu(fileName = "PositionStatCollection", menuName = "BriviRix/Position Stat Collection")]
    public class PositionStatCollection : Singleton<PositionStatCollection>, IValidatable
  {
    /// <summary>
    /// Must hold exactly four non-null entries.
    /// </summary>
    [SerializeField]
    [Validate]
    [NotNull(Field = true, Elements = true)]
    [Size(4)]
    private PositionStats[] m_Stats = null;

    private PositionStatCollection() { }

    public PositionStats this[string lPosition]
    {
      get
      {
        // A null key is treated as an empty string, so it matches only an entry whose Position is
        // empty.
        lPosition = lPosition ?? string.Empty;

        if (m_Stats == null)
        {
          Debug.LogError("[PositionStatCollection] No player stats are present.");
          return null;
        }

        // Null entries are skipped, and the first match wins. On a miss, an error is logged and
        // null is returned.
        PositionStats lStats = m_Stats.FirstOrDefault(s => ((s != null) && (s.Position == lPosition)));
        if (lStats == null) Debug.LogError(string.Format("[PositionStatCollection] Could not find stats for position '{0}'.", lPosition));
        return lStats;
      }
    }

    public void Validate(ValidationResultBuilder lResult)
    {
      // Stops early when lResult is already invalid, so the s.Position read below does not run on
      // entries that earlier checks rejected.
      if (!lResult.Valid)
        return;

      // Example: four entries where two share a position give 3 distinct values against a length
      // of 4, so an error is logged.
      if (m_Stats.Select(s => s.Position).Distinct().Count() != m_Stats.Length)
      {
        lResult.LogError("Contains multiple definitions for the same position.");
        return;
      }
    }
  }
}
