/*
 * Shows an empty formation slot labelled with its position and reports presses through a static
 * event shared by every slot. Init looks up the position from the formation type's name, sets the
 * localised short name and palette colour, and stores the index that listeners read through
 * SlotIndex.
 */
using System;
using UnityEngine;

public class UIPlayerCardSlot : MonoBehaviour
{
    [SerializeField]
    protected UILabel m_PositionLabel;

    private int m_Index;

    private static event System.Action<UIPlayerCardSlot> m_OnEmptySlotPressed;

    public static event System.Action<UIPlayerCardSlot> OnEmptySlotPressed
    {
        add { m_OnEmptySlotPressed -= value; m_OnEmptySlotPressed += value; }
        remove { m_OnEmptySlotPressed -= value; }
    }

    public int SlotIndex
    {
        get
        {
            return m_Index;
        }
    }

    public void Init(BriviRix.Formation.ePositionsType lType, int lIndex)
    {
        FootballPositionUtils.Position position = FootballPositionUtils.GetPosition(lType.ToString());
        m_PositionLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(position.shortNameKey);
        m_PositionLabel.color = SingletonMonoBehaviour<UI>.Instance.GeneralPalette.GetColour(position.colour);

        m_Index = lIndex;
    }

    public void ButtonEvent_Pressed()
    {
        if (m_OnEmptySlotPressed != null)
        {
            m_OnEmptySlotPressed(this);
        }
    }
}
