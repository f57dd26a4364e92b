/*
 * Builds NGUI scroll bars at run time, using the mouse prefabs when a mouse is present and the
 * touch prefabs otherwise. Enabling calls CreatePlatformSpecificBars, which passes the chosen pair
 * to CreateBars. CreateBars first calls CleanUp, which destroys earlier bars and gives back the
 * panel space they took. It then instantiates the new bars under the generated parent, anchors
 * them around the attach widget, optionally shrinks the attach panel and raises
 * OnScrollBarInstantiated. The inherited horizontalScrollBar and verticalScrollBar fields are the
 * state that links creation and clean-up.
 */
using System;
using UnityEngine;

public class FFPlatformSpecificScrollView : UIScrollView 
{
    [SerializeField]
    private UIProgressBar _mouseScrollBarHorizontal;
    [SerializeField]
    private UIProgressBar _mouseScrollBarVertical;
    [SerializeField]
    private UIScrollView.ShowCondition _mouseShowCondition;

    [SerializeField]
    private UIProgressBar _touchScrollBarHorizontal;
    [SerializeField]
    private UIProgressBar _touchScrollBarVertical;
    [SerializeField]
    private UIScrollView.ShowCondition _touchShowCondition;

    [SerializeField]
    private Transform _generatedScrollBarParent;
    /// <summary>
    /// Widget the bars are anchored around; when _insetAttachPanel is set, its UIPanel, if it has
    /// one, is resized to make room for them.
    /// </summary>
    [SerializeField]
    private Transform _scrollBarAttachWidget;
    [SerializeField]
    private bool _insetAttachPanel;

    /// <summary>
    /// Raised at the end of each CreateBars with the new horizontal and vertical bars; an argument
    /// is null when that prefab was not assigned.
    /// </summary>
    public Action<UIProgressBar, UIProgressBar> OnScrollBarInstantiated;

    protected override void OnEnable()
    {
        // Bars are created before the base enable runs, so they are already assigned when it does;
        // each enable replaces the bars from the previous one.
        CreatePlatformSpecificBars();
        base.OnEnable();
    }

    public void CreatePlatformSpecificBars()
    {
        if (Application.isPlaying == true)
        {
            // Input.mousePresent picks the set: a machine with a mouse gets the mouse prefabs, any
            // other the touch prefabs.
            if (Input.mousePresent == true)
            {
                CreateMouseScrollBars();
            }
            else
            {
                CreateTouchScrollBars();
            }
        }
    }

    [ContextMenu("Reset Scroll Position")]
    private void DebugResetScrollPosition()
    {
        ResetPosition();
    }

    [ContextMenu("Create Mouse Scroll Bars")]
    private void CreateMouseScrollBars()
    {
        CreateBars(_mouseScrollBarHorizontal, _mouseScrollBarVertical);
        showScrollBars = _mouseShowCondition;
    }

    [ContextMenu("Create Touch Scroll Bars")]
    private void CreateTouchScrollBars()
    {
        CreateBars(_touchScrollBarHorizontal, _touchScrollBarVertical);
        showScrollBars = _touchShowCondition;
    }


