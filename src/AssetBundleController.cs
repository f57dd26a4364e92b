using UnityEngine;

public class AssetBundleController : MonoBehaviour
{
    #region Editor Bundles
    /// <summary>
    /// {0} in the editor URLs takes the bundle version or platform folder.
    /// </summary>
    [Header("Editor Bundles")]
    //Version number for asset bundles.
    public int m_EditorBundleVersion = 1;
    //Server path for OTA server to find editor-build bundles.
    public string m_EditorOTAServerURL = "http://ota.studio.example:8800/AssetBundles/Project/{0}";
    //Local path for PC to point to OTA server folder for editor-build bundles.
    public string m_EditorOTAUploadURL = @"\\buildserver.example/OTABuilds/AssetBundles/Project/{0}";

    #endregion

    #region Device Bundles
    //Server path for OTA server for device-build bundles.
    public string m_DeviceOTAServerURL = "http://ota.studio.example:8800/Publisher/Project/Dev/Build{0}/AssetBundles";
    #endregion

    void Awake()
    {
        
    }
}
