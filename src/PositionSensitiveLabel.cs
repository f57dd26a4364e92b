/*
 * Colours a label from the general palette by the position's colour name and, when m_SetText is
 * on, writes the localised line name for that position.
 */
using UnityEngine;

/// <summary>
/// Allows a UILabel to be position sensitive. This component sets the UILabel
/// tint (and optionally its text) based on the given position.
/// </summary>
public class PositionSensitiveLabel : MonoBehaviour, IPositionSensitive {

    [Header("Texture Settings")]
    [SerializeField, Tooltip("If set, label will have its colour set based on tier when SetTier is called.")]
    private UILabel m_Label;

    [SerializeField, Tooltip("If set, tiered colours alpha will be ignored in favor of existing colours alpha.")]
    private bool m_PreserveAlpha;

    [SerializeField, Tooltip("Sets the label text based on the position (Defence/Midfield/Attack)")]
    private bool m_SetText;

    public void SetPosition(FootballPositionUtils.Position lPosition) {

        // With no label assigned the call does nothing; colour is applied before text.
        if (m_Label != null) {
            SetLabelColour(lPosition);
            SetLabelText(lPosition);

        }

    }
    private void SetLabelColour(FootballPositionUtils.Position lPosition) {
        // The position carries the palette colour name, so the palette decides the actual tint.
        var lColour = SingletonMonoBehaviour<UI>.Instance.GeneralPalette.GetColour(lPosition.colour);
        // Keeps the label's existing alpha in place of the palette's.
        if (m_PreserveAlpha) {
            lColour.a = m_Label.color.a;
        }
        m_Label.color = lColour;
    }

    private void SetLabelText(FootballPositionUtils.Position lPosition) {
        if (m_SetText) {
            string lText = string.Empty;
            // Goalkeeper and Defender both show Defence, Midfielder shows Midfield, and Striker
            // shows Attack.
            switch (lPosition.positionType) {
            case BriviRix.Formation.ePositionsType.Goalkeeper:
            case BriviRix.Formation.ePositionsType.Defender:
                lText = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Defence);
                break;
            case BriviRix.Formation.ePositionsType.Midfielder:
                lText = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Midfield);
                break;
            case BriviRix.Formation.ePositionsType.Striker:
                lText = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Attack);
                break;
            }
            // Any other position type leaves lText empty, so the label is cleared.
            m_Label.text = lText;
        }
    }

}
