/*
 * Shows a force as an oriented, colored marker: SetForce turns the object to face the force
 * direction and tints its renderers with a color sampled from a gradient by the force value.
 * SetPosition moves it, and SetVisible shows or hides the whole GameObject.
 */
using UnityEngine;

public class ForceDisplayTint : MonoBehaviour, IForceDisplayElement
{
    [SerializeField]
    private Gradient m_Tint;
    [SerializeField]
    private MeshRenderer[] m_Renderers;

    private MaterialPropertyBlock m_MatProp = null;
    private int m_ColorID;


    public void SetVisible(bool lVisible)
    {
        // Compares first, so repeated calls with the same value do nothing.
        if (gameObject.activeInHierarchy != lVisible)
        {
            gameObject.SetActive(lVisible);
        }
    }

    public void SetForce(Vector3 lDirection, float lValue, Puck lPuck = null)
    {
        // Points the object's forward axis along the force, keeping its up side toward world up.
        transform.rotation = Quaternion.LookRotation(lDirection, Vector3.up);

        if (m_Renderers != null)
        {
            if (m_MatProp == null)
            {
                m_MatProp = new MaterialPropertyBlock();
                m_MatProp.Clear();
                m_ColorID = Shader.PropertyToID("_Color");
            }

            // The force value picks a point on the gradient, with 0 at its start and 1 at its end.
            Color lColor = m_Tint.Evaluate(lValue);

            for (int i = 0; i < m_Renderers.Length; i++)
            {
                // Empty array slots are skipped rather than throwing.
                if (m_Renderers[i] == null || m_Renderers[i].material == null)
                {
                    continue;
                }
                // Reading material gives each renderer its own material copy, so the tint leaves
                // other objects that share the asset unchanged.
                m_Renderers[i].material.color = lColor;
            }
        }
    }

    public void SetPosition(Vector3 lPosition)
    {
        transform.position = lPosition;
    }
}
