/*
 * Drives the value of a progress bar on the same object, either a standard bar or a clipped one,
 * from one fraction to another over the tween's time. The bar components are looked up on first
 * access and then reused; reads prefer the standard bar, while writes go to both when both are
 * present.
 */
using UnityEngine;

/// <summary>
/// Tweens the value of a progress bar or a clipped progress bar on the same object.
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween Progress")]
public class TweenProgress : UITweener
{
    [UnityEngine.RangeAttribute(0f, 1f)]
    public float from = 1f;
    [UnityEngine.RangeAttribute(0f, 1f)]
    public float to = 1f;
    public bool m_Fixed = false;
    

    bool mCached = false;
    UIProgressBar m_ProgreeBar = null;
    ClippedProgressBar m_ClippedProgreeBar = null;

    void Cache()
    {        
        mCached = true;
        m_ProgreeBar = GetComponent <UIProgressBar>();
        m_ClippedProgreeBar = GetComponent<ClippedProgressBar>();
    }

    /// <summary>
    /// Tween's current value.
    /// </summary>

    public float value
    {
        get
        {
            if (!mCached) Cache();
			if (m_ProgreeBar != null)
			{
				return m_ProgreeBar.value;
			}
			else if (m_ClippedProgreeBar != null)
			{
				return m_ClippedProgreeBar.value;	
			}
			// With neither bar present the value reads as full.
			return 1f;
        }
        set
        {
            if (!mCached) Cache();
			if (m_ProgreeBar != null)
			{
                m_ProgreeBar.value = value;
			}
			if (m_ClippedProgreeBar != null)
			{
				m_ClippedProgreeBar.value = value;	
			}
        }
    }

    /// <summary>
    /// Tween the value.
    /// </summary>
    override protected void OnUpdate(float factor, bool isFinished)
    {
        if(!m_Fixed)
            value = Mathf.Lerp(from, to, factor); 
        else
        {
            // In fixed mode from is ignored and the bar follows the raw factor capped at to: with
            // to at 0.6, a factor of 0.3 gives 0.3, while a factor of 0.7 forces the tween factor
            // to 1 and holds the bar at 0.6.
            if (factor >= to)
                tweenFactor = 1;
            
                value = Mathf.Clamp(Mathf.Lerp(0f, 1f, factor), 0f, to);
        }
    }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>

    static public TweenProgress Begin(GameObject go, float duration, float alpha)
    {
        TweenProgress comp = UITweener.Begin<TweenProgress>(go, duration);
        // Starts from the bar's current value.
        comp.from = comp.value;
        comp.to = alpha;

        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    public override void SetStartToCurrentValue() { from = value; }

    public override void SetEndToCurrentValue() { to = value; }
}
