/*
 * Passes a replay camera only when the team that scored matches the team chosen in the inspector.
 */
using BriviRix.Visual;
using UnityEngine;

namespace BriviRix
{
    public class ConditionScoringTeam : CameraCondition
    {

        [SerializeField]
        private Match.PlayerID
            m_Team;

        public override bool ConditionValid(Puck lActivePuck, IBall lBall, Match.PlayerID lTeamScored)
        {
            return lTeamScored == m_Team;
        }
    }
}
