/*
 * Tints the sprite with the gradient colour at a progress value, reading the gradient backwards
 * when m_Reverse is set.
 */
#region NAMESPACE
using UnityEngine;
#endregion


[RequireComponent( typeof( UISprite ) )]
public class UIProgressColourizer : MonoBehaviour {
	#region MEMBERS
	[SerializeField] private Gradient m_Gradient;
	[SerializeField] private bool m_Reverse;

	private UISprite m_SpriteTarget;
	#endregion

	#region UNITY
	void Awake() {
		m_SpriteTarget = GetComponent<UISprite>();
	}
	#endregion

	#region FUNCTIONS
	public void Refresh( float lValue ) {
		// Refresh may be called before Awake has run, so the sprite is looked up here if needed.
		if ( m_SpriteTarget == null ) {
			m_SpriteTarget = GetComponent<UISprite>();
		}
		// A reversed value of 0.3 samples the gradient at 0.7.
		m_SpriteTarget.color = m_Gradient.Evaluate( m_Reverse ? ( 1 - lValue ) : lValue );
	}
	#endregion
}
