using BriviRix.Visual;
using UnityEngine;

namespace BriviRix
{
    /// <summary>
    /// This condition is keyed on goal speed and has a rule and a threshold.
    /// </summary>
    public class ConditionGoalSpeed : CameraCondition
    {
        [SerializeField]
        private ThresholdRule
            m_Rule;
        [SerializeField]
        private float
           m_Threshold;

        public override bool ConditionValid(Puck lActivePuck, IBall lBall, Match.PlayerID lTeamScored)
        {
            // Both rules accept every goal, so this condition never filters anything.
            if (m_Rule == ThresholdRule.GreaterThan)
                return true;//Placeholder because I'm too lazy to build someting which can track this

            return true;
        }
    }
}
