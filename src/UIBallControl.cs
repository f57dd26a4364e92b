/*
 * Shows a vertical chip-shot bar for the puck the local player is dragging, with a selection
 * marker that follows the puck's current shot selection in each LateUpdate. Input-activation and
 * shot-taken events open the bar when a puck is picked and close it when input ends or that puck
 * shoots. Closing fixes the marker at its last position and plays a fade. The bar's parent object
 * is hidden at setup and again by TweenEvent_FadeOutComplete.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public sealed class UIBallControl : UIComponent
{
    [SerializeField]
    [Tooltip("Low shot sprite bar")]
    private UISprite m_LowShotBar;
    [SerializeField]
    [Tooltip("Chip shot sprite bar")]
    private UISprite m_ChipShotBar;
    [SerializeField]
    [Tooltip("Selection sprite bar")]
    private UISprite m_SelectionBar;
    [SerializeField]
    [Tooltip("Tween to fade out the bar, to be replaced later with more embelished response based on shot selection.")]
    private TweenAlpha m_AlphaTween;

    /// <summary>
    /// Half the widget height, cached at setup. The marker moves between minus and plus this value.
    /// </summary>
    private float m_HalfHeight;
    private Puck m_SelectedPuck;
    private UIWidget m_Widget;
    /// <summary>
    /// True from the moment a puck is picked until the control closes. It gates the marker updates.
    /// </summary>
    private bool m_Active;

    protected override void OnDestroy()
    {
        base.OnDestroy();
        DragInputController.OnInputActiveChanged -= Event_OnInputActiveChanged;
        MatchEventManager.Instance.OnPuckTakenShot -= Event_OnPuckTakenShot;
    }

    private void LateUpdate()
    {
        TryUpdateSelectionBarPosition();
    }

    protected override void OnSetup(UIScreen lUIScreen)
    {
        base.OnSetup(lUIScreen);
        m_Widget = GetComponent<UIWidget>();
        m_HalfHeight = m_Widget.height * 0.5f;
        // Calling the fade-complete handler here hides the bar until a puck is picked.
        TweenEvent_FadeOutComplete();

        DragInputController.OnInputActiveChanged += Event_OnInputActiveChanged;
        MatchEventManager.Instance.OnPuckTakenShot += Event_OnPuckTakenShot;
    }

    private void Event_OnInputActiveChanged(Puck lSelectedPuck)
    {
        // The bar only responds for a local player who is allowed to use chip shots.
        if (SingletonMonoBehaviour<MatchController>.Instance.CurrentPlayer is PlayerLocal
            && SingletonMonoBehaviour<MatchController>.Instance.CurrentPlayer.CanUseChipMechanics)
        {
            if (lSelectedPuck != null)
            {
                m_Active = true;
                //Temporary till we get the chip bar updating per puck, for now its a global across all pucks.
                m_SelectedPuck = lSelectedPuck;
                //The distance between the centre of the puck and start of the collider, we will sue this value to pad out the bar position based on the max level.
                lSelectedPuck.ShotSelector.ChipBallExtentLimits = 0.032967035f;
                // The bar's height scales with the puck's chip percentage.
                SetBarSize(m_ChipShotBar, lSelectedPuck.BallController.ChipBallPercentage);
                // Showing the parent, stopping the fade and forcing alpha to 1 cancels any fade
                // still running from the last shot.
                transform.parent.gameObject.SetActive(true);
                m_AlphaTween.enabled = false;
                m_Widget.alpha = 1.0f;
            }
            else if (m_Active)
            {
                // A null puck means input has ended. The marker is fixed at its last value before
                // the selection is cleared.
                TryUpdateSelectionBarPosition();
                DeactivateControl();
            }
        }
    }

    private void Event_OnPuckTakenShot(Puck lSelectedPuck)
    {
        if (SingletonMonoBehaviour<MatchController>.Instance.CurrentPlayer is PlayerLocal 
            && lSelectedPuck != null && lSelectedPuck == m_SelectedPuck)
        {
            TryUpdateSelectionBarPosition();
            DeactivateControl();
        }
    }

    /// <summary>
    /// Clears the selection so that LateUpdate stops moving the marker, then restarts the fade from
    /// its beginning. Callers place the marker before calling this.
    /// </summary>
    private void DeactivateControl()
    {
        m_SelectedPuck = null;
        m_Active = false;
        m_AlphaTween.ResetToBeginning();
        m_AlphaTween.PlayForward();
    }

    private void SetBarSize(UISprite lBar, float lPercentage)
    {
        var newScale = lBar.transform.localScale;
        // The y scale is the percentage itself, so 0.5 shows the bar at half its full height.
        newScale.y = lPercentage;
        lBar.transform.localScale = newScale;
    }

    private void SetYPositionOfBar(UISprite lBar, float lPercentage)
    {
        float rawHeight = CalculateHeightFromPercentage(lPercentage);
        Vector3 newPos = lBar.transform.localPosition;
        newPos.y = rawHeight;
        lBar.transform.localPosition = newPos;
    }

    private float CalculateHeightFromPercentage(float lPercentage)
    {
        // Mathf.Lerp clamps its input to 0..1. With a 200-unit widget, 0 gives −100, 0.25 gives
        // −50 and 1 gives 100.
        return Mathf.Lerp(-m_HalfHeight, m_HalfHeight, lPercentage);
    }

    private void TryUpdateSelectionBarPosition()
    {
        if(m_Active && m_SelectedPuck != null)
        {
            SetYPositionOfBar(m_SelectionBar, m_SelectedPuck.ShotSelector.CurrentSelectionValue);
        }
    }

    public void TweenEvent_FadeOutComplete()
    {
        transform.parent.gameObject.SetActive(false);
    }
}
