/*
 * Renders a low-resolution sky image for each game camera that has FFSkybox, and exposes it to
 * shaders as the global FFR_FogTexture for that camera's frame. The singleton holds one instance
 * of the sky prefab. A shared hidden camera at the origin renders only the FFSkybox layer, taking
 * the game camera's rotation and projection but not its position, so the sky follows where the
 * camera looks. The static pre-cull callback allocates a temporary buffer, has the singleton
 * render into it and publishes it. The post-render callback clears the global and releases the
 * buffer.
 */
using BrivaRo.Utils;
using System;
using UnityEngine;

public class SkyboxController : SingletonMonoBehaviour<SkyboxController>
{
    private static int id_FFR_FogTexture;

    private static RenderTexture s_TempRenderBuffer = null;
    private static Camera s_Camera = null;


    [SerializeField]
    private GameObject m_SkyPrefab = null;

    private GameObject m_PrefabInstance = null;

    
    public GameObject SkyPrefab
    {
        get { return m_SkyPrefab; }
        set
        {
            // Assigning the prefab that is already set does nothing, so the existing instance is
            // kept.
            if (m_SkyPrefab == value)
                return;
            m_SkyPrefab = value;

            // Any previous instance is destroyed before the new prefab is created, so this
            // controller holds at most one sky object.
            if (m_PrefabInstance != null)
            {
                GameObject.Destroy(m_PrefabInstance);
                m_PrefabInstance = null;
            }
            if(m_SkyPrefab != null)
            {
                m_PrefabInstance = GameObject.Instantiate(m_SkyPrefab);
                m_PrefabInstance.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
                // The instance has no parent, so these local values are also its world placement.
                m_PrefabInstance.transform.localPosition = Vector3.zero;
                m_PrefabInstance.transform.localRotation = Quaternion.identity;
                m_PrefabInstance.transform.localScale = Vector3.one;
            }
        }
    }


    void Awake()
    {
        // Make sure the singleton is created
        base.Awake();

        id_FFR_FogTexture = Shader.PropertyToID("FFR_FogTexture");

        // Routes the serialized prefab through the setter; setting null first gets past the
        // same-value check so that the instance is actually created.
        GameObject go = SkyPrefab;
        SkyPrefab = null;
        SkyPrefab = go;
    }

    void Start()
    {
        CheckResources();
    }
    private static void CheckResources()
    {
        // Created once and then shared by all game cameras.
        if (s_Camera != null)
            return; 

        GameObject cameraObject = new GameObject("FFSkyboxCamera");
        cameraObject.transform.position = Vector3.zero;
        cameraObject.transform.rotation = Quaternion.identity;
        cameraObject.transform.localScale = Vector3.zero;
        cameraObject.AddComponent<DontDestoryOnLoad>();
        cameraObject.hideFlags = HideFlags.HideAndDontSave | HideFlags.HideInInspector;
        s_Camera = cameraObject.AddComponent<Camera>();
        s_Camera.enabled = false;
        s_Camera.clearFlags = CameraClearFlags.SolidColor;
        s_Camera.backgroundColor = new Color(0, 0, 0, 0);
        s_Camera.useOcclusionCulling = false;
        s_Camera.nearClipPlane = 1f;
        s_Camera.farClipPlane = 1000f;
        // The helper renders only objects on the FFSkybox layer.
        s_Camera.cullingMask = 1 << LayerMask.NameToLayer("FFSkybox");
    }


    [RuntimeInitializeOnLoadMethod]
    static void RegisterCameraRenderCallback()
    {
        Camera.onPreCull -= Callback_OnPreCull;
        Camera.onPreCull += Callback_OnPreCull;

        Camera.onPostRender -= Callback_OnPostRender;
        Camera.onPostRender += Callback_OnPostRender;
    }

    private static void Callback_OnPreCull(Camera lCamera)
    {
        if(lCamera.cameraType != CameraType.Game)
            return;

        if(lCamera.GetComponent<FFSkybox>() == null)
            return;

        // One eighth of the camera's size, at least 32 per side: 1920x1080 gives 240x135, and
        // 200x100 gives 32x32.
        int width = Math.Max(32, lCamera.pixelWidth/8);
        int height = Math.Max(32,lCamera.pixelHeight/8);
        s_TempRenderBuffer = RenderTexture.GetTemporary (width, height, 16, RenderTextureFormat.ARGB32,RenderTextureReadWrite.Default);

        // render skybox for this camera to FFR_FogTexture
        SingletonMonoBehaviour<SkyboxController>.Instance.RenderSkyboxForCamera(lCamera, s_TempRenderBuffer);
        Shader.SetGlobalTexture(id_FFR_FogTexture, s_TempRenderBuffer);
    }

    private static void Callback_OnPostRender(Camera lCamera)
    {
        if(lCamera.cameraType != CameraType.Game)
            return;

        if(lCamera.GetComponent<FFSkybox>() == null)
            return;

        // Cleared before release so shaders no longer reference a pooled texture.
        Shader.SetGlobalTexture(id_FFR_FogTexture,null);

        RenderTexture.ReleaseTemporary (s_TempRenderBuffer);
        s_TempRenderBuffer = null;
    }

    
    private void RenderSkyboxForCamera(Camera lCamera, RenderTexture lTarget)
    {
        // Logs the error and returns without rendering, so the target keeps its old contents.
        if (lCamera == null)
        {
            Debug.LogError("Requested skybox render for null camera.");
            return;
        }
        CheckResources();

        // step one : clone the render-from camera every-frame
        s_Camera.transform.position = Vector3.zero;
        s_Camera.transform.localScale = Vector3.one;
        // Position is reset to the origin and only rotation is copied, so the sky changes with
        // view direction but not with camera movement.
        s_Camera.transform.rotation = lCamera.transform.rotation;
        s_Camera.depthTextureMode = DepthTextureMode.None;
        s_Camera.orthographic = lCamera.orthographic;
        // Both projection values are copied; the orthographic flag decides which of them takes
        // effect.
        s_Camera.fieldOfView = lCamera.fieldOfView;
        s_Camera.orthographicSize = lCamera.orthographicSize;
            
            // just re-render the damned thing
        s_Camera.targetTexture = lTarget;
        // Render draws one frame into the target even though the helper camera is disabled.
        s_Camera.Render();
        s_Camera.targetTexture = null;

    }

}
