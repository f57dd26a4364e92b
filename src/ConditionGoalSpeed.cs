/*
 * Compares the ball's recorded goal speed with m_Threshold. GreaterThan is inclusive, so a speed
 * of exactly 10 against a threshold of 10 passes; any other rule tests strictly below.
 */
using UnityEngine;

public class ConditionGoalSpeed : CameraCondition
{
    [SerializeField]
    ThresholdRule m_Rule;

    [SerializeField]
    float m_Threshold;

    public override bool ConditionValid(ShotData lLastShot, TeamController lTeamScored)
    {
        if(m_Rule == CameraCondition.ThresholdRule.GreaterThan)
        { 
            return SingletonMonoBehaviour<MatchController>.Instance.MatchBall.LastShotStatistics.goalSpeed.FloatValue >= m_Threshold;
        }
        else
        {
            return SingletonMonoBehaviour<MatchController>.Instance.MatchBall.LastShotStatistics.goalSpeed.FloatValue < m_Threshold;
        }
    }
}
