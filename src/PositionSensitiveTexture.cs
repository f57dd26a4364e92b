using UnityEngine;

/// <summary>
/// Allows a texture widget to be position sensitive. This component sets the
/// widget tint based on the given position.
/// </summary>
public class PositionSensitiveTexture : MonoBehaviour, IPositionSensitive {

    /// <summary>
    /// The field is a UISprite even though it is named a texture.
    /// </summary>
    [Header("Texture Settings")]
    [SerializeField, Tooltip( "If set, texture will have its colour set based on tier when SetTier is called." )]
    private UISprite m_Texture;

    [SerializeField, Tooltip("If set, tiered colours alpha will be ignored in favor of existing colours alpha.")]
    private bool m_PreserveAlpha;

    public void SetPosition(FootballPositionUtils.Position lPosition) {
        var lColour = SingletonMonoBehaviour<UI>.Instance.GeneralPalette.GetColour(lPosition.colour);

        if (m_Texture != null) {
            if (m_PreserveAlpha) {
                // Keeps the existing alpha so fades are not overwritten.
                lColour.a = m_Texture.color.a;
            }
            m_Texture.color = lColour;
        }
    }

}
