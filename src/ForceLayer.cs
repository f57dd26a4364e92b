/*
 * On enable, moves this object onto the UIFore layer through Generic.ForceLayer, and only when
 * m_ForgroundUI is set.
 */
using UnityEngine;

public class ForceLayer : MonoBehaviour {
    [SerializeField]
    private bool m_ForgroundUI = false;

    void OnEnable() {
        if( m_ForgroundUI ) {
            Generic.ForceLayer( gameObject, LayerMask.NameToLayer( m_ForgroundUI ? "UIFore" : "UI" ) );
        }
    }

}
