// Stand-in for NGUI (UI library): the controls. UIButton (runs onClick on OnClick), UIButtonColor/UIButtonScale,
// UIProgressBar/UISlider (value and onChange), UIInput, UIGrid/UITable (lay children out in cells), UIScrollView
// (moves its panel, applies momentum), UIDragScrollView, UICenterOnChild, and the springs SpringPanel and
// SpringPosition, which move toward their target over frames.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
	[SerializeField] bool mInteractable = true;

	/// <summary>Whether the button takes clicks (false stands for its collider being off).</summary>
	public bool isEnabled { get { return enabled && mInteractable; } set { mInteractable = value; } }
}

public class UIButton : UIButtonColor
{
	/// <summary>The button whose onClick delegates are running.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>NGUI's click message: runs onClick with UIButton.current set.</summary>
	protected void OnClick()
	{
		if (!isEnabled)
			return;
		UIButton lPrevious = current;
		current = this;
		try
		{
			EventDelegate.Execute(onClick);
		}
		finally
		{
			current = lPrevious;
		}
	}
}

/// <summary>Scales a target on hover and press; nothing is pointed at in the stand-in, so it only holds.</summary>
public class UIButtonScale : MonoBehaviour
{
}

public class UIProgressBar : UIWidgetContainer
{
	/// <summary>The bar whose onChange delegates are running.</summary>
	public static UIProgressBar current;

	public UIWidget backgroundWidget;
	public UIWidget foregroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float mValue = 1f;

	public float value { get { return mValue; } set { Set(value, true); } }

	/// <summary>Sets the value (clamped to 0..1); when it changes and notify is set, runs onChange.</summary>
	public void Set(float value, bool notify = true)
	{
		float lValue = Mathf.Clamp01(value);
		if (lValue == mValue)
			return;
		mValue = lValue;
		if (!notify)
			return;
		UIProgressBar lPrevious = current;
		current = this;
		try
		{
			EventDelegate.Execute(onChange);
		}
		finally
		{
			current = lPrevious;
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIInput : MonoBehaviour
{
	/// <summary>Checks a typed character: returns it, another one, or '\0' to reject it.</summary>
	public delegate char OnValidate(string text, int charIndex, char addedChar);

	public UILabel label;
	public OnValidate onValidate;

	[SerializeField] protected string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (label != null)
				label.text = mValue;
		}
	}

	/// <summary>The drawn caret; none in the stand-in.</summary>
	public UITexture caret { get { return null; } }
}

/// <summary>Places its children in cells of cellWidth x cellHeight, maxPerLine to a line (0: one line).</summary>
public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public bool repositionNow;

	protected void Start() { Reposition(); }

	protected void Update()
	{
		if (repositionNow)
			Reposition();
	}

	public void Reposition()
	{
		repositionNow = false;
		int x = 0, y = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (hideInactive && !t.gameObject.activeSelf)
				continue;
			float lDepth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, lDepth) : new Vector3(cellWidth * y, -cellHeight * x, lDepth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

/// <summary>Places its children left to right, columns to a row (0: one row), each cell as large as the child's widget plus padding.</summary>
public class UITable : UIWidgetContainer
{
	public int columns;
	public Vector2 padding = Vector2.zero;
	public bool hideInactive = true;
	public bool repositionNow;

	protected void Start() { Reposition(); }

	protected void Update()
	{
		if (repositionNow)
			Reposition();
	}

	public void Reposition()
	{
		repositionNow = false;
		float x = 0f, y = 0f, lRowHeight = 0f;
		int lColumn = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (hideInactive && !t.gameObject.activeSelf)
				continue;
			UIWidget lWidget = t.GetComponent<UIWidget>();
			float w = (lWidget != null ? lWidget.width : 0) + padding.x * 2f;
			float h = (lWidget != null ? lWidget.height : 0) + padding.y * 2f;
			t.localPosition = new Vector3(x + padding.x, y - padding.y, t.localPosition.z);
			x += w;
			lRowHeight = Mathf.Max(lRowHeight, h);
			if (++lColumn >= columns && columns > 0)
			{
				lColumn = 0;
				x = 0f;
				y -= lRowHeight;
				lRowHeight = 0f;
			}
		}
	}
}

/// <summary>Scrolls its panel: moving the transform one way and the panel's clip offset the other.</summary>
public class UIScrollView : MonoBehaviour
{
	public enum ShowCondition { Always, OnlyIfNeeded, WhenDragging }

	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;

