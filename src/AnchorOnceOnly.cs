using UnityEngine;

/// <summary>
/// Works in conjunction with SetAnchorOnce to create a widget container which
/// can move in X and Y axis indepenedtly but stay in X and Y centred respectively.
/// </summary>
[RequireComponent( typeof( UIWidget ) )]
public class AnchorOnceOnly : MonoBehaviour {

    // Use this for initialization
    void Start () {
        var lUI = GetComponent<UIWidget>();
        Transform lTarget = null;
        // Passing a null target clears the widget's anchors at Start.
        lUI.SetAnchor( lTarget );
	}
}
