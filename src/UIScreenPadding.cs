/*
 * Adds padding along one screen edge on narrow screens, about 0.1 seconds after Start via Invoke.
 * With a UIWidget it resizes the widget and anchors it to that edge; without one it shifts the
 * object's local position.
 */
using UnityEngine;

public class UIScreenPadding : MonoBehaviour {

    [SerializeField] private int m_PaddingPixels = 30;
    [SerializeField] private eSide m_Side;

    private enum eSide {
        Top,
        Bottom,
        Left,
        Right
    }
	// Use this for initialization
	void Start () {
        this.Invoke( "DoPadding", 0.1f );
	}

    private void DoPadding() {
        var lUI = GetComponent<UIWidget>();

        // Width over height, e.g. 1080 by 2340 gives about 0.46, below the 0.55 cut-off, while
        // 1080 by 1920 gives 0.5625.
        var lRatio = ((float)Screen.width / (float)Screen.height);

        if( lUI != null ) {
            if( lRatio < 0.55f ) {
                if( m_Side == eSide.Top || m_Side == eSide.Bottom ) {
                    lUI.height = m_PaddingPixels;
                } else {
                    lUI.width = m_PaddingPixels;
                }
            } else {
                if( m_Side == eSide.Top || m_Side == eSide.Bottom ) {
                    // On wider screens the strip shrinks to 2 instead of being removed.
                    lUI.height = 2;
                } else {
                    lUI.width = 2;
                }

            }

            // Pins only the chosen edge: relative 1 is the top or right edge and 0 the bottom or
            // left, each with no offset.
            switch( m_Side ) {
            case eSide.Top:
                lUI.topAnchor.Set( 1f, 0f );
                break;
            case eSide.Bottom:
                lUI.bottomAnchor.Set( 0f, 0f );
                break;
            case eSide.Left:
                lUI.leftAnchor.Set( 0f, 0f );
                break;
            case eSide.Right:
                lUI.rightAnchor.Set( 1f, 0f );
                break;
            }
        } else {

            if( lRatio < 0.55f ) {
                var lPosition = transform.localPosition;

                // Top raises y and Bottom lowers it; Left increases x and Right decreases it, each
                // by m_PaddingPixels.
                switch( m_Side ) {
                case eSide.Top:
                    lPosition.y += m_PaddingPixels;
                    break;
                case eSide.Bottom:
                    lPosition.y -= m_PaddingPixels;
                    break;
                case eSide.Left:
                    lPosition.x += m_PaddingPixels;
                    break;
                case eSide.Right:
                    lPosition.x -= m_PaddingPixels;
                    break;
                }

                transform.localPosition = lPosition;
            }
        }
    }
}
