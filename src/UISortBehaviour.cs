/*
 * Keeps child renderers drawn just behind or just in front of a UI widget by setting their
 * material render queue to one less or one more than the widget's draw call queue, reapplied in
 * every LateUpdate.
 */
using UnityEngine;

public class UISortBehaviour : MonoBehaviour
{
    public enum eRenderType
    {
        IN_FRONT_OF_WIDGET,
        BEHIND_WIDGET
    }

    [SerializeField]
    [Tooltip("UIWidget to render behind/in-front")]
    private UIWidget m_Widget;

    [SerializeField]
    [Tooltip("Render in front or behind the widget?")]
    private eRenderType m_RenderType;

    [System.NonSerialized]
    private Renderer[] m_Renderers; // Get the renderers by default for simple populate.

    private void Awake()
    {
        // Renderers are cached once, so children added later are not sorted.
        m_Renderers = GetComponentsInChildren<Renderer>();
    }

    private void LateUpdate()
    {
        SetRenderQueues();
    }

    private void SetRenderQueues()
    {
        if (m_Widget != null && m_Widget.drawCall != null &&
            m_Renderers != null && m_Renderers.Length > 0)
        {
            // A draw call queue of 3000 gives 2999 behind the widget and 3001 in front.
            int index = m_Widget.drawCall.renderQueue;
            switch (m_RenderType)
            {
                case eRenderType.BEHIND_WIDGET:
                {
                    --index;
                }
                    break;
                case eRenderType.IN_FRONT_OF_WIDGET:
                {
                    ++index;
                }
                    break;
            }

            foreach (Renderer renderer in m_Renderers)
            {
                renderer.sortingOrder = 0;
                // In Unity, reading materials gives this renderer its own instances, so shared
                // materials keep their queue.
                foreach (Material mat in renderer.materials)
                {
                    mat.renderQueue = index;
                }
            }
        }
    }
}
