/*
 * Tests a ball position from the goal just scored against the threshold rule inherited from
 * ConditionPositional. m_When picks the position: the live ball, the shot's start, or the recorded
 * goal position. Recorded 2D x and y become world x and z.
 */
using UnityEngine;

public class ConditionBallPosition : ConditionPositional
{
    public enum ThresholdTime
    {
        PreShot,
        PostShot,
        MomentOfGoal,
    }

    [SerializeField]
    ThresholdTime m_When;

    protected override Color Colour
    {
        get { return Color.cyan; }
    }

    public override bool ConditionValid(ShotData lLastShot, TeamController lTeamScored)
    {
        Football ball = SingletonMonoBehaviour<MatchController>.Instance.MatchBall;

        switch (m_When)
        {
            case ThresholdTime.PostShot:
                // PostShot reads the live ball transform, so it uses wherever the ball is when the
                // condition is evaluated.
                return _PositionValid(ball.transform.position);
            case ThresholdTime.PreShot:
                return _PositionValid(new Vector3(lLastShot.initialState.positionBall.x.FloatValue, 0, lLastShot.initialState.positionBall.y.FloatValue));
            case ThresholdTime.MomentOfGoal:
                return _PositionValid(new Vector3(ball.LastShotStatistics.goalPosition.x.FloatValue, 0, ball.LastShotStatistics.goalPosition.y.FloatValue));
        }
        
        return false;
    }
}
