/*
 * Exposes a saturation value set in the inspector, limited there to 0–1, and read-only at runtime.
 */
using UnityEngine;
using FFSettings;

public class UICameraAnchor : MonoBehaviour
{
    [SerializeField, Range(0.0f, 1.0f)]
    private float m_Saturation = 1.0f;
    public float Saturation
    {
        get { return m_Saturation; }
    }
}