    private void CreateBars(UIProgressBar horizontal, UIProgressBar vertical)
    {
        // Clearing first keeps a single pair of bars and undoes the previous panel inset before a
        // new one is applied, so repeated calls do not stack insets.
        CleanUp();

        if (horizontal != null)
        {
            horizontalScrollBar = GameObject.Instantiate(horizontal);
            horizontalScrollBar.transform.ObjectAttach(_generatedScrollBarParent);
        }
        if (vertical != null)
        {
            verticalScrollBar = GameObject.Instantiate(vertical);            
            verticalScrollBar.transform.ObjectAttach(_generatedScrollBarParent);
        }

        float insetVertical = 0;
        float insetHorizontal = 0;
        if (verticalScrollBar != null)
        {
            if (verticalScrollBar.backgroundWidget != null)
            {
                // Anchors the vertical bar to the right edge of the attach widget, from its bottom
                // to its top, with the right side offset by the bar's own width so it sits just
                // outside that edge.
                verticalScrollBar.backgroundWidget.SetAnchor(_scrollBarAttachWidget.gameObject, 1, 0, 0.0f, 0, 1, verticalScrollBar.backgroundWidget.width, 1, 0);
                // The inset is the negated thickness of the wider widget: a 20-wide background and
                // a 16-wide foreground give -20.
                insetVertical = -verticalScrollBar.backgroundWidget.width;
            }
            if (verticalScrollBar.foregroundWidget != null)
            {
                verticalScrollBar.foregroundWidget.SetAnchor(_scrollBarAttachWidget.gameObject, 1, 0, 0.0f, 0, 1, verticalScrollBar.foregroundWidget.width, 1, 0);
                insetVertical = Mathf.Min(insetVertical, -verticalScrollBar.foregroundWidget.width);
            }
        }

        if (horizontalScrollBar != null)
        {
            if (horizontalScrollBar.backgroundWidget != null)
            {
                // Anchors the horizontal bar along the bottom edge of the attach widget across its
                // full width, with its bottom pushed down by its own height so it sits just below.
                horizontalScrollBar.backgroundWidget.SetAnchor(_scrollBarAttachWidget.gameObject, 0.0f, 0, 0, -horizontalScrollBar.backgroundWidget.height, 1, 0, 0, 0);
                insetHorizontal = -horizontalScrollBar.backgroundWidget.height;
            }
            if (horizontalScrollBar.foregroundWidget != null)
            {
                horizontalScrollBar.foregroundWidget.SetAnchor(_scrollBarAttachWidget.gameObject, 0.0f, 0, 0, -horizontalScrollBar.foregroundWidget.height, 1, 0, 0, 0);
                insetHorizontal = Mathf.Min(insetHorizontal, -horizontalScrollBar.foregroundWidget.height);
            }
        }
    
        if (_insetAttachPanel == true)
        {
            UIPanel panel = _scrollBarAttachWidget.GetComponent<UIPanel>();
            if (panel != null)
            {
                if (panel.isAnchored == true)
                {
                    // With negative insets, adding to the right anchor pulls the panel's right
                    // edge in by the vertical bar's width, and subtracting from the bottom anchor
                    // raises the bottom edge by the horizontal bar's height; the int casts drop
                    // fractions.
                    panel.rightAnchor.absolute += (int)insetVertical;
                    panel.bottomAnchor.absolute -= (int)insetHorizontal;
                }
                else
                {
                    // An unanchored panel instead has its clip width and height reduced by the
                    // same amounts.
                    panel.SetRect(panel.baseClipRegion.x, panel.baseClipRegion.y, panel.baseClipRegion.z + insetVertical, panel.baseClipRegion.w + insetHorizontal);
                }
            }
        }

        if (OnScrollBarInstantiated != null)
        {
            OnScrollBarInstantiated(horizontalScrollBar, verticalScrollBar);
        }
    }


    [ContextMenu("Destroy Scroll Bars")]    
    private void CleanUp()
    {
        float removeVertical = 0;
        float removeHorizontal = 0;

        // Destroy is deferred and only allowed in play mode, so edit-mode clean-up uses
        // DestroyImmediate.
        if (Application.isPlaying == true)
        {
            if (horizontalScrollBar != null)
            {
                if (horizontalScrollBar.backgroundWidget != null)
                {
                    // Measures the bar's thickness as the larger of its two widgets, kept positive
                    // so the adjustments below undo the inset CreateBars made.
                    removeHorizontal = horizontalScrollBar.backgroundWidget.height;
                }
                if (horizontalScrollBar.foregroundWidget != null)
                {
                    removeHorizontal = Mathf.Max(removeHorizontal, horizontalScrollBar.foregroundWidget.height);
                }
                Destroy(horizontalScrollBar.gameObject);
                horizontalScrollBar = null;
            }

            if (verticalScrollBar != null)
            {
                if (verticalScrollBar.backgroundWidget != null)
                {
                    removeVertical = verticalScrollBar.backgroundWidget.width;
                }
                if (verticalScrollBar.foregroundWidget != null)
                {
                    removeVertical = Mathf.Max(removeVertical, verticalScrollBar.foregroundWidget.width);
                }
                Destroy(verticalScrollBar.gameObject);
                verticalScrollBar = null;
            }
        }
        else
        {
            if (horizontalScrollBar != null)
            {
                if (horizontalScrollBar.backgroundWidget != null)
                {
                    removeHorizontal = horizontalScrollBar.backgroundWidget.height;
                }
                if (horizontalScrollBar.foregroundWidget != null)
                {
                    removeHorizontal = Mathf.Max(removeHorizontal, horizontalScrollBar.foregroundWidget.height);
                }
                DestroyImmediate(horizontalScrollBar.gameObject);
            }

            if (verticalScrollBar != null)
            {
                if (verticalScrollBar.backgroundWidget != null)
                {
                    removeVertical = verticalScrollBar.backgroundWidget.width;
                }
                if (verticalScrollBar.foregroundWidget != null)
                {
                    removeVertical = Mathf.Max(removeVertical, verticalScrollBar.foregroundWidget.width);
                }
                DestroyImmediate(verticalScrollBar.gameObject);
            }
        }

        if (_insetAttachPanel == true)
        {
            UIPanel panel = _scrollBarAttachWidget.GetComponent<UIPanel>();
            if (panel != null)
            {
                if (panel.isAnchored == true)
                {
                    // Reverses the CreateBars inset: a 20-wide vertical bar moves the right anchor
                    // back out by 20.
                    panel.rightAnchor.absolute += (int)removeVertical;
                    panel.bottomAnchor.absolute -= (int)removeHorizontal;
                }
                else
                {
                    panel.SetRect(panel.baseClipRegion.x, panel.baseClipRegion.y, panel.baseClipRegion.z + removeVertical, panel.baseClipRegion.w + removeHorizontal);
                }
            }
        }
    }
}
