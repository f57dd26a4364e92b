/*
 * Renders the main camera into a low-resolution render texture while the menu camera is in use,
 * and an internal camera drawn after it shows that texture on a quad. The texture is built on the
 * first BeginUse and reused; EndUse sends the main camera back to the screen. SetNewAnchor moves
 * the camera to a given transform, and the anchor overload also passes its saturation to the
 * quad's material.
 */
using UnityEngine;

namespace BriviRix
{
    public class CameraBehaviour_Menu : CameraBehaviour
    {
        #region Variables

        [SerializeField]
        [Tooltip("Height of the texture to use for the background, width will calculate automatically.")]
        private int m_ResolutionHeight;

        [SerializeField]
        [Tooltip("Internal camera that renders the quad for the background.")]
        private Camera m_InternalCam;

        [SerializeField]
        [Tooltip("Renderer component for the quad that will display the background image.")]
        private MeshRenderer m_InternalPlane;

        [SerializeField]
        [Tooltip("Filter mode for the texture.")]
        private FilterMode m_FilterMode;

        private RenderTexture m_RenderTexture;

        #endregion
        #region Functions

        public override void BeginUse()
        {
            base.BeginUse();

            //Generate render texture if needed.
            if (m_RenderTexture == null)
            {
                // Width follows the controller camera's aspect at the fixed height, e.g. 360 high
                // at 16:9 gives 640 wide.
                int lNewHeight = Mathf.RoundToInt(m_ResolutionHeight * CameraController.Instance.Camera.aspect);
                // The third argument asks for a 16-bit depth buffer.
                m_RenderTexture = new RenderTexture(lNewHeight, m_ResolutionHeight, 16);
                m_RenderTexture.name = "CameraBehaviour_Menu_DownscaleTarget";
                m_RenderTexture.filterMode = m_FilterMode;
                m_RenderTexture.autoGenerateMips = false;
                m_RenderTexture.useMipMap = false;
            }

            Camera.main.targetTexture = m_RenderTexture;
            // One depth above the main camera so the quad renders after it.
            m_InternalCam.depth = Camera.main.depth + 1.0f;

            if (m_InternalPlane != null)
            {
                m_InternalPlane.material.mainTexture = m_RenderTexture;
            }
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
            if (m_InternalPlane != null)
            {
                m_InternalPlane.material.SetFloat("_Saturation", lAnchor.Saturation);
            }
        }

        #endregion
    }
}
