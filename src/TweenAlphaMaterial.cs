/// <summary>
/// Tweens only the alpha channel of an assigned material's colour between from and to, leaving red,
/// green and blue as they are, and Begin starts the tween from the material's current alpha.
/// </summary>
[UnityEngine.AddComponentMenu("NGUI/Tween/Tween Alpha Materail")]
public class TweenAlphaMaterial : UITweener
{
    [UnityEngine.RangeAttribute(0f, 1f)]
    public float from = 1f;
    [UnityEngine.RangeAttribute(0f, 1f)]
    public float to = 1f;
    public UnityEngine.Material m_Material;

    bool mCached = false;
    void Cache()
    {
        mCached = true;
    }

    public float value
    {
        get
        {
            if (!mCached)
                Cache();
            // With no material assigned the tween reads as fully opaque and writes are ignored.
            return m_Material != null ? m_Material.color.a : 1f;
        }
        set
        {
            if (!mCached)
                Cache();
            if (m_Material != null)
            {
                UnityEngine.Color c = m_Material.color;
                c.a = value;
                m_Material.color = c;
            }
        }
    }
    override protected void OnUpdate(float factor, bool isFinished) { value = UnityEngine.Mathf.Lerp(from, to, factor); }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>

    static public TweenAlphaMaterial Begin(UnityEngine.GameObject go, float duration, float alpha)
    {
        TweenAlphaMaterial comp = UITweener.Begin<TweenAlphaMaterial>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;

        // A zero or negative duration jumps straight to the end value and disables the tween so it
        // does not keep running.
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
