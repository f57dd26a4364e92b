/*
 * Tints the widget on this object with a named colour from one of the UI singleton's palettes, and
 * reapplies it whenever the UI raises OnPaletteChanged. Start subscribes, caches the widget and
 * applies the colour once; SetColours and the UseAlternate setter change which name is used and
 * refresh. OnDestroy unsubscribes if the UI still exists.
 */
using UnityEngine;

/// <summary>
/// Take a colour from the UI palette based on a named enum.
/// </summary>
public class PaletteSampler : MonoBehaviour {

    public enum PaletteType {
        GeneralPalette,
        TeamPalette,
        OpponentPalette
    }

    [SerializeField]
    private PaletteType m_Palette;

    [SerializeField]
    private bool m_UseAlternate;

    [SerializeField]
    private bool m_PreserveAlpha;

    public bool UseAlternate {
        get { return m_UseAlternate; }
        set {
            // Refreshes only on a real change, so setting the same value does nothing.
            if( value != m_UseAlternate ) {
                m_UseAlternate = value;
                _SetPalette();
            }
        }
    }
    
    [SerializeField]
    private string m_NamedColour;
    [SerializeField]
    private string m_NamedAlternate;

    private UIWidget m_Widget;

	// Use this for initialization
	void Start () {
        // Subscribes to palette changes until destroyed.
        SingletonMonoBehaviour<UI>.Instance.OnPaletteChanged += _SetPalette;

        // May be null, in which case _SetColour does nothing and the sampler has no visible
        // effect.
        m_Widget = GetComponent<UIWidget>();

        _SetPalette();
	}

    void OnDestroy() {
        if (SingletonMonoBehaviour<UI>.Instance != null) {
            SingletonMonoBehaviour<UI>.Instance.OnPaletteChanged -= _SetPalette;
        }
    }

    public void SetColours(PaletteType lType, string lColour, string lAlternate, bool lRefreshNow = true) {
        m_Palette = lType;
        m_NamedColour = lColour;
        m_NamedAlternate = lAlternate;

        // Passing false defers the new colour until the next palette change or UseAlternate
        // change.
        if (lRefreshNow) {
            _SetPalette();
        }
    }

    private void _SetPalette() {
        ColourPalette lPalette = null;
        // TeamPalette reads HotSwapPalette, OpponentPalette reads OppositionPalette, and anything
        // else reads GeneralPalette.
        switch(m_Palette) {
        case PaletteType.TeamPalette:
            lPalette = SingletonMonoBehaviour<UI>.Instance.HotSwapPalette;
            break;
        case PaletteType.OpponentPalette:
            lPalette = SingletonMonoBehaviour<UI>.Instance.OppositionPalette;
            break;
        case PaletteType.GeneralPalette:
        default:
            lPalette = SingletonMonoBehaviour<UI>.Instance.GeneralPalette;
            break;
        }

        // Is the colour named.
        if (!m_UseAlternate && !string.IsNullOrEmpty(m_NamedColour) || m_UseAlternate && !string.IsNullOrEmpty(m_NamedAlternate)) {
            // Reached only when the name for the current mode is non-empty; otherwise the widget
            // keeps its existing colour.
            _SetColour(lPalette.GetColour( m_UseAlternate ? m_NamedAlternate : m_NamedColour ));
        }
    }

    private void _SetColour( Color lColour ) {
        if( m_Widget != null ) {
            // Keeps the widget's current alpha, e.g. 0.5, in place of the palette colour's alpha.
            if( m_PreserveAlpha ) {
                lColour.a = m_Widget.color.a;
            }
            m_Widget.color = lColour;
        }
    }

}