	/// <summary>Movement applied each frame (LateUpdate), dying away.</summary>
	[NonSerialized] public Vector3 currentMomentum = Vector3.zero;

	[NonSerialized] UIPanel m_Panel;
	[NonSerialized] bool m_HasStart;
	[NonSerialized] Vector3 m_StartPosition;
	[NonSerialized] Vector2 m_StartClipOffset;

	public UIPanel panel { get { return m_Panel != null ? m_Panel : (m_Panel = GetComponent<UIPanel>()); } }

	protected virtual void OnEnable()
	{
		if (m_HasStart)
			return;
		m_HasStart = true;
		m_StartPosition = transform.localPosition;
		m_StartClipOffset = panel != null ? panel.clipOffset : Vector2.zero;
	}

	protected void LateUpdate()
	{
		if (currentMomentum.sqrMagnitude < 0.000001f)
			return;
		MoveRelative(currentMomentum);
		currentMomentum = Vector3.Lerp(currentMomentum, Vector3.zero, Mathf.Clamp01(9f * Time.unscaledDeltaTime));
	}

	/// <summary>Moves the content back to where it was when the view was first enabled.</summary>
	public void ResetPosition()
	{
		if (!m_HasStart)
			return;
		currentMomentum = Vector3.zero;
		transform.localPosition = m_StartPosition;
		if (panel != null)
			panel.clipOffset = m_StartClipOffset;
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null)
			panel.clipOffset -= new Vector2(relative.x, relative.y);
	}

	/// <summary>The stand-in measures no content bounds, so there is nothing to pull back: false.</summary>
	public bool RestrictWithinBounds(bool instant) { return false; }

	public void UpdateScrollbars(bool recalculateBounds) { }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

/// <summary>Centres the scroll view above it on a child, springing the panel there, and reports the child.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public OnCenterCallback onCenter;

	public GameObject centeredObject { get; private set; }

	public void CenterOn(Transform target)
	{
		UIScrollView lView = null;
		for (Transform t = transform; t != null && lView == null; t = t.parent)
			lView = t.GetComponent<UIScrollView>();
		UIPanel lPanel = lView != null ? lView.panel : null;
		centeredObject = target != null ? target.gameObject : null;
		if (lPanel != null && target != null)
		{
			Transform lPanelTrans = lPanel.transform;
			Vector4 lClip = lPanel.finalClipRegion;
			Vector3 lOffset = lPanelTrans.InverseTransformPoint(target.position) - new Vector3(lClip.x, lClip.y, 0f);
			lOffset.z = 0f;
			SpringPanel.Begin(lPanel.gameObject, lPanelTrans.localPosition - lOffset, springStrength);
		}
		if (onCenter != null)
			onCenter(centeredObject);
	}
}

/// <summary>Springs a panel's local position to target over frames, keeping its clip offset in step.</summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	protected void Update()
	{
		Vector3 lBefore = transform.localPosition;
		Vector3 lAfter = Vector3.Lerp(lBefore, target, Mathf.Clamp01(strength * Time.unscaledDeltaTime));
		bool lDone = (target - lAfter).sqrMagnitude < 0.01f;
		if (lDone)
			lAfter = target;
		transform.localPosition = lAfter;
		UIPanel lPanel = GetComponent<UIPanel>();
		if (lPanel != null)
			lPanel.clipOffset -= new Vector2(lAfter.x - lBefore.x, lAfter.y - lBefore.y);
		if (lDone)
		{
			enabled = false;
			if (onFinished != null)
				onFinished();
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel lSpring = go.GetComponent<SpringPanel>();
		if (lSpring == null)
			lSpring = go.AddComponent<SpringPanel>();
		lSpring.target = pos;
		lSpring.strength = strength;
		lSpring.onFinished = null;
		lSpring.enabled = true;
		return lSpring;
	}
}

/// <summary>Springs the local position to target over frames while enabled.</summary>
public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	protected void Update()
	{
		Vector3 lAfter = Vector3.Lerp(transform.localPosition, target, Mathf.Clamp01(strength * Time.unscaledDeltaTime));
		bool lDone = (target - lAfter).sqrMagnitude < 0.01f;
		transform.localPosition = lDone ? target : lAfter;
		if (lDone)
			enabled = false;
	}
}
