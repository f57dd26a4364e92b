using BrivaRo.Physics2D;
using UnityEngine;

/// <summary>
/// Implements an animating shot selector which uses a simple sin wave to animate between chip and powershots
/// </summary>
public sealed class BallControlShotSelector
{
    private BallControl m_BallControl;
    private float m_RunningTime;
    private bool m_IsRunning;
    private BallControlShotType m_CurrentShotType;

    public BallControlShotSelector()
    {
        // A tiny default widening, so the chip window is not empty when ChipBallPercentage is very
        // small.
        ChipBallExtentLimits = Mathf.Epsilon;
    }

    public BallControlShotType CurrentType
    {
        get
        {
            return m_CurrentShotType;
        }
    }

    public float CurrentSelectionValue
    {
        get;
        private set;
    }

    public float ChipBallExtentLimits
    {
        get;
        set;
    }

    public void SetBallControl(BallControl lBallControl)
    {
        m_BallControl = lBallControl;
    }

    /// <summary>
    /// Resets the shot to low ball with no swerve and restarts the wave from time 0, which is the
    /// bottom of the bar.
    /// </summary>
    public void Run()
    {
        // Default shot is low ball, do not need it to be set in OnUpdate if no
        // change has occurred
        m_CurrentShotType.ShotType = BallControlShotType.TypeEnum.LOW_BALL;
        m_CurrentShotType.Swerve = FpValue.zero;
        m_IsRunning = true;
        m_RunningTime = 0;
    }

    public void OnUpdate(float lDeltaTime)
    {
        // Only do calculation if running
        if (m_IsRunning)
        {
            // A higher BarSpeed stat slows the bar; at 1 it stops, and above 1 it runs backwards.
            // Example: a stat of 0.25 advances the time by 0.75 × delta.
            m_RunningTime += (lDeltaTime * (1.0f - m_BallControl.BarSpeed));

            CurrentSelectionValue = CalculateSelection(m_RunningTime);

            m_CurrentShotType.ShotType = CalculateShotType(CurrentSelectionValue);
        }
    }

    public void Stop()
    {
        m_IsRunning = false;
    }

    private float CalculateSelection(float lRunningTime)
    {
        // the sin wave run on a forward-backward movement speed (triangle wave).
        float lFrequencyOfWave = Mathf.Abs((2f / Mathf.PI) * Mathf.Asin(Mathf.Sin(Mathf.PI * lRunningTime)));

        // Given we hit the bar when the time is when value is at the extremes, 
        // evaluate approximation by animation curve over range [0,1]
        float lCurveSelectionValue = m_BallControl.EveluateSelectionBarCurve(lFrequencyOfWave);

        return lCurveSelectionValue;
    }

    private BallControlShotType.TypeEnum CalculateShotType(float lSelection)
    {
        // Chip is picked only in the top band of the bar. Example: a chip percentage of 0.2 gives
        // a threshold of about 0.8, so any selection strictly between 0.8 and 1 gives a chip.
        float lHighThreshold = 1 - (m_BallControl.ChipBallPercentage + ChipBallExtentLimits);
        float lLowThreshold = 1;

        // Selection exactly 1 is excluded because the upper bound is a strict comparison; chips
        // also require the match to allow them.
        if (MathUtil.FloatGreater(lSelection, lHighThreshold) && MathUtil.FloatLower(lSelection, lLowThreshold)
            && MatchController.Instance.UseChipShot)
        {
            return BallControlShotType.TypeEnum.CHIP;
        }
        else
        {
            return BallControlShotType.TypeEnum.LOW_BALL;
        }
    }

    private float CalculateSwerve(float lSelection)
    {
        return 1000;
    }
}
