/*
 * Renders a depth image for each game camera that has an FFDepthMap component, and exposes it to
 * shaders as the global FFR_DepthTexture for that camera's frame. Every such camera shares one
 * hidden, disabled helper camera, created on demand. Before culling, the helper copies the game
 * camera and renders into a temporary half-float buffer with a replacement shader, and that buffer
 * is published globally. After the camera renders, the global is cleared and the buffer is
 * released, so each pre-cull's buffer is the one the matching post-render returns.
 */
using BrivaRo.Utils;
using UnityEngine;

public class DepthController
{
    /// <summary>
    /// Resolved once at load, so both callbacks address the global texture by integer ID instead of
    /// by name.
    /// </summary>
    private static int id_FFR_DepthTexture;

    private static RenderTexture s_TempRenderBuffer = null;
    private static Camera s_Camera = null;

    [RuntimeInitializeOnLoadMethod]
    static void RegisterCameraCallbacks()
    {
        CheckResources();
        id_FFR_DepthTexture = Shader.PropertyToID("FFR_DepthTexture");
        // Removing before adding leaves a single subscription even if this runs more than once.
        Camera.onPreCull -= Callback_OnPreCull;
        Camera.onPreCull += Callback_OnPreCull;

        Camera.onPostRender -= Callback_OnPostRender;
        Camera.onPostRender += Callback_OnPostRender;
    }

    private static void CheckResources()
    {
        if(s_Camera == null)
        {
            GameObject gameObject = new GameObject ("FFDepthMapCamera");
            gameObject.transform.position = Vector3.zero;
            gameObject.transform.rotation = Quaternion.identity;
            gameObject.transform.localScale = Vector3.zero;
            gameObject.AddComponent<DontDestoryOnLoad>();
            gameObject.hideFlags = HideFlags.HideAndDontSave | HideFlags.HideInInspector;
            s_Camera = gameObject.AddComponent<Camera>();
            s_Camera.enabled = false;
            s_Camera.clearFlags = CameraClearFlags.SolidColor;
            // White is the far-depth clear value; the per-frame setup below sets it again after
            // CopyFrom.
            s_Camera.backgroundColor = new Color(1, 1, 1, 1);// Camera.Clear(1f) from RenderZDepth, farthest point away is Z=1
        }
    }

    private static void Callback_OnPreCull(Camera lCamera)
    {
        if(lCamera.cameraType != CameraType.Game)
            return;

        if(lCamera.GetComponent<FFDepthMap>() == null)
            return;

        CheckResources();

        // Matches the game camera's pixel size and has a 16-bit depth buffer; RHalf stores one
        // half-precision channel per pixel.
        s_TempRenderBuffer = RenderTexture.GetTemporary (lCamera.pixelWidth, lCamera.pixelHeight, 16, RenderTextureFormat.RHalf);

        s_Camera.CopyFrom(lCamera);
        // CopyFrom overwrites enabled, clear flags and background colour, so they are set again
        // here; the helper stays disabled so it draws only through the explicit call below.
        s_Camera.enabled = false;
        s_Camera.clearFlags = CameraClearFlags.SolidColor;
        s_Camera.backgroundColor = new Color(1, 1, 1, 1);
        s_Camera.targetTexture = s_TempRenderBuffer;

        // With a replacement tag, objects whose shaders lack an FFDepthMap tag are not drawn in
        // this pass.
        s_Camera.RenderWithShader(Shader.Find("Hidden/FFRendering/Depth"), "FFDepthMap");
        s_Camera.targetTexture = null;

        Shader.SetGlobalTexture(id_FFR_DepthTexture, s_TempRenderBuffer);
    }

    private static void Callback_OnPostRender(Camera lCamera)
    {
        if(lCamera.cameraType != CameraType.Game)
            return;

        if(lCamera.GetComponent<FFDepthMap>() == null)
            return;

        // Cleared before release so the global no longer points at a texture that has gone back to
        // the temporary pool.
        Shader.SetGlobalTexture(id_FFR_DepthTexture,null);

        RenderTexture.ReleaseTemporary (s_TempRenderBuffer);
        s_TempRenderBuffer = null;
    }
}
