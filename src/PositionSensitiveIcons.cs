/*
 * Shows one of three position icons (defence, midfield, attack) and sets a stamina bar and star
 * fill for a player. Both SetPosition overloads use the same mapping and route through SetIcon,
 * which toggles each icon and records the active one in CurrentIcon.
 */
using UnityEngine;

public class PositionSensitiveIcons : MonoBehaviour, IPositionSensitive {

    [SerializeField, Tooltip("Defense/Midfield/Attack Icons")]
    private UISprite[] m_PositionIcons;
    [SerializeField]
    private UIProgressBar m_StaminaBar;
    [SerializeField]
    private UISprite m_Stars;

    public UISprite CurrentIcon { get; private set; }

    public void SetPosition(FootballPositionUtils.Position lPosition) {
        // Only emptiness is checked, yet indices 0 to 2 are all used, so a non-empty array needs
        // at least three entries.
        if (m_PositionIcons.Length > 0) {
            switch (lPosition.positionType) {
            // Goalkeepers share the defence icon at index 0; midfielders use 1, strikers 2, and
            // any other value falls back to 0.
            case BriviRix.Formation.ePositionsType.Goalkeeper:
            case BriviRix.Formation.ePositionsType.Defender:
                SetIcon(0, true);
                SetIcon(1, false);
                SetIcon(2, false);
                break;

            case BriviRix.Formation.ePositionsType.Midfielder:
                SetIcon(0, false);
                SetIcon(1, true);
                SetIcon(2, false);
                break;

            case BriviRix.Formation.ePositionsType.Striker:
                SetIcon(0, false);
                SetIcon(1, false);
                SetIcon(2, true);
                break;
            default:
                SetIcon(0, true);
                SetIcon(1, false);
                SetIcon(2, false);
                break;
            }
        } else {
            Debug.LogError("Position Icons on " + name + " are not set");
        }
    }

    /// <summary>
    /// Uses the same mapping as the overload above, but takes the position type directly.
    /// </summary>
    public void SetPosition(BriviRix.Formation.ePositionsType lPosition) {
        if(m_PositionIcons.Length > 0) {
            switch(lPosition) {
            case BriviRix.Formation.ePositionsType.Goalkeeper:
            case BriviRix.Formation.ePositionsType.Defender:
                SetIcon(0, true);
                SetIcon(1, false);
                SetIcon(2, false);
                break;

            case BriviRix.Formation.ePositionsType.Midfielder:
                SetIcon(0, false);
                SetIcon(1, true);
                SetIcon(2, false);
                break;

            case BriviRix.Formation.ePositionsType.Striker:
                SetIcon(0, false);
                SetIcon(1, false);
                SetIcon(2, true);
                break;
            default:
                SetIcon(0, true);
                SetIcon(1, false);
                SetIcon(2, false);
                break;
            }
        } else {
            Debug.LogError("Position Icons on " + name + " are not set");
        }
    }

    public void SetPlayerInfo(float lStamina, int lCardLevel) {
        m_StaminaBar.value = lStamina;
        // Stars fill in fifths, e.g. card level 3 gives 0.6.
        m_Stars.fillAmount = lCardLevel / 5f;
    }

    /// <summary>
    /// CurrentIcon ends up as the non-null icon that is made active.
    /// </summary>
    private void SetIcon(int lIconValue, bool lActive) {
        // Null entries are skipped, so if the slot to activate is null, CurrentIcon keeps its
        // previous value.
        if (m_PositionIcons[lIconValue] != null) {
            if (lActive) {
                CurrentIcon = m_PositionIcons[lIconValue];
            }
            // Slots passed false are hidden, so at most one of the first three non-null icons
            // stays active after SetPosition.
            m_PositionIcons[lIconValue].gameObject.SetActive(lActive);
        }
    }

}
