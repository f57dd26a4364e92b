/*
 * Matches when the scoring team's type equals m_Team, or always when m_Team is Any.
 */
using UnityEngine;
using System.Linq;

public class ConditionScoringTeam : CameraCondition
{
    [SerializeField]
    TeamController.TeamType m_Team;

    public override bool ConditionValid(ShotData lLastShot, TeamController lTeamScored)
    {
        return (m_Team == TeamController.TeamType.Any) || (lTeamScored.Team == m_Team);
    }
}
