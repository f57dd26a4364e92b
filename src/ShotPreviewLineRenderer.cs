/*
 * Draws a fading preview line for a shot path. SetPoints thins the supplied points, shows the
 * object if it is hidden and writes the remaining points to the LineRenderer. It fades the line's
 * tint alpha in when at least two points remain and out otherwise. ShowPoints and Hide reset
 * visibility and the fade state between uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShotPreviewLineRenderer : MonoBehaviour
{
    [SerializeField] private LineRenderer lineRenderer;
    Material m_Material;
    private const string MATERIAL_COLOR_NAME = "_TintColor";

    Coroutine m_alphaTransitionIncrease;
    Coroutine m_alphaTransitionDecrease;

    /// <summary>
    /// The object starts hidden and is laid flat by the 90-degree X rotation. Reading
    /// lineRenderer.material gives this renderer its own material instance, so tint changes do not
    /// affect other renderers.
    /// </summary>
    private void Awake()
    {
        gameObject.SetActive(false);
        transform.eulerAngles = new Vector3(90, 0, 0);
        m_Material = lineRenderer.material;
    }

    public void SetColor(Gradient gradient)
    {
        lineRenderer.colorGradient = gradient;
    }

    /// <summary>
    /// Starts fully transparent and forgets both fade handles so the next SetPoints can start a
    /// fresh fade-in.
    /// </summary>
    public void ShowPoints()
    {
        gameObject.SetActive(true);
        Color color = m_Material.GetColor(MATERIAL_COLOR_NAME);
        color.a = 0;
        m_Material.SetColor(MATERIAL_COLOR_NAME, color);
        m_alphaTransitionIncrease = null;
        m_alphaTransitionDecrease = null;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        StopAllCoroutines();
    }

    public void SetPoints(List<Vector3> points)
    {
        RemoveUnnecessaryPoints(points);
        // Activation goes through ShowPoints, which resets alpha to 0, so a hidden preview always
        // fades in from transparent.
        if (!gameObject.activeInHierarchy)
        {
            ShowPoints();
        }
        if (points.Count > 1)
        {
            // A fade-in starts only if none is running; a running fade-out is stopped first so two
            // coroutines never write alpha at once.
            if(m_alphaTransitionIncrease == null)
            {
                if(m_alphaTransitionDecrease != null)
                {
                    StopCoroutine(m_alphaTransitionDecrease);
                    m_alphaTransitionDecrease = null;
                }
                if (gameObject.activeInHierarchy)
                {
                    m_alphaTransitionIncrease = StartCoroutine(AlphaTransition(0.5f , 1));
                }
            }
            if(lineRenderer.positionCount != points.Count)
            {
                lineRenderer.positionCount = points.Count;
            }
            lineRenderer.SetPositions(points.ToArray());
        }
        else
        {
            if(m_alphaTransitionDecrease == null)
            {
                if(m_alphaTransitionIncrease != null)
                {
                    StopCoroutine(m_alphaTransitionIncrease);
                    m_alphaTransitionIncrease = null;
                }
                if (gameObject.activeInHierarchy)
                {
                    m_alphaTransitionDecrease = StartCoroutine(AlphaTransition(0.1f , 0));
                }
            }
        }
    }

    IEnumerator AlphaTransition (float duration , float alphaTarget)
    {
        Color color = m_Material.GetColor(MATERIAL_COLOR_NAME);
        float startAlpha = color.a;
        float currentDuration = 0;
        while (currentDuration < duration)
        {
            currentDuration += Time.deltaTime;
            color.a = Mathf.Lerp(startAlpha, alphaTarget, currentDuration / duration);
            m_Material.SetColor(MATERIAL_COLOR_NAME, color);
            yield return null;
        }
        // Only the fade-in handle is cleared here, whichever direction ran. The fade-out handle
        // stays set until SetPoints starts a fade-in or ShowPoints runs.
        m_alphaTransitionIncrease = null;
    }

    /// <summary>
    /// Edits the caller's list in place, walking backwards so RemoveAt does not shift indices still
    /// to be visited. The first pass drops interior points that repeat the next point or lie on a
    /// nearly straight run, with a dot product above 0.95. For example, (0,0,0), (1,0,0), (2,0,0),
    /// (3,0,0) loses (2,0,0). Indices 0 and 1 are never removed, and lists shorter than four points
    /// skip the first pass.
    /// </summary>
    private void RemoveUnnecessaryPoints(List<Vector3> points)
    {
        for (int i = points.Count - 2; i > 1; i--)
        {
            Vector3 between1 = (points[i] - points[i - 1]).normalized;
            Vector3 between2 = (points[i + 1] - points[i]).normalized;
            if (points[i] == points[i + 1] || Vector3.Dot(between1, between2) > 0.95f)
            {
                points.RemoveAt(i);
            }
        }


        // The second pass drops any point from index 2 onward that lies closer than 0.85 to its
        // predecessor; this can remove the final point.
        for(int i = points.Count - 1; i > 1; i--)
        {
            if(Vector3.Distance(points[i], points[i-1]) < 0.85f)
            {
                points.RemoveAt(i);
            }
        }
    }
}
