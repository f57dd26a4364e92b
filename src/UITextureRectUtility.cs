/*
 * Tiles a UITexture by setting its UV rect size to widget size over texture size, times
 * m_TileScale. It also scrolls the UV offset over time and wraps it into the 0 to 1 range. It runs
 * in edit mode too. LateUpdate rebuilds the rect only when the size, scale or offset differs from
 * the values recorded at the last Refresh.
 */
using UnityEngine;

[RequireComponent( typeof( UITexture ) )]
[ExecuteInEditMode()]
public class UITextureRectUtility : MonoBehaviour {
	#region MEMBERS
	[SerializeField]
	[Tooltip( "Scales the default size of the texture when tiling." )]
	private float m_TileScale = 1f;
	[SerializeField]
	[Tooltip( "Sets the UV Rects offset." )]
	private Vector2 m_Offset = new Vector2();
	[SerializeField]
	[Tooltip( "Allows UV Rect offset to scroll for effect." )]
	private Vector2 m_ScrollSpeed = new Vector2();
	[SerializeField]
	[Tooltip( "Specifies if the scrolling should use scaled or unscaled time" )]
	private bool m_IgnoreTimeScale = false;

	private UITexture m_Texture = null;

	private Vector2 m_PrevSize = Vector2.zero;
	private float m_PrevScale = 0f;
	private Vector2 m_PrevOffset = Vector2.zero;
	#endregion

	private void Awake() {
		m_PrevScale = m_TileScale;
	}

	private void LateUpdate() {
		// Get Reference
		if ( m_Texture == null ) {
			m_Texture = GetComponent<UITexture>();
		}

		// Without a UITexture the component disables itself rather than checking every frame.
		if ( m_Texture == null ) {
			enabled = false;
			return;
		}

		// Scroll
		Vector2 lScrollDelta = m_ScrollSpeed * ( m_IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime );
		// A frame longer than one second would move further than one second's speed, so the step
		// is cut to a 1/60 s worth.
		if ( lScrollDelta.magnitude > m_ScrollSpeed.magnitude ) {
			lScrollDelta = m_ScrollSpeed * 1f / 60f;
		}

		m_Offset += lScrollDelta;

		// Wraps the offset: passing 1 resets it to 0 and dropping below 0 sets it to 1.
		if ( m_Offset.x > 1f ) {
			m_Offset.x = 0f;
		}
		if ( m_Offset.y > 1f ) {
			m_Offset.y = 0f;
		}

		if ( m_Offset.x < 0f ) {
			m_Offset.x = 1f;
		}
		if ( m_Offset.y < 0f ) {
			m_Offset.y = 1f;
		}

		if ( m_Texture.localSize != m_PrevSize || m_PrevScale != m_TileScale || m_PrevOffset != m_Offset ) {
			Refresh();
		}
	}

	[ContextMenu( "Force Refresh" )]
	private void Refresh() {
		if ( m_Texture != null && m_Texture.mainTexture != null ) {
			RefreshTextureWrapMode();

			// A 512-wide widget over a 256-wide texture at scale 1 gives a UV width of 2, so the
			// texture repeats twice.
			m_Texture.uvRect = new Rect(
				m_Offset.x,
				m_Offset.y,
				( (float)m_Texture.localSize.x / (float)m_Texture.mainTexture.width ) * m_TileScale,
				( (float)m_Texture.localSize.y / (float)m_Texture.mainTexture.height ) * m_TileScale
			);

			m_PrevSize = m_Texture.localSize;
			m_PrevScale = m_TileScale;
			m_PrevOffset = m_Offset;
		}
	}

	private void RefreshTextureWrapMode() {
		// UVs beyond 1 only tile when the texture wraps with Repeat.
		if ( m_Texture.mainTexture.wrapMode != TextureWrapMode.Repeat ) {
			m_Texture.mainTexture.wrapMode = TextureWrapMode.Repeat;
		}
	}
}
