/*
 * Scrolls a material's main texture, and optionally its bump map, by sampling two curves over a
 * looping period. Awake picks the renderer's material if none is assigned. Each Update samples
 * both curves, advances the timer and writes one offset to the material.
 */
using UnityEngine;

public class AnimateUVs : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve  m_OffsetX;
    [SerializeField]
    private AnimationCurve  m_OffsetY;
    [SerializeField]
    private float           m_OffsetTime;
    [SerializeField]
    private bool            m_UseBumpMap;
    [SerializeField]
    [Tooltip("Optional. If not provided it will find one from any Renderer on this gameobject")]
    private Material        m_TargetMaterial;

    private float           m_Timer;


    private void Awake()
    {
        if (m_TargetMaterial == null)
        {
            m_TargetMaterial = GetComponent<Renderer>().material;
        }
    }

    private void Update()
    {
        // The curves are sampled before the timer advances, so each frame shows the position
        // reached by the previous frame.
        float lCurvePosition = m_Timer / m_OffsetTime;

        Vector2 lOffsetCandidate = new Vector2(_EvaluateAndWrap(m_OffsetX, lCurvePosition), _EvaluateAndWrap(m_OffsetY, lCurvePosition));

        m_Timer += Time.deltaTime;
        if (m_Timer > m_OffsetTime)
        {
            // Subtracting the period instead of zeroing keeps the overshoot: with a period of 2, a
            // timer of 1.5 plus 0.7 becomes 2.2 and wraps to 0.2.
            m_Timer -= m_OffsetTime;
        }

        m_TargetMaterial.SetTextureOffset("_MainTex", lOffsetCandidate);

        if (m_UseBumpMap)
        {
            m_TargetMaterial.SetTextureOffset("_BumpMap", lOffsetCandidate);
        }
    }

    private float _EvaluateAndWrap(AnimationCurve lCurve, float lTime)
    {
        float lPosition = lCurve.Evaluate(lTime);

        // A single step of one pulls values just outside -1..1 back in: 1.5 becomes 0.5 and -1.5
        // becomes -0.5, but 2.5 only becomes 1.5.
        if (lPosition < -1.0f)
        {
            ++lPosition;
        }
        
        if (lPosition > 1.0f)
        {
            --lPosition;
        }

        return lPosition;
    }
}
