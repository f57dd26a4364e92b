/*
 * Shows one formation as a selectable tile on top of the base formation display. SetFormation
 * first lets the base class store the formation and place its markers. It then applies the locked
 * and active styling and replays the intro tweens. A locked formation gets the lock icon, a
 * disabled button and half alpha on both the button widget and the glass background. The active
 * formation shows the tick mark and stores no press handler, so only non-active tiles pass their
 * formation on when pressed.
 */
using System;
using UnityEngine;
using BriviRix;

////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// Preview widget wich format positioning of widgets to display a formation.
/// </summary>
////////////////////////////////////////////////////////////////////////////////
public class FormationTile : UIFormationDisplay
{
    // === Internal Data Structures ===

    [UnityEngine.SerializeField]
    [UnityEngine.Tooltip("Check mark used to indicate this formation is active.")]
    private UnityEngine.GameObject m_TickMark;
    [UnityEngine.SerializeField]
    [UnityEngine.Tooltip("Glass background of button to change colour once selected.")]
    private UISprite m_GlassBackground;
    [UnityEngine.SerializeField]
    [UnityEngine.Tooltip("Locked icon")]
    private UISprite m_LockedIcon;
    [UnityEngine.SerializeField]
    [UnityEngine.Tooltip("Button where we can set the overall colour/alpha & disable it when locked.")]
    private UIButton m_Button;
    [UnityEngine.SerializeField]
    [UnityEngine.Tooltip("Tweens to play when initialized for intro animation.")]
    private UITweener[] m_ShowTweens;

    private Action<Formation> m_OnPressed;



    //--------------------------------------------------------------------------
    /// <summary>
    /// Set this tile to display the formation based on a data object.
    /// </summary>
    //--------------------------------------------------------------------------
	public void SetFormation(Formation lFormation, bool lActiveFormation, 
        Action<Formation> lOnPress)
    {
        base.SetFormation(lFormation);

        m_LockedIcon.gameObject.SetActive(lFormation.IsLocked);
        SetButtonState(lFormation);

        // Storing null for the active tile turns presses on it into no-ops, because
        // ButtonEvent_TilePressed skips a null handler.
        m_OnPressed             = (lActiveFormation) ? null : lOnPress;
        m_TickMark.SetActive(lActiveFormation);
        SetGlassBackgroundColor(lFormation, lActiveFormation);
        SetLockedColor(lFormation);

        // ResetToBeginning before PlayForward restarts each intro tween from its first frame, even
        // when a tile is reused for another formation mid-animation.
        for (int i = 0; i < m_ShowTweens.Length; ++i)
        {
            m_ShowTweens[i].ResetToBeginning();
            m_ShowTweens[i].PlayForward();
        }
    }



    //--------------------------------------------------------------------------
    /// <summary>
    /// Set per-formation button state.
    /// </summary>
    //--------------------------------------------------------------------------
    private void SetButtonState(Formation lFormation)
    {
        m_Button.isEnabled = !lFormation.IsLocked;
    }



    //-------------------------------------------------------------------------
    /// <summary>
    /// Set background to 'locked' look.
    /// </summary>
    //-------------------------------------------------------------------------
    private void SetLockedColor(Formation lFormation)
    {
        UIWidget widget = m_Button.GetComponent<UIWidget>();
        Color newColor = widget.color; 
        // Only alpha changes and the widget's current RGB is kept: a locked formation gives alpha
        // 0.5, and an unlocked one restores 1.0.
        newColor.a = (lFormation.IsLocked) ? 0.5f : 1.0f;
        widget.color = newColor;
    }



    //--------------------------------------------------------------------------
    /// <summary>
    /// Set background colour accoridng to whether is is active.
    /// </summary>
    //--------------------------------------------------------------------------
    private void SetGlassBackgroundColor(Formation lFormation, bool lActiveFormation)
    {
        // The glass takes the TweenColor's end colour when active and its start colour otherwise,
        // and the lock state then overrides alpha. For example, a locked active tile shows the
        // 'to' colour at alpha 0.5.
        Color color = lActiveFormation ? m_GlassBackground.GetComponent<TweenColor>().to
            : m_GlassBackground.GetComponent<TweenColor>().from;
        color.a = (lFormation.IsLocked) ? 0.5f : 1.0f;
        m_GlassBackground.color = color;
    }



    public void ButtonEvent_TilePressed()
    {
        if (m_OnPressed != null)
        {
            // DisplayedFormation is the formation most recently passed to the base SetFormation.
            m_OnPressed(DisplayedFormation);
        }
    }
}
