using BrivaRo.Physics2D;
using System;
using UnityEngine;

/// <summary>
/// Responsible for creating the swerve, chip, and bullet shots for outfield players
/// </summary>
[Serializable] // for editor code updates
public sealed class BallControl
{  
    [SerializeField]
    [Tooltip("Max distance from the ball which the chip percentage is at it's lowest")]
    private float m_MaxDistanceFromBall;
    [SerializeField]
    [Tooltip("Distance curve which is used with max distance to make the chip percentage smaller or higher depending on distance to the ball.")]
    private AnimationCurve m_BallDistanceCurve;
    [SerializeField]
    [Tooltip("The curve of the selection bar (or circle) as it moves from the bottom (left of graph)  to the top (right of graph)")]
    private AnimationCurve m_SelectionBarCurve;
    /// <summary>
    /// Owner of the control system
    /// </summary>
    private Puck m_Puck;
    /// <summary>
    /// creates our shot type based on the quickbar (or radial bar)
    /// </summary>
    private BallControlShotType m_ShotType;
    /// <summary>
    /// The percentage at which we should select chip shot instead of bullet shot
    /// </summary>
    private float m_ChipBallPercentage = 0.25f;


    /// <summary>
    /// Gets the percentage at which to allow chip shot instead of bullet shot.
    /// </summary>
    public float ChipBallPercentage
    {
        // The getter overwrites m_ChipBallPercentage with the stat each time, so the 0.25 initial
        // value is never returned.
        get
        {         
            LevelStats lStats = m_Puck.Stats;
            m_ChipBallPercentage = lStats.ChipBarSize.FloatValue;
            Vector3 lLocalPosition = m_Puck.transform.position;
            // Heights are zeroed so only the distance on the ground plane counts.
            lLocalPosition.y = 0;
            Vector3 lBallPosition = MatchController.Instance.MatchBall.transform.position;
            lBallPosition.y = 0;

            // get difference between us and the ball and this gives me
            // a percent of how close we are to the ball in terms of 
            // ball (zero) to max distance (one)
            Vector3 lDifference = lLocalPosition - lBallPosition;
            float lBallDistance = lDifference.magnitude;
            // The bounds are reversed, so touching the ball gives 1 and being at or beyond max
            // distance gives 0.
            float lDistancePercentage = Mathf.InverseLerp(m_MaxDistanceFromBall, 0.0f, lBallDistance);

            // if our distance is too far our chip percentage lowers, resulting in 
            // more bullet shots then chips. 
            float lBallPercentage = m_BallDistanceCurve.Evaluate(lDistancePercentage);
            // The result stays between 0.01 and the stat value. Example: a stat of 0.3 and a curve
            // value of 0.5 give 0.15; a curve value of 0 still gives 0.01.
            float lChipPercentage = Mathf.Clamp(m_ChipBallPercentage * lBallPercentage, 0.01f, m_ChipBallPercentage);

            return lChipPercentage;
        }
    }

    /// <summary>
    /// The amount of time it takes for the selection bar to move across before stopping
    /// </summary>
    public float BarSpeed
    {
        get
        {
            LevelStats lStats = m_Puck.Stats;
            return lStats.ChipValueSpeed.FloatValue;
        }
    }

    /// <summary>
    /// Gets the type of shot we want to take
    /// </summary>
    public BallControlShotType ShotType
    {
        get { return m_ShotType; }
    }

    public void SetPuck(Puck lOwner)
    {
        m_Puck = lOwner;
    }

    public void SetShotType(BallControlShotType lShotType)
    {
        m_ShotType = lShotType;
    }

    /// <summary>
    /// The input is expected in [0,1], which is the range the shot selector's triangle wave
    /// produces.
    /// </summary>
    public float EveluateSelectionBarCurve(float lTimestep)
    {
        return m_SelectionBarCurve.Evaluate(lTimestep);
    } 
}
