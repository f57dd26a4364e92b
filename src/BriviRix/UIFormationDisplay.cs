/*
 * Places marker transforms inside a UI widget so they mirror a formation's positions on the pitch,
 * and optionally shows the formation's name. A formation arrives by id or by object through
 * SetFormation. When m_ActiveUserFormation is set, the component also follows the user's active
 * formation: it loads that formation on enable and reapplies on each change event, subscribed in
 * Start and removed in OnDestroy. Markers move only when the formation's position count equals the
 * marker count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BriviRix
{
    /// <summary>
    /// Display of a formation with individual shields.
    /// </summary>
    public class UIFormationDisplay : MonoBehaviour
    {
        private const float GAME_PITCH_WIDTH = 24F;
        private const float GAME_PITCH_HEIGHT = 20F;

        //inspector fields
        [SerializeField]
        [Tooltip("Transforms used to display positions within the formation display.")]
        protected Transform[] m_Markers;

        [SerializeField]
        [Tooltip("If specified this label will display the name of the formation.")]
        protected UILabel m_FormationLabel;

        [SerializeField]
        [Tooltip("Widget specifying the area that markers will be placed within.")]
        protected UIWidget m_PlacementWidget;

        [SerializeField]
        [Tooltip("If true, this item will listen for formation change events and update accordingly.")]
        private bool m_ActiveUserFormation;

        // class fields
        public Formation DisplayedFormation { get; private set; }

        public Transform[] Markers { get { return m_Markers; } }

        private Dictionary<Formation.ePositionsType, int> m_TypeRowLookup = new Dictionary<Formation.ePositionsType, int>();

        protected virtual void Start()
        {
            if(m_ActiveUserFormation)
            {
                InventoryEvents.Instance.OnFormationChanged += SetFormation;
            }
        }

        protected virtual void OnDestroy()
        {
            if(m_ActiveUserFormation)
            {
                InventoryEvents.Instance.OnFormationChanged -= SetFormation;
            }
        }

        void OnEnable()
        {
            // Skipped while player data is null; the markers then keep their previous layout until
            // a change event or a later enable.
            if(m_ActiveUserFormation && BigDataController.Instance.PlayerData != null)
            {
                SetFormation(FormationController.Instance.GetActiveFormationId());
            }
        }

        public virtual void SetFormation(string lFormationId)
        {
            Formation formation = FormationController.Instance.GetFormation(lFormationId);
            // If the lookup yields null, the overload below logs it and changes nothing.
            SetFormation(formation);
        }
        

        public virtual void SetFormation(Formation lFormation)
        {
            if (lFormation == null)
            {
                Debug.LogError("UIFormationDisplay received a null formation");
                return;
            }

            DisplayedFormation = lFormation;

            if (m_FormationLabel != null)
            {
                m_FormationLabel.text = DisplayedFormation.FormationName;
            }

            // On a count mismatch, DisplayedFormation and the label are already updated, but the
            // markers stay where they were.
            if (DisplayedFormation.Positions.Length != m_Markers.Length)
            {
                Debug.LogError("Formation has too many/few positions to match display.");
            }
            else
            {
                SetupFormationShields();
            }
        }

        private void SetupFormationShields()
        {
            // Pitch units are scaled to widget units with the axes swapped: a position's y sets
            // the marker's x, and its x sets the marker's y, offset by half the widget height. For
            // example, a 480 by 400 widget gives multipliers of 20 and 20, so position (2, 6)
            // lands at (120, 240).
            float xMultiplier = m_PlacementWidget.width / GAME_PITCH_WIDTH;
            float yMultiplier = m_PlacementWidget.height / GAME_PITCH_HEIGHT;

            float xOffset = 0f;
            float yOffset = m_PlacementWidget.height / 2f;

            for (int i = 0; i < DisplayedFormation.Positions.Length; ++i)
            {
                float shieldPos_x = xOffset + DisplayedFormation.Positions[i].position.y * xMultiplier;
                float shieldPos_y = yOffset + DisplayedFormation.Positions[i].position.x * yMultiplier;

                m_Markers[i].transform.localPosition = new Vector3(shieldPos_x, shieldPos_y, 0f);
            }
        }
    }
}
