/*
 * Shows a star level from 1 to 5 as the fill of a star sprite. An optional label shows either the
 * level or its percentage. The sprite set depends on whether the card is premium.
 */
#region NAMESPACE
using UnityEngine;
#endregion



public class UIStarLevelDisplay : MonoBehaviour {
	#region ENUMS
	private enum eLabelMode {
		Percent,
		Level
	}
	#endregion

	#region MEMBERS
	[SerializeField] private UISprite m_Stars;
	[SerializeField] private eLabelMode m_LabelMode;
	[SerializeField] private UILabel m_Label;
	[SerializeField] private bool m_RetainColour = false;

	[SerializeField] private bool m_UseProgressionCurve;
	[SerializeField] private AnimationCurve m_ProgressionCurve;
	#endregion

	#region PROPERTIES
	public int DisplayedLevel { get; private set; }
	#endregion

	#region FUNCTIONS
	public void SetLevel( int lLevel, bool lForceChange = false, bool lIsPremiumCard = false ) {
		// Nothing happens unless the level differs from the last one shown or a change is forced;
		// DisplayedLevel keeps the unclamped value.
		if ( ( lLevel != DisplayedLevel ) || ( lForceChange == true ) ) {
			DisplayedLevel = lLevel;
			lLevel = Mathf.Clamp( lLevel, 1, 5 );
			// Level 3 gives 0.6, shown as "60" in Percent mode; level 7 clamps to 5 and gives 1.0.
			float lPercent = ( lLevel * 0.2f );

			if ( m_Label != null ) {
				switch ( m_LabelMode ) {
					case eLabelMode.Level:
						m_Label.text = lLevel.ToString();
						break;
					case eLabelMode.Percent:
						m_Label.text = Mathf.RoundToInt( lPercent * 100 ).ToString();
						break;
				}
			}

			if ( m_Stars != null ) {

                if (m_UseProgressionCurve)
                {
                    // The curve remaps the linear fraction to the fill amount.
                    m_Stars.fillAmount = m_ProgressionCurve.Evaluate(lPercent);
                }
                else
                {
                    m_Stars.fillAmount = lPercent;
                }


				SetColour( lIsPremiumCard );
			}
		}
	}

	void SetColour( bool lIsPremiumCard = false ) {
		// With m_RetainColour set, the sprite and colour chosen in the scene are kept; otherwise
		// the sprite is swapped and the tint reset to white.
		if ( m_Stars != null && !m_RetainColour ) {
			if ( lIsPremiumCard ) {
				UI.Instance.SetSprite( m_Stars, "ContractStars" );
			} else {
				UI.Instance.SetSprite( m_Stars, "GoldStars" );
			}
			m_Stars.color = Color.white;
		}
	}
	#endregion
}
