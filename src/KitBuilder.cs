/*
 * Builds a square kit texture on the GPU. The kit's base texture is copied into a new render
 * texture. Each layer's mask is then drawn through a material made from m_Shader, with the layer's
 * base and shade colours and the current output bound as _BaseTex. The result goes into a shared
 * working texture and is copied back. Each call returns a new texture, while the working texture
 * is created once and reused.
 */
using UnityEngine;
using System.Diagnostics;

public class KitBuilder : MonoBehaviour
{
    #region  Fields/Properties
    [SerializeField]
    #pragma warning disable
    private Shader m_Shader; //This is a warning with Assertions ON - It will Complain m_Shadder is not asigned.
    [SerializeField]
    private int m_TextureResolution;

    private Material m_Material;
    private RenderTexture m_Working;
    #endregion 
    #region Methods
    public RenderTexture GenerateKitTexture(KitDefinition lKit)
    {
        if (lKit.BaseTexture == null)
        {
            UnityEngine.Debug.LogError("Kit BaseTexture cannot be null. You must supply a base texture.");
            return null;
        }
        Stopwatch watch = new Stopwatch();
        watch.Start();

        // Sized m_TextureResolution on both sides, with no depth buffer.
        RenderTexture output = new RenderTexture(m_TextureResolution, m_TextureResolution, 0, RenderTextureFormat.ARGB32);
        output.filterMode = FilterMode.Bilinear;
        output.name = "KitBuilder_GeneratedTexture_" + lKit.name;

        if (m_Working == null)
        {
            m_Working = new RenderTexture(m_TextureResolution, m_TextureResolution, 0, RenderTextureFormat.ARGB32);
            m_Working.filterMode = FilterMode.Bilinear;
            m_Working.name = "KitBuilder_UtilityTexture";

        }
        // Apply base texture
        Graphics.Blit(lKit.BaseTexture, output);
        
        m_Material = new Material(m_Shader);
        int loops = 0;
        for (int i = 0; i < lKit.LayerCount; ++i)
        {
            loops++;
            BlitMask(ref m_Working, output, lKit[i].mask, lKit[i].baseColour, lKit[i].shadeColour);
            // The layer is drawn into m_Working while output is read, then copied back, so the
            // next layer samples the accumulated result.
            Graphics.Blit(m_Working, output);
        }

        watch.Stop();

        return output;
    }
    private void BlitMask(ref RenderTexture lTarget, RenderTexture lSource, Texture2D lMask, Color lBaseCol, Color lShadeCol)
    {
        

        // The active render texture and GL matrix are saved and restored, so the caller's render
        // state is unchanged after the blit.
        RenderTexture current = RenderTexture.active;
        RenderTexture.active = lTarget;

        GL.PushMatrix();
        GL.LoadOrtho();

        m_Material.SetColor("_Color", lBaseCol);
        m_Material.SetColor("_ColorShade", lShadeCol);
        m_Material.SetTexture("_BaseTex", lSource);
        Graphics.Blit(lMask, m_Material);

        GL.PopMatrix();

        RenderTexture.active = current;
    }
    #endregion 

}
