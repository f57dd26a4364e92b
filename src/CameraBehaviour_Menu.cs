/*
 * Redirects the main camera into a low-resolution render texture that an internal camera shows on
 * a quad, so the menu background can be drawn through a material effect. The texture is made on
 * the first BeginUse and reused after that; EndUse returns the main camera's output to the screen.
 */
using UnityEngine;

/// <summary>
/// A behaviour for the menu where the background is rendered from a slightly different camera positions and passed through an effect.
/// Used for the background of 'fisheye lens' and 'blurred background' style menus.
/// </summary>
public class CameraBehaviour_Menu : CameraBehaviour
{
	[SerializeField, Tooltip("Height of the texture to use for the background, width will calculate automatically.")]
    private int m_ResolutionHeight;
	[SerializeField, Tooltip("Internal camera that renders the quad for the background.")]
	private Camera m_InternalCam;
	[SerializeField, Tooltip("Renderer component for the quad that will display the background image.")]
    private MeshRenderer m_InternalPlane;
	[SerializeField, Tooltip("Filter mode for the texture.")]
	private FilterMode m_FilterMode;

	private RenderTexture m_RenderTexture;

	public override void BeginUse()
	{
		base.BeginUse();

		if (m_RenderTexture == null)
		{
			// Width follows the camera aspect, so height 360 at 16:9 gives 640; the 16 is the
			// depth-buffer bit count.
			m_RenderTexture = new RenderTexture(Mathf.RoundToInt(m_ResolutionHeight * SingletonMonoBehaviour<CameraController>.Instance.Camera.aspect), m_ResolutionHeight, 16);
			m_RenderTexture.name = "CameraBehaviour_Menu_DownscaleTarget";
            m_RenderTexture.filterMode = m_FilterMode; 
            m_RenderTexture.autoGenerateMips = false;
            m_RenderTexture.useMipMap = false;
		}

		Camera.main.targetTexture = m_RenderTexture;
		// One above the main camera's depth so the internal camera renders after it.
		m_InternalCam.depth = Camera.main.depth + 1;

		if (m_InternalPlane != null)
			m_InternalPlane.material.mainTexture = m_RenderTexture;
	}

	public override void EndUse()
	{
		base.EndUse();
		Camera.main.targetTexture = null;
	}

	public void SetNewAnchor(Transform lTransform)
    {
		transform.position = lTransform.position;
		transform.rotation = lTransform.rotation;
    }
	public void SetNewAnchor(UICameraAnchor lAnchor)
	{
		SetNewAnchor(lAnchor.transform);

        // Besides the pose, the anchor's saturation is passed to the quad material's _Saturation
        // property.
        if (m_InternalPlane != null)
			m_InternalPlane.material.SetFloat("_Saturation", lAnchor.Saturation);
    }
}
