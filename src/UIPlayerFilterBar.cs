/*
 * Holds the player filter bar's current sort filter and announces it to subscribers of a
 * per-instance event that ignores duplicate subscriptions. OnSetup makes Striker the starting
 * filter, and Start rebroadcasts the current value. RebroadcastFilter does nothing when no one has
 * subscribed.
 */
using UnityEngine;
using System;

/// <summary>
/// The controller for the player filter bar
/// </summary>
public class UIPlayerFilterBar : UIComponent
{
    [SerializeField]
    private UILabel m_FilterLabel;

    private float m_HalfScreen;
    private float m_InitScrollViewPos;
    private Vector3 m_InitPosition;

    private event System.Action<UIPlayerGrid.eSortType> m_OnFilterChanged;

    public event System.Action<UIPlayerGrid.eSortType> OnFilterChanged
    {
        add { m_OnFilterChanged -= value; m_OnFilterChanged += value; }
        remove { m_OnFilterChanged -= value; }
    }

    public UIPlayerGrid.eSortType CurrentFilter { get; private set; }

    protected override void OnSetup(UIScreen lScreen)
    {
        CurrentFilter = UIPlayerGrid.eSortType.Striker;
    }

    void Start()
    {
        RebroadcastFilter();
    }

    public void RebroadcastFilter()
    {
        if (m_OnFilterChanged != null)
        {
            m_OnFilterChanged(this.CurrentFilter);
        }
    }
}
