/*
 * Tests the last shot's starting ball position, mapped from 2D x and y to world x and z, against
 * the inherited threshold.
 */
using UnityEngine;

public class ConditionShooterPosition : ConditionPositional
{
    protected override Color Colour
    {
        get { return Color.red; }
    }

    public override bool ConditionValid(ShotData lLastShot, TeamController lTeamScored)
    {
        return _PositionValid(new Vector3(lLastShot.initialState.positionBall.x.FloatValue, 0, lLastShot.initialState.positionBall.y.FloatValue));
    }
}
