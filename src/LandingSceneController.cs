/*
 * Runs once in the landing scene. It logs device memory, graphics and processor details, then
 * either shows the preallocation debug window or preallocates memory straight away, and finally
 * loads the scene chosen by m_NextScene. Awake caches the required PreAllocateComponent so that
 * Start can use it. On the debug path, the megabyte value chosen in the window is stored in player
 * prefs before moving on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text;

/// <summary>
///     Core landing scene entry point.
/// </summary>
[RequireComponent(typeof(PreAllocateComponent))]
public class LandingSceneController : MonoBehaviour
{
    /// <summary>
    /// Player prefs key under which the megabyte amount from the debug window is stored.
    /// </summary>
    public const string kPrefKey_PreAllocate = "PreAllocated.Megabytes";

    [SerializeField]
    private bool m_ShowDebugPreallocateMenu;

    [SerializeField]
    private ScenesEnum m_NextScene;

    private PreAllocateComponent m_PreAllocate;

    #region Unity

    private void Awake()
    {
        m_PreAllocate = GetComponent<PreAllocateComponent>();
    }

    private void Start()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("SystemInfo: ");
        sb.AppendLine(" systemMemorySize: " + SystemInfo.systemMemorySize);
        sb.AppendLine(" systemMemorySize: " + SystemInfo.systemMemorySize);
        sb.AppendLine(" graphicsMemorySize: " + SystemInfo.graphicsMemorySize);
        sb.AppendLine(" graphicsDeviceVersion: " + SystemInfo.graphicsDeviceVersion);
        sb.AppendLine(" graphicsShaderLevel: " + SystemInfo.graphicsShaderLevel);
        sb.AppendLine(" npotSupport: " + SystemInfo.npotSupport);
        sb.AppendLine(" graphicsDeviceType: " + SystemInfo.graphicsDeviceType);
        sb.AppendLine(" graphicsDeviceName: " + SystemInfo.graphicsDeviceName);
        sb.AppendLine(" graphicsDeviceVendor: " + SystemInfo.graphicsDeviceVendor);
        sb.AppendLine(" operatingSystem: " + SystemInfo.operatingSystem);
        sb.AppendLine(" processorCount: " + SystemInfo.processorCount);
        sb.AppendLine(" processorType: " + SystemInfo.processorType);
        Debug.Log(sb.ToString());

        if (m_ShowDebugPreallocateMenu)
        {
            // The next scene loads only from this callback, so the landing scene stays until the
            // window reports back.
            m_PreAllocate.ShowDebugWindow(
                () =>
                {
                    Debug.Log("Pre-allocated megabytes: " + m_PreAllocate.m_PreallocMegabytes);
                    PlayerPrefs.SetInt(kPrefKey_PreAllocate, m_PreAllocate.m_PreallocMegabytes);
                    LoadNextLevel();
                });
        }
        else
        {
            Debug.Log("Pre-allocated megabytes: " + m_PreAllocate.m_PreallocMegabytes);
            m_PreAllocate.Preallocate(true);
            LoadNextLevel();
        }
    }

    #endregion // Unity

    #region Internal

    private void LoadNextLevel()
    {
        // The enum's numeric value is used as the build index, so its values must follow the scene
        // order in the build settings.
        SceneManager.LoadScene((int)m_NextScene);
    }

    #endregion // Internal
}
