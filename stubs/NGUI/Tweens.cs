// Stand-in for NGUI (UI library): UITweener and the tweens the game uses (position, scale, rotation, alpha, colour,
// fill). A tween runs on the engine's frame loop: after its delay, each Update moves the factor by delta time /
// duration, applies the value, and at the end of a Once tween disables itself and runs onFinished with
// UITweener.current set to it.
using System;
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

	public enum Style { Once, Loop, PingPong }

	/// <summary>The tween whose onFinished delegates are running.</summary>
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mForward = true;
	[NonSerialized] bool mStarted;
	[NonSerialized] float mDelayLeft;
	float mFactor;

	/// <summary>Factor change per second, negative when playing in reverse.</summary>
	public float amountPerDelta { get { return (mForward ? 1f : -1f) * (duration > 0f ? 1f / duration : 1000f); } }

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

	public Direction direction { get { return mForward ? Direction.Forward : Direction.Reverse; } }

	protected void Update()
	{
		float lDelta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= lDelta;
			if (mDelayLeft > 0f)
				return;
			lDelta = -mDelayLeft;
		}

		if (duration <= 0f)
			mFactor = mForward ? 1f : 0f;
		else
			mFactor += amountPerDelta * lDelta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f || mFactor < 0f)
				mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mForward = !mForward;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor - Mathf.Floor(-mFactor);
				mForward = !mForward;
			}
		}

		if (style == Style.Once && (mForward ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			UITweener lPrevious = current;
			current = this;
			try
			{
				EventDelegate.Execute(onFinished);
			}
			finally
			{
				current = lPrevious;
			}
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	/// <summary>Applies the value at the factor through the easing method and the animation curve.</summary>
	public void Sample(float factor, bool isFinished)
	{
		float lVal = Mathf.Clamp01(factor);
		if (method == Method.EaseIn)
			lVal = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - lVal));
		else if (method == Method.EaseOut)
			lVal = Mathf.Sin(0.5f * Mathf.PI * lVal);
		else if (method == Method.EaseInOut)
			lVal = 0.5f - 0.5f * Mathf.Cos(Mathf.PI * lVal);
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(lVal) : lVal, isFinished);
	}

	/// <summary>Plays from the current factor in the given direction, enabling the tween.</summary>
	public virtual void Play(bool forward)
	{
		mForward = forward;
		if (!enabled)
		{
			mStarted = false;
			enabled = true;
		}
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	/// <summary>Goes back to the start of the current direction (factor 0 forward, 1 in reverse) and applies it.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mForward ? 0f : 1f;
		Sample(mFactor, false);
	}

	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished ?? (onFinished = new List<EventDelegate>()), del); }

	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished ?? (onFinished = new List<EventDelegate>()), del); }

	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished ?? (onFinished = new List<EventDelegate>()), del); }

	/// <summary>Removes the delegate equal to the given one (same target and method).</summary>
	public void RemoveOnFinished(EventDelegate del) { EventDelegate.Remove(onFinished, del); }

	protected abstract void OnUpdate(float factor, bool isFinished);

	public virtual void SetStartToCurrentValue() { }

	public virtual void SetEndToCurrentValue() { }

	/// <summary>Gets or adds a T on the object and starts it afresh forward over the duration.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
			comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mForward = true;
		comp.mFactor = 0f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace;

	public Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

	public override void SetStartToCurrentValue() { from = value; }

	public override void SetEndToCurrentValue() { to = value; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

	public override void SetStartToCurrentValue() { from = value; }

	public override void SetEndToCurrentValue() { to = value; }
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Quaternion.Euler(new Vector3(Mathf.Lerp(from.x, to.x, factor), Mathf.Lerp(from.y, to.y, factor), Mathf.Lerp(from.z, to.z, factor)));
	}

	public override void SetStartToCurrentValue() { from = value.eulerAngles; }

	public override void SetEndToCurrentValue() { to = value.eulerAngles; }
}

/// <summary>Tweens the alpha of the UIRect (widget or panel) on the same object.</summary>
public class TweenAlpha : UITweener
{
	[Range(0f, 1f)] public float from = 1f;
	[Range(0f, 1f)] public float to = 1f;

	[NonSerialized] UIRect mRect;

	public float value
	{
		get { return Rect != null ? Rect.alpha : 1f; }
		set { if (Rect != null) Rect.alpha = value; }
	}

	UIRect Rect { get { return mRect != null ? mRect : (mRect = GetComponent<UIRect>()); } }

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	public override void SetStartToCurrentValue() { from = value; }

	public override void SetEndToCurrentValue() { to = value; }
}

/// <summary>Tweens the colour of the UIWidget on the same object.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	[NonSerialized] UIWidget mWidget;

	public Color value
	{
		get { return Widget != null ? Widget.color : Color.black; }
		set { if (Widget != null) Widget.color = value; }
	}

	UIWidget Widget { get { return mWidget != null ? mWidget : (mWidget = GetComponent<UIWidget>()); } }

	protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }

	public override void SetStartToCurrentValue() { from = value; }

	public override void SetEndToCurrentValue() { to = value; }
}

/// <summary>Tweens the fill amount of the sprite or texture on the same object.</summary>
public class TweenFill : UITweener
{
	[Range(0f, 1f)] public float from = 1f;
	[Range(0f, 1f)] public float to = 1f;

	[NonSerialized] UIBasicSprite mSprite;

	public float value
	{
		get { return Sprite != null ? Sprite.fillAmount : 1f; }
		set { if (Sprite != null) Sprite.fillAmount = value; }
	}

	UIBasicSprite Sprite { get { return mSprite != null ? mSprite : (mSprite = GetComponent<UIBasicSprite>()); } }

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	public override void SetStartToCurrentValue() { from = value; }

	public override void SetEndToCurrentValue() { to = value; }
}
