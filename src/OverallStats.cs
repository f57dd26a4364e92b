/*
 * Sums the active team's attack, defence, fitness and skill into four bars and sets a star-level
 * display from the team value. UpdateInformation drives both steps. OnSetup must run first,
 * because it builds the two reusable LevelStats buffers. It also wraps each serialized StatsBar in
 * an OverallStatsValue, which keeps a running pair of totals until they are pushed to its bar.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the overall team stats information.
/// </summary>
public class OverallStats : UIComponent
{
    /// <summary>
    /// Pairs one StatsBar with running in-position and out-of-position totals; the bar only sees
    /// them when UpdateBar or Reset is called.
    /// </summary>
    public class OverallStatsValue
    {
        StatsBar m_StatsBar;

        public OverallStatsValue(StatsBar lStatsBar)
        {
            m_StatsBar = lStatsBar;
        }

        public float InPositionValue
        {
            get;
            set;
        }

        public float OutOfPositionValue
        {
            get;
            set;
        }

        /// <summary>
        /// StatsBar.SetValue divides both totals by lScale, so with a scale of 500 a total of 250
        /// fills half the bar.
        /// </summary>
        public void UpdateBar(float lScale)
        {
            m_StatsBar.SetValue(InPositionValue, OutOfPositionValue, lScale);
        }

        /// <summary>
        /// Zeroes both totals and starts the bar animating toward empty at StatsBar's default
        /// scale.
        /// </summary>
        public void Reset()
        {
            InPositionValue = 0.0f;
            OutOfPositionValue = 0.0f;

            m_StatsBar.SetValue(0.0f, 0.0f);
        }
    }

    /// <summary>
    /// The scale used for the combined team stat bars.
    /// </summary>
    const float STAT_SCALE_VALUE = 500.0f;

    /// <summary>
    /// Team's star level display.
    /// </summary>
    [SerializeField]
    [Tooltip("Team's star level display")]
    private UIStarLevelDisplay m_TeamStarLevelDisplay;

    /// <summary>
    /// Stats bars representing ATK, DEF, FIT, SKI
    /// (in that order).
    /// </summary>
    [SerializeField]
    [Tooltip("Stats bars representing ATK, DEF, FIT, SKI (in that order).")]
    private StatsBar[] m_StatsBars;

    LevelStats m_CardStatsInPosition;
    LevelStats m_CardStatsOutOfPosition;
    /// <summary>
    /// One accumulator per serialized bar, in the same order. SetOverallStatsValueArray writes
    /// indices 0 to 3, so at least four bars must be assigned.
    /// </summary>
    OverallStatsValue[] m_Values;

    protected override void OnSetup(UIScreen lUIScreen)
    {
        // These buffers are filled by reference for every card and reused across calls rather than
        // allocated per card.
        m_CardStatsInPosition = new LevelStats();
        m_CardStatsOutOfPosition = new LevelStats();

        m_Values = new OverallStatsValue[m_StatsBars.Length];
        for (int i = 0; i < m_Values.Length; i++)
        {
            m_Values[i] = new OverallStatsValue(m_StatsBars[i]);
        }
    }

    public void UpdateInformation(List<Card> lActiveTeam, List<Card> lOutOfPositionPlayers)
    {
        UpdateStarLevelDisplay(lActiveTeam);
        UpdateStatsBars(lActiveTeam, lOutOfPositionPlayers);
    }

    private void UpdateStarLevelDisplay(List<Card> lActiveTeam)
    {
        // The star display is optional; when it is not assigned, the team value is not computed at
        // all.
        if (m_TeamStarLevelDisplay != null)
        {
            int lTeamValue = TeamManagementCommon.CalculateTeamValue(lActiveTeam);
            Card.eTier lTier = TeamManagementCommon.CalculateCardTierValue(lActiveTeam);

            m_TeamStarLevelDisplay.SetLevel(lTeamValue, false, false);
        }
    }

    /// <summary>
    /// Totals are reset first so a previous call's sums do not carry over. Each card then adds its
    /// floored stats, and the bars are only pushed once the whole team is summed.
    /// </summary>
    private void UpdateStatsBars(List<Card> lActiveTeam, List<Card> lOutOfPositionPlayers)
    {
        //Reset all stats
        foreach (var lValue in m_Values)
            lValue.Reset();

        // Update the attack, defence and fitness stats...
        foreach (Card lActiveCard in lActiveTeam)
        {
            // First calculate stats for that card when considering this card is in-position
            TeamManagementController.Instance.CalculateLevelStatsForCard(lActiveCard, ref m_CardStatsInPosition, false);

            // Then calculate stats for that card when considering it's out of position
            bool lOutOfPosition = lOutOfPositionPlayers.Contains(lActiveCard);
            // Contains uses the list's equality check; a card that is not listed gets the same
            // false flag as the first call.
            TeamManagementController.Instance.CalculateLevelStatsForCard(lActiveCard, ref m_CardStatsOutOfPosition, lOutOfPosition);

            //Set cards
            SetOverallStatsValueArray(m_Values, m_CardStatsOutOfPosition, m_CardStatsInPosition);
        }
        
        // Pushing after the loop makes each bar animate once, to the final team totals, instead of
        // once per card.
        foreach (var lValue in m_Values)
            lValue.UpdateBar(STAT_SCALE_VALUE);
    }

    /// <summary>
    /// Adds one card's stats to the four accumulators in ATK, DEF, FIT, SKI order, flooring each
    /// stat before adding. A card with Attack 72.9 adds 72, so a total is a sum of whole numbers
    /// rather than the floor of a sum.
    /// </summary>
    private void SetOverallStatsValueArray(OverallStatsValue[] lValuesArray, LevelStats lInPositionStats, LevelStats lOutOfPositionStats)
    {
        // Attack Stat
        lValuesArray[0].InPositionValue += Mathf.Floor(lInPositionStats.Attack);
        lValuesArray[0].OutOfPositionValue += Mathf.Floor(lOutOfPositionStats.Attack);

        // Defence Stat
        lValuesArray[1].InPositionValue += Mathf.Floor(lInPositionStats.Defence);
        lValuesArray[1].OutOfPositionValue += Mathf.Floor(lOutOfPositionStats.Defence);

        // Fitness Stat
        lValuesArray[2].InPositionValue += Mathf.Floor(lInPositionStats.Fitness);
        lValuesArray[2].OutOfPositionValue += Mathf.Floor(lOutOfPositionStats.Fitness);

        // Skill Stat
        lValuesArray[3].InPositionValue += Mathf.Floor(lInPositionStats.Skill);
        lValuesArray[3].OutOfPositionValue += Mathf.Floor(lOutOfPositionStats.Skill);
    }
}
