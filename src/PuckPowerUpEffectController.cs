using UnityEngine;

/// <summary>
/// The controller that handles the power-up effect for the puck/ball.
/// It should determine which effect to play depending on the kicking force.
/// </summary>
/// <remarks>
/// Ideally we will have class hierachy for this but it was very hard to predict the requirements for the game design.
/// The intention here is to replace the current particle system's settings (e.g amount of sphere, lightning) with a new ones
/// that we specify.
/// </remarks>
public sealed class PuckPowerUpEffectController : MonoBehaviour
{
    [System.Serializable]
    private sealed class EffectParameters
    {
        [Tooltip("The particle system that creates sphere power-up effect.")]
        public ParticleSystem m_ParticleSystem;

        [Tooltip("The minimum orbs to spawn (when force percentage is low).")]
        public float m_MinimumValue;

        [Tooltip("The maximum orbs to spawn (when force percentage is high).")]
        public float m_MaximumValue;

        [Tooltip("How the interpolation is done between minimum & maximum value above. Both x/y axis must be in the range 0-1")]
        public AnimationCurve m_InterpolationCurve;

        public float Interpolate(float step)
        {
            // The curve result is clamped to 0 to 1, so the value never goes beyond the minimum or
            // maximum, whatever the curve does.
            float interpolated = Mathf.Clamp01(m_InterpolationCurve.Evaluate(step));
            return Mathf.Lerp(m_MinimumValue, m_MaximumValue, interpolated);
        }
    }

    [SerializeField, Tooltip("Parameters for the orb particle effect")]
    private EffectParameters m_OrbEffectParameters;

    [SerializeField, Tooltip("Parameters for the lightning particle effect")]
    private EffectParameters m_LightningParameters;

    private bool             m_IsPlaying;

    /// <summary>
    /// m_IsPlaying starts false, so TryStop here does nothing and does not stop systems that play
    /// on awake.
    /// </summary>
    private void Awake()
    {
        //By default we - don't play any effect
        TryStop();
    }

    public void TryPlay()
    {
        // The flag keeps repeated calls from restarting systems that are already playing.
        if (!m_IsPlaying)
        {
            m_OrbEffectParameters.m_ParticleSystem.Play();
            m_LightningParameters.m_ParticleSystem.Play();

            m_IsPlaying = true;
        }
    }

    public void TryStop()
    {
        if (m_IsPlaying)
        {
            m_OrbEffectParameters.m_ParticleSystem.Stop();
            // Clear removes particles already on screen, so the effect disappears at once rather
            // than fading out.
            m_OrbEffectParameters.m_ParticleSystem.Clear();

            m_LightningParameters.m_ParticleSystem.Stop();
            m_LightningParameters.m_ParticleSystem.Clear();

            m_IsPlaying = false;
        }
    }

    public void SetForcePercentage(float forcePercentage)
    {
        //We expect value to be between 0.0f + 1+0 f
        forcePercentage = Mathf.Clamp01(forcePercentage);

        //Set the power up particle effect based on the force percentage
        float orbSize = m_OrbEffectParameters.Interpolate(forcePercentage);
        // Truncated toward zero; for example, 3.9 becomes 3.
        int lightningAmount = (int)m_LightningParameters.Interpolate(forcePercentage);

        //Now apply the changes to the particle system
        ParticleSystem.MainModule orbMain = m_OrbEffectParameters.m_ParticleSystem.main;
        orbMain.startSize = orbSize;
        // The lightning amount is written to the lightning system's max particles.
        ParticleSystem.MainModule lightningMain = m_LightningParameters.m_ParticleSystem.main;
        lightningMain.maxParticles = lightningAmount;
    }
}
