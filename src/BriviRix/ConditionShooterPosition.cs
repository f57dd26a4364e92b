/*
 * Tests the active puck's world X and Z position against the inherited threshold, ignoring height;
 * the ball and the scoring team play no part.
 */
using BriviRix.Visual;
using UnityEngine;

namespace BriviRix
{
    public class ConditionShooterPosition : ConditionPositional
    {
        protected override Color Colour
        {
            get
            {
                return Color.red;
            }
        }

        public override bool ConditionValid(Puck lActivePuck, IBall lBall, Match.PlayerID lTeamScored)
        {
            return _PositionValid(new Vector3(lActivePuck.transform.position.x, 0, lActivePuck.transform.position.z));
        }
    }
}
