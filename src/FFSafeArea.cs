/*
 * Stretches this widget over the screen's safe area by anchoring it to its parent UIPanel, with
 * offsets read from Screen.safeArea once, in Awake.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FFSafeArea : UIWidget
{
    private UIPanel _myPanel;

    Rect _debugSafeArea;

    public Rect SafeArea
    {
        private get 
        { 
            return Screen.safeArea; 
        }
        set
        {
        }
    }

    protected override void Awake()
    {
        _myPanel = GetComponentInParent<UIPanel>();
        RefreshAnchors();
    }

    protected override void OnEnable()
    {
        UpdateVisibility(true,true);
    }

    private void RefreshAnchors()
    {
        // The top offset is the gap above the safe area: screen height 2436, safe y 102 and height
        // 2202 give -132.
        this.SetAnchor(_myPanel.gameObject, 0, (int)SafeArea.x, 0, (int)SafeArea.y, 1, -(int)SafeArea.x, 1, -(int)(Screen.height - SafeArea.height - SafeArea.y));
    }
}
