/*
 * Blinks by moving a material's texture offset between an open frame and a closed frame. A
 * countdown alternates between a fixed closed time and a random open time. Nothing changes on
 * screen until SetMaterial supplies the material.
 */
using UnityEngine;

public class Blinker : MonoBehaviour
{
    [SerializeField]
    [Tooltip("How long the blink lasts.")]
    private float m_BlinkDuration;
    [SerializeField]
    [Tooltip("How long to wait until the next blink (Random between X and Y)")]
    private Vector2 m_BlinkDelayRange;
    [SerializeField]
    private int m_TotalEyeFrames;

    private Material m_Material;
    private bool m_Blinking;
    private float m_BlinkerCounter;
    
    public void LateUpdate()
    {
        m_BlinkerCounter -= Time.deltaTime;

        // The counter starts at zero, so the first LateUpdate closes the eyes at once.
        if (m_BlinkerCounter <= 0f)
        {
            if (m_Blinking)
            {
                OpenEyes();
            }
            else
            {
                CloseEyes();
            }
        }
    }

    public void SetMaterial(Material lMaterial)
    {
        m_Material = lMaterial;
        OpenEyes();
    }

    private void _SetEyesFrame(int lFrame)
    {
        if (m_Material != null)
        {
            // Frames are stacked vertically, so with 4 eye frames, frame 1 shifts the texture up
            // by 0.25.
            m_Material.SetTextureOffset("_MainTex", Vector2.up * (lFrame * (1.0f / m_TotalEyeFrames)));
        }
    }

    private void OpenEyes()
    {
        _SetEyesFrame(0);
        m_Blinking = false;
        m_BlinkerCounter = Random.Range(m_BlinkDelayRange.x, m_BlinkDelayRange.y);
    }
    
    private void CloseEyes()
    {
        _SetEyesFrame(1);
        m_Blinking = true;
        m_BlinkerCounter = m_BlinkDuration;
    }
}
