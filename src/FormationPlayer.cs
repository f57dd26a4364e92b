/*
 * Shows one formation position, putting its abbreviation on the label and applying the given
 * colour to both the label and the position sprite.
 */
using UnityEngine;

public class FormationPlayer : MonoBehaviour 
{
    [SerializeField]
    private UILabel m_PositionLabel;
    [SerializeField]
    private UISprite m_PositionColour;

    public void Init(BriviRix.Formation.Position lPosition, Color lColour)
    {
        m_PositionLabel.text = lPosition.PositionAbbreviation;
        m_PositionLabel.color = lColour;
        m_PositionColour.color = lColour;
    }
}
