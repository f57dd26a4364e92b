using UnityEngine;

/// <summary>
/// Allows a ParticleSystem to be position sensitive. This component sets the
/// ParticleSystem starting colour based on the given position.
/// </summary>
public class PositionSensitiveParticles : MonoBehaviour, IPositionSensitive {

    [Header("Particle Settings")]
    [SerializeField]
    private ParticleSystem m_Particles;
    

    public void SetPosition(FootballPositionUtils.Position lPosition) {

        // The colour is looked up even when no particle system is assigned.
        var lColour = SingletonMonoBehaviour<UI>.Instance.GeneralPalette.GetColour(lPosition.colour);

        if (m_Particles != null) {
            // Only the start colour changes, so particles already emitted keep their colour.
            m_Particles.startColor = lColour;
        }

    }
}
