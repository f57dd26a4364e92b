using BriviRix.FixedMath;
using BriviRix.Visual;
using UnityEngine;

namespace BriviRix
{
    public class ConditionBallPosition : ConditionPositional
    {
        public enum ThresholdTime {
        /// <summary>
        /// All three timings currently read the ball's present position.
        /// </summary>
        PreShot, //Ball position is as it was before the hit
        PostShot, //Ball position is as it is after the hit
        MomentOfGoal //Ball position is as it is on the now when scored.
        }

        [SerializeField]
        private ThresholdTime
            m_When;

        protected override Color Colour
        {
            get
            {
                return Color.cyan;
            }
        }

        public override bool ConditionValid(Puck lActivePuck, IBall lBall, Match.PlayerID lTeamScored)
        {
            switch (m_When)
            {
                case ThresholdTime.PostShot:
                    // Raw values are read as 16.16 fixed point. For example, a raw value of 98304
                    // becomes 1.5. If lBall is null, this path throws.
                    return _PositionValid(new Vector3(ReturnFloatValue(lBall.Position.x.rawValue), 0, ReturnFloatValue(lBall.Position.y.rawValue)));
                case ThresholdTime.PreShot:
                return _PositionValid(new Vector3(ReturnFloatValue(lBall.Position.x.rawValue), 0, ReturnFloatValue(lBall.Position.y.rawValue)));
                case ThresholdTime.MomentOfGoal:
                    return _PositionValid(new Vector3(ReturnFloatValue(lBall.Position.x.rawValue), 0,ReturnFloatValue(lBall.Position.y.rawValue)));
            }
            return false;
        }
    }
}
