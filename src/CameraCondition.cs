using BriviRix;
using UnityEngine;

/// <summary>
/// This behaviour allows the camera to know if a the event is set to valid or invalid conditions
/// There are variations on the base class that perform different checks, e.g the ballcondition looks at the ball speed.
/// </summary>
public abstract class CameraCondition : MonoBehaviour
{
    /// <summary>
    /// Direction of comparison against a condition's threshold.
    /// </summary>
    public enum ThresholdRule
    {
        LessThan,
        GreaterThan
    }

    /// <summary>
    /// Allows us to ask the condition if it is valid
    /// </summary>
    /// <param name="lLastShot">The shot packet made with the latest shot</param>
    /// <param name="lTeamScored">The team with the current have possession of the ball</param>
    /// <returns>True if the condition is valid</returns>
    public abstract bool ConditionValid(ShotDataPacketParameters lLastShot, TeamController lTeamScored);

    /// <summary>
    /// Draws a condition message, looks silly but its to clean up the SceneDirectors
    /// </summary>
    /// <param name="lPosition">The local position</param>
    /// <param name="lLabel">The text to use for the label</param>
    protected void DrawLabel(Vector3 lPosition, string lLabel)
    {
    }
}
