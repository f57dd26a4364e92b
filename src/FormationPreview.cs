/*
 * Lays out a formation on a pitch sprite and shows its store state. Init stores the formation name
 * and store item, fills the name and page labels, places one FormationPlayer per position and then
 * calls setStatus without animation. setStatus switches the buy, applied and owned element groups
 * and tints a label from the availability and the item's cost, then plays the FormationUnlock
 * tween group unless told to skip it. The buy button passes the stored item to onPurchaseAttempt,
 * which is the item from the last five-argument Init, or null if none ran.
 */
using UnityEngine;
using GameSparks.Api.Responses;
using System;

public class FormationPreview : MonoBehaviour
{
    /*===============================================================
        ENUMS
    ===============================================================*/

    public enum eFormationAvailability
    {
        /// <summary>
        /// The caller picks the availability, and setStatus combines it with the item's cost to
        /// decide which groups show.
        /// </summary>
        NOT_PURCHASED,
        PURCHASED,
        ACTIVE
    }

    /*===============================================================
        STRUCTS
    ===============================================================*/

    [System.Serializable]
    private struct FormationColour
    {
        /// <summary>
        /// Each inspector entry pairs a position type with the tint its players get. If several
        /// entries share a type, the first one wins.
        /// </summary>
        public BriviRix.Formation.ePositionsType Position;
        public Color Colour;
    }

    /*===============================================================
        CONSTANTS
    ===============================================================*/

    private const float GAME_PITCH_WIDTH = 24.0f;
    /// <summary>
    /// Together with GAME_PITCH_WIDTH, this is the pitch size in game units that SetupFormation
    /// divides the sprite size by. For example, a 240-pixel-wide sprite gives 10 pixels per unit.
    /// </summary>
    private const float GAME_PITCH_HEIGHT = 20.0f;

    /*===============================================================
        PROPERTIES
    ===============================================================*/
    [SerializeField]
    private UISprite m_PitchImage;
    
    [SerializeField]
    private UILabel m_NameLabel;
    [SerializeField]
    private UILabel m_PageLabel;

    [SerializeField]
    private FormationPlayer[] m_FormationPlayers;

    [SerializeField]
    private FormationColour[] m_FormationColours;

    /// <summary>
    /// setStatus switches each group as a whole. For any status and cost, exactly one of the buy,
    /// applied and owned groups is on.
    /// </summary>
    [SerializeField]
    private GameObject[] m_BuyElements;
    [SerializeField]
    private GameObject[] m_AppliedElements;
    [SerializeField]
    private GameObject[] m_OwnedElements;

    [SerializeField]
    private UILabel m_PurchaseCostLabel;

    [SerializeField]
    private Color m_UnownedColour;
    [SerializeField]
    private Color m_OwnedColour;
    [SerializeField]
    private Color m_AppliedColour;
    [SerializeField]
    private UILabel m_ColourTarget;

    [SerializeField]
    private TweenGroupController m_TweenController;

    /// <summary>
    /// These are set only by the five-argument Init and stay null after the single-argument one.
    /// </summary>
    private string m_FormationId;
    private GSStore.StoreItem m_FormationItem;

    /// <summary>
    /// These are pixels per game unit, recomputed from the current sprite size on every
    /// SetupFormation call.
    /// </summary>
    private float m_ScaleFactorX = 1.0f;
    private float m_ScaleFactorY = 1.0f;

    /*===============================================================
        FUNCTIONS
    ===============================================================*/

    public GSStore.StoreItem StoreItem
    {
        get
        {
            return m_FormationItem;
        }

        // Assignments are discarded, so the value only changes through Init.
        private set { }
    }
    
    /// <summary>
    /// ButtonEvent_Buy invokes this with the stored item. It may be left null.
    /// </summary>
    public Action<GSStore.StoreItem> onPurchaseAttempt { get; set; }

    /// <summary>
    /// This overload only draws the players. Names, page, cost and status elements keep whatever
    /// they showed before.
    /// </summary>
    public void Init(BriviRix.Formation lTargetFormation)
    {
        SetupFormation(lTargetFormation);
    }

