/*
 * Cycles a shared debug mode through the Config values from a MoonBug entry, and applies the
 * matching replacement shader to each camera that has this component. The mode is static, so every
 * instance sees the same value. Each instance remembers the mode it last applied and changes its
 * camera only when the shared mode differs, checked just before culling.
 */
using UnityEngine;

public class RenderDebug : MonoBehaviour
{
    public enum Config
    {
        None,
        Decal,
        Transparency,
        Overdraw,
        OverdrawAlpha,
        Depth,
    }

    /// <summary>
    /// Handle returned by MoonBug.AddFunction; it is passed back so the same entry's label can be
    /// rewritten.
    /// </summary>
    private static int s_MoonbugID = 0;
    private static Config s_Debug = Config.None;

    private Config m_Previous;
    private Camera m_Camera;

    [RuntimeInitializeOnLoadMethod]
    static void RegisterToMoonbug()
    {
        // The returned ID is stored so ToggleRender can relabel this entry with the new mode name.
        s_MoonbugID = MoonBug.AddFunction(-1, "Rendering: "+s_Debug.ToString(), ToggleRender);
    }

    static void ToggleRender()
    {
        Config[] configs = (Config[]) System.Enum.GetValues(typeof(Config));
        // Moves to the next value with wraparound: from Depth at index 5 the index becomes 6,
        // which equals Length, so None is chosen.
        int index = (System.Array.IndexOf(configs, s_Debug) + 1);
        s_Debug = (configs.Length == index) ? configs[0] : configs[index];

        MoonBug.AddFunction(s_MoonbugID, "Rendering: "+s_Debug.ToString(), ToggleRender);
    }

    void Awake()
    {
        RegisterToMoonbug();
        m_Previous = Config.None;
        m_Camera = GetComponent<Camera>();
    }

    void OnPreCull()
    {
        // Skips all work on frames where this camera already shows the current mode.
        if(s_Debug == m_Previous) return;
        if(m_Camera == null) return;

        switch (s_Debug)
        {
            case Config.None:
            {
                m_Camera.ResetReplacementShader();
                break;
            }
            case Config.Decal:
            {
                // Every case resets first, so a replacement set for the previous mode never stays
                // active.
                m_Camera.ResetReplacementShader();
                m_Camera.SetReplacementShader(Shader.Find("Hidden/FFRendering/Debug/Decal"), "FFDecal");
                break;
            }
            case Config.Transparency:
            {
                m_Camera.ResetReplacementShader();
                m_Camera.SetReplacementShader(Shader.Find("Hidden/FFRendering/Debug/Transparency"), "FFOverDraw");
                break;
            }
            case Config.Overdraw:
            {
                m_Camera.ResetReplacementShader();
                // An empty tag replaces the shader of every object, not only the tagged ones.
                m_Camera.SetReplacementShader(Shader.Find("Hidden/FFRendering/Debug/Overdraw"), string.Empty);
                break;
            }
            case Config.OverdrawAlpha:
            {
                m_Camera.ResetReplacementShader();
                m_Camera.SetReplacementShader(Shader.Find("Hidden/FFRendering/Debug/OverdrawAlpha"), "FFOverDraw");
                break;
            }
            case Config.Depth:
            {
                m_Camera.ResetReplacementShader();
                m_Camera.SetReplacementShader(Shader.Find("Hidden/FFRendering/Depth"), "FFDepthMap");
                break;
            }
        }

        // Recorded only after a non-null camera was updated, so a missing camera is tried again on
        // each frame.
        m_Previous = s_Debug;
    }
}
