/*
 * Places marker transforms inside a placement widget to show a formation's player positions. On
 * first enable it spawns one empty slot per non-null marker, and on every enable it shows the
 * active formation once player data exists. SetFormation stores the formation and updates the
 * label. When the position count matches the marker count, it maps each position from pitch
 * coordinates to widget coordinates. With m_ActiveUserFormation set, SetFormation is also
 * subscribed to formation change events from Start until OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// Preview widget wich format positioning of widgets to display a formation.
/// </summary>
////////////////////////////////////////////////////////////////////////////////
public class UIFormationDisplay : MonoBehaviour
{
    // === Constants ===

    const float GAME_PITCH_WIDTH  = 24.0f;
    /// <summary>
    /// Pitch size in formation units: widget size divided by these values gives the scale used in
    /// SetupFormationShields.
    /// </summary>
    const float GAME_PITCH_HEIGHT = 20.0f;



    // === Editor Data ===

    [UnityEngine.SerializeField]
    [UnityEngine.Tooltip("Transforms used to display positions within the formation display.")]
    protected Transform[] m_Markers;

    [SerializeField]
    [Tooltip("If specified this label will display the name of the formation.")]
    protected UILabel m_FormationLabel;

    [SerializeField]
    [Tooltip("Widget specifying the area that markers will be placed within.")]
    protected UIWidget m_PlacementWidget;

    [SerializeField]
    [Tooltip("If true, this item will listen for formation change events and " +
        "update accordingly.")]
    private bool m_ActiveUserFormation;

    [SerializeField]
    protected UIPlayerCardSlot m_EmptyMarkerPrefab;
    /// <summary>
    /// The slots are added only for non-null markers, so slot i matches marker i only while no
    /// earlier marker is null.
    /// </summary>
    private List<UIPlayerCardSlot> m_EmptySlots;

    //-----------------------------------------------------------
    /// <summary>
    /// Display formation.
    /// </summary>
    //-----------------------------------------------------------
	public BriviRix.Formation DisplayedFormation
	{
		get;
		private set;
	}

    public Transform[] Markers
    {
        get { return m_Markers; }
    }

    Dictionary<BriviRix.Formation.ePositionsType,int> m_TypeRowLookup=new Dictionary
        <BriviRix.Formation.ePositionsType,int>();

    protected virtual void Start()
    {
        if (m_ActiveUserFormation)
        {
            InventoryEvents.Instance.OnFormationChanged += SetFormation;
        }
    }

    protected virtual void OnDestroy()
    {
        if (m_ActiveUserFormation)
        {
            InventoryEvents.Instance.OnFormationChanged -= SetFormation;
        }
    }



    private void OnEnable()
    {
        // The null check on m_EmptySlots limits spawning to the first enable; later enables reuse
        // the same slots.
        if (m_EmptyMarkerPrefab != null
            && m_EmptySlots == null)
        {
            m_EmptySlots = new List<UIPlayerCardSlot>();

            for (int i = 0; i < m_Markers.Length; ++i)
            {
                if (m_Markers[i] != null)
                {
                    UIPlayerCardSlot spawned =
                        Instantiate<UIPlayerCardSlot>(m_EmptyMarkerPrefab);
                    m_EmptySlots.Add(spawned);
                    spawned.transform.ObjectAttach(m_Markers[i]);
                }
            }
        }

        // Without player data the display keeps whatever formation and layout it had before.
        if (BigDataController.Instance.PlayerData != null)
        {
            SetFormation(FormationController.Instance
                .GetActiveFormationId());
        }
    }

    public virtual void SetFormation(string lFormationId)
    {
        BriviRix.Formation formation = FormationController.Instance.GetFormation(lFormationId);
        SetFormation(formation);
    }



    public virtual void SetFormation(BriviRix.Formation lFormation)
    {
        // A null formation is logged and leaves DisplayedFormation and the markers unchanged.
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

        // On a count mismatch the label and DisplayedFormation are already updated, but the
        // markers keep their previous positions.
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

        // Pitch y maps to widget x and pitch x to widget y, with the vertical origin raised by
        // half the widget height. For example, a 480×400 widget gives a scale of 20 on both axes,
        // so position (x 5, y -6) lands at local (-120, 300).
        float lScaleX           = m_PlacementWidget.width / GAME_PITCH_WIDTH;
        float lScaleZ           = m_PlacementWidget.height / GAME_PITCH_HEIGHT;
        float lPositionOffsetX  = 0.0f;
        float lPositionOffsetZ  = m_PlacementWidget.height / 2.0f;

        for (int i = 0; i < DisplayedFormation.Positions.Length; ++i)
        {
            float lNewPositionX =
                lPositionOffsetX + DisplayedFormation.Positions[i].position.y * lScaleX;
            float lNewPositionZ =
                lPositionOffsetZ + DisplayedFormation.Positions[i].position.x * lScaleZ;

            if (m_Markers[i] != null)
            {
                m_Markers[i].transform.localPosition =
                    new Vector3(lNewPositionX, lNewPositionZ, 0.0f);
            }

            if (m_EmptySlots != null
                && i < m_EmptySlots.Count
                && m_EmptySlots[i] != null)
            {
                // Each slot receives its position's type and its index in the formation.
                m_EmptySlots[i].Init(DisplayedFormation.Positions[i].type, i);
            }
        }
    }
}