    /// <summary>
    /// lFormationIndex is zero-based. The displayed name comes from the store item, while the id
    /// comes from the formation.
    /// </summary>
    public void Init(BriviRix.Formation lTargetFormation, GSStore.StoreItem lFormationItem, int lFormationIndex, int lTotalFormations, eFormationAvailability lStatus)
    {
        m_FormationId = lTargetFormation.FormationName;
        m_FormationItem = lFormationItem;

        m_NameLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(lFormationItem.Name);
        // Page number is shown 1-based.
        m_PageLabel.text = string.Format(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.FormationNumber), lFormationIndex + 1, lTotalFormations);

        SetupFormation(lTargetFormation);

        // The cost label is optional, so it is only filled when assigned.
        if (m_PurchaseCostLabel != null)
        {
            m_PurchaseCostLabel.text = lFormationItem.Cost.ToString();
        }

        setStatus(lStatus, false);
    }

    private void SetupFormation(BriviRix.Formation lTargetFormation)
    {
        m_ScaleFactorX = m_PitchImage.width / GAME_PITCH_WIDTH;
        m_ScaleFactorY = m_PitchImage.height / GAME_PITCH_HEIGHT;

        float lStartXOffset = 0.0f;
        float lStartYOffset = m_PitchImage.height / 2.0f;

        // Needs at least as many FormationPlayers as positions, or indexing throws.
        for (int i = 0; i < lTargetFormation.Positions.Length; ++i)
        {
            // White is the fallback when no colour entry matches the position type.
            Color lPlayerColour = Color.white;
            for (int j = 0; j < m_FormationColours.Length; ++j)
            {
                if (m_FormationColours[j].Position == lTargetFormation.Positions[i].type)
                {
                    lPlayerColour = m_FormationColours[j].Colour;
                    break;
                }
            }

            // Axes are swapped: game y maps to screen x and game x to screen y. Y is offset by
            // half the pitch height, e.g. a 200-pixel pitch starts at 100.
            float lTargetX = lStartXOffset + ((float)lTargetFormation.Positions[i].position.y * m_ScaleFactorX);
            float lTargetY = lStartYOffset + ((float)lTargetFormation.Positions[i].position.x * m_ScaleFactorY);
            // With a 240 by 200 sprite both factors are 10, so a position with x 2 and y 3 lands
            // at (30, 120).
            m_FormationPlayers[i].transform.localPosition = new Vector3(lTargetX, lTargetY, 0.0f);
            // Each player gets its position data and tint. FormationPlayers beyond the position
            // count are not moved or re-initialised.
            m_FormationPlayers[i].Init(lTargetFormation.Positions[i], lPlayerColour);
        }
    }

    public void setStatus(eFormationAvailability lStatus, bool lSkipAnimations = false)
    {
        if (m_ColourTarget != null)
        {
            // Colour by status: applied when active, unowned when not purchased, owned otherwise.
            m_ColourTarget.color = lStatus == eFormationAvailability.ACTIVE ? m_AppliedColour : lStatus == eFormationAvailability.NOT_PURCHASED ? m_UnownedColour : m_OwnedColour;
        }

        for (int i = 0; i < m_BuyElements.Length; ++i)
        {
            // Free items never show buy elements. These reads need m_FormationItem, so the
            // single-argument Init must not be followed by setStatus.
            m_BuyElements[i].SetActive(lStatus == eFormationAvailability.NOT_PURCHASED && m_FormationItem.Cost > 0);
        }

        for (int i = 0; i < m_AppliedElements.Length; ++i)
        {
            m_AppliedElements[i].SetActive(lStatus == eFormationAvailability.ACTIVE);
        }

        for (int i = 0; i < m_OwnedElements.Length; ++i)
        {
            // Free but unpurchased formations count as owned.
            m_OwnedElements[i].SetActive(lStatus != eFormationAvailability.ACTIVE && (lStatus == eFormationAvailability.PURCHASED || !(m_FormationItem.Cost > 0)));
        }

        if(!lSkipAnimations && m_TweenController != null)
        {
            // The group is reset before playing forward, so it starts over on each status change.
            m_TweenController.Reset("FormationUnlock");
            m_TweenController.PlayTweenGroupForward("FormationUnlock", false, true);
        }
    }

    public string getFormationId()
    {
        // This is null until the five-argument Init has run.
        return m_FormationId;
    }

    /*===============================================================
        UI CALLBACKS
    ===============================================================*/

    public void ButtonEvent_Buy()
    {
        // With no handler set, the press does nothing.
        if (onPurchaseAttempt != null)
        {
            onPurchaseAttempt(m_FormationItem);
        }
    }
}
