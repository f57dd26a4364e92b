// Stand-in for NGUI (UI library): the drawable side, as plain holders. UIRect (alpha, anchors), UIWidget and its
// sprites, textures and labels (size, colour, depth, text, sprite name, texture...), UIPanel (clip region), UIRoot,
// UIAtlas, UIFont, UISpriteData, UIGeometry, UIDrawCall. Nothing is drawn: anchors are kept but not applied.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>One side of a rectangle fastened to a target: relative (0..1 of the target's side) plus absolute pixels.</summary>
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	public bool isAnchored { get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; } }

	/// <summary>Fastens all four sides to the target's edges (a null target removes the anchors).</summary>
	public void SetAnchor(Transform t)
	{
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
		leftAnchor.Set(0f, 0f);
		rightAnchor.Set(1f, 0f);
		bottomAnchor.Set(0f, 0f);
		topAnchor.Set(1f, 0f);
		ResetAndUpdateAnchors();
	}

	public void SetAnchor(GameObject go, float left, int leftOffset, float bottom, int bottomOffset, float right, int rightOffset, float top, int topOffset)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
		leftAnchor.Set(left, leftOffset);
		bottomAnchor.Set(bottom, bottomOffset);
		rightAnchor.Set(right, rightOffset);
		topAnchor.Set(top, topOffset);
		ResetAndUpdateAnchors();
	}

	/// <summary>No layout pass in the stand-in: anchors are kept, not applied.</summary>
	public virtual void ResetAndUpdateAnchors() { }

	public virtual void ParentHasChanged() { }

	protected virtual void Awake() { }

	protected virtual void OnEnable() { }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;

	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;

	/// <summary>Called with the material when the widget is drawn; kept only, since nothing is drawn.</summary>
	public UIDrawCall.OnRenderCallback mOnRender;
	[NonSerialized] public UIGeometry geometry = new UIGeometry();
	[NonSerialized] public UIDrawCall drawCall;

	[NonSerialized] UIPanel m_Panel;
	bool m_Visible = true;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public int width { get { return mWidth; } set { SetDimensions(value, keepAspectRatio == AspectRatioSource.BasedOnWidth ? Mathf.RoundToInt(value / aspectRatio) : mHeight); } }
	public int height { get { return mHeight; } set { SetDimensions(keepAspectRatio == AspectRatioSource.BasedOnHeight ? Mathf.RoundToInt(value * aspectRatio) : mWidth, value); } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	public virtual Texture mainTexture { get { return null; } set { } }

	/// <summary>The panel the widget belongs to: the nearest UIPanel on it or above it.</summary>
	public UIPanel panel
	{
		get
		{
			if (m_Panel == null)
				for (Transform t = transform; t != null && m_Panel == null; t = t.parent)
					m_Panel = t.GetComponent<UIPanel>();
			return m_Panel;
		}
		set { m_Panel = value; }
	}

	public void SetDimensions(int w, int h)
	{
		mWidth = Mathf.Max(w, 0);
		mHeight = Mathf.Max(h, 0);
	}

	/// <summary>Records the visibility; true if it changed.</summary>
	public bool UpdateVisibility(bool visibleByAlpha, bool visibleByPanel)
	{
		bool lVisible = visibleByAlpha && visibleByPanel;
		bool lChanged = lVisible != m_Visible;
		m_Visible = lVisible;
		return lChanged;
	}

	public override void ParentHasChanged() { m_Panel = null; }
}

public class UIBasicSprite : UIWidget
{
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	[SerializeField] protected float mFillAmount = 1f;
	[SerializeField] protected Flip mFlip = Flip.Nothing;

	public bool applyGradient;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
	public Flip flip { get { return mFlip; } set { mFlip = value; } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public override Texture mainTexture { get { return mAtlas != null ? mAtlas.texture : null; } set { } }

	/// <summary>The atlas entry named by spriteName, or null.</summary>
	public UISpriteData GetAtlasSprite() { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; }
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
	public Rect uvRect { get { return mRect; } set { mRect = value; } }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] UIFont mFont;

	public Color effectColor = Color.black;
	public bool applyGradient;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
	public UIFont bitmapFont { get { return mFont; } set { mFont = value; } }
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] Vector4 mClipRange = Vector4.zero;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	/// <summary>Clip rectangle as (centre x, centre y, width, height) in the panel's space.</summary>
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	/// <summary>The clip rectangle moved by the clip offset.</summary>
	public Vector4 finalClipRegion { get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); } }
	public float width { get { return mClipRange.z; } }

	/// <summary>Corners of the final clip rectangle (bottom-left, top-left, top-right, bottom-right) in world space, unscaled.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			float x0 = r.x - r.z * 0.5f, x1 = r.x + r.z * 0.5f, y0 = r.y - r.w * 0.5f, y1 = r.y + r.w * 0.5f;
			Vector3 p = transform.position;
			return new Vector3[] { p + new Vector3(x0, y0), p + new Vector3(x0, y1), p + new Vector3(x1, y1), p + new Vector3(x1, y0) };
		}
	}

	public void SetRect(float x, float y, float width, float height) { mClipRange = new Vector4(x, y, width, height); }
}

public class UIRoot : MonoBehaviour
{
}

public class UISpriteData
{
	public string name = "Sprite";
	public int x;
	public int y;
	public int width;
	public int height;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public Texture texture;

	public UISpriteData GetSprite(string name)
	{
		return string.IsNullOrEmpty(name) ? null : spriteList.Find(s => s.name == name);
	}
}

public class UIFont : MonoBehaviour
{
}

public class UIGeometry
{
	public List<Vector3> verts = new List<Vector3>();
}

public class UIDrawCall : MonoBehaviour
{
	public delegate void OnRenderCallback(Material mat);

	public int renderQueue;
}
