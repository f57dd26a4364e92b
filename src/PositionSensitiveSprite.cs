using UnityEngine;

/// <summary>
/// Allows a UISprite to be position sensitive. This component sets the
/// UISprite color based on the given position.
/// </summary>
public class PositionSensitiveSprite : MonoBehaviour, IPositionSensitive {

    [Header("Sprite Settings")]
	[SerializeField, Tooltip("If set, sprite will have its colour set based on tier when SetTier is called.")]
    private UISprite m_Sprite;

    [SerializeField, Tooltip("If set, tiered colours alpha will be ignored in favor of existing colours alpha.")]
    private bool m_PreserveAlpha;

    public void SetPosition( FootballPositionUtils.Position lPosition ) {
        // Uses the general palette regardless of team.
        var lColour = SingletonMonoBehaviour<UI>.Instance.GeneralPalette.GetColour(lPosition.colour);

        if (m_Sprite != null) {
            if (m_PreserveAlpha) {
                // Keeps the sprite's current alpha so fades are not overwritten.
                lColour.a = m_Sprite.color.a;
            }
            m_Sprite.color = lColour;
        }
    }
}
