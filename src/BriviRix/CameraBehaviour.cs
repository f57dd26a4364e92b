using System;
using UnityEngine;

namespace BriviRix
{
    /// <summary>
    /// Base camera behaviour: supplies pose, FOV and projection values that the controller applies
    /// when switching in.
    /// </summary>
    public class CameraBehaviour : MonoBehaviour
    {
        #region Variables

        [SerializeField]
        [Tooltip("Is camera orthographic or perspective.")]
        protected bool m_Orthographic;

        [SerializeField]
        [Range(1, 179)]
        [Tooltip("Field of view for this camera, if camera is orthographic, this will be used as the Orthographic size.")]
        protected float m_FieldOfView = 60;

        [SerializeField]
        protected bool m_CameraActive = true;

        private bool m_FirstUse = true;

        #endregion

        #region Properties

        protected Vector3 m_InitPosition { get; private set; }
        protected Quaternion m_InitRotation { get; private set; }

        protected bool FirstUse { get { return m_FirstUse; } }

        public CameraController Controller { get; set; }

        public bool Active { get { return gameObject.activeInHierarchy; } }

        /// <summary>
        /// Scriptable FOV value for the camera (Access rather than using .Camera.FOV when dealing with Cameras as this my be dynamic).
        /// </summary>
        public virtual float FOV { get { return m_FieldOfView; } }

        /// <summary>
        /// Position to set the camera to when transitioning into this camera.
        /// </summary>
        public virtual Vector3 Position { get { return transform.position; } }

        /// <summary>
        /// Rotation to set the camera to when transitioning into this camera.
        /// </summary>
        public virtual Quaternion Rotation { get { return transform.rotation; } }

        /// <summary>
        /// Is the camera to be set to orthographic.
        /// </summary>
        public virtual bool Orthographic { get { return m_Orthographic; } }

        /// <summary>
        /// Custom orthographic value for the camera size.
        /// </summary>
        public virtual float OrthographicSize { get { return m_FieldOfView; } }

        #endregion

        #region Functions

        public virtual void InternalUpdate() { }

        /// <summary>
        /// The first call records the local pose; later calls restore it.
        /// </summary>
        public virtual void Reset()
        {
            if (m_FirstUse)
            {
                m_InitPosition = transform.localPosition;
                m_InitRotation = transform.localRotation;
                m_FirstUse = false;
            }
            else
            {
                transform.localPosition = m_InitPosition;
                transform.localRotation = m_InitRotation;
            }
        }

        public virtual void BeginUse()
        {
            gameObject.SetActive(true);
            // The controller camera is enabled or disabled per behaviour before the controller
            // switches to it.
            Controller.Camera.enabled = m_CameraActive;
            CameraController.Instance.BeginUse(this, true);
        }

        public virtual void EndUse()
        {
            gameObject.SetActive(false);
        }
        #endregion
    }
}
