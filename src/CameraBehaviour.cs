/*
 * Holds the pose, field of view and projection mode that a CameraController reads while this
 * behaviour is in use, with virtual hooks for subclasses. BeginUse records the local pose on its
 * first call and activates the object, EndUse deactivates it, and Reset returns to the recorded
 * pose.
 */
using UnityEngine;

/// <summary>
/// A script of which determines the position/rotation/zoom of the CameraController while this camera behaviour is active.
/// </summary>
public class CameraBehaviour : MonoBehaviour
{
	[SerializeField, Tooltip("Is camera orthographic or perspective.")]
	protected bool m_Orthographic;
    [SerializeField, Range(1, 179), Tooltip("Field of view for this camera, if camera is orthographic, this will be used as the Orthographic size.")]
    protected float m_FieldOfView = 60;

	protected Vector3 m_InitPosition { get; private set; }
	protected Quaternion m_InitRotation { get; private set; }
	protected bool FirstUse { get { return m_FirstUse; } }

	public CameraController Controller { get; set; }
	/// <summary>
	/// Reports activeInHierarchy, so it is also false when a parent object is inactive.
	/// </summary>
	public bool Active { get { return gameObject.activeInHierarchy; } }
	public virtual float FOV { get { return m_FieldOfView; } }

	public virtual Vector3 Position { get { return transform.position; } }
	public virtual Quaternion Rotation { get { return transform.rotation; } }

	public virtual bool Orthographic { get { return m_Orthographic; } }
    public virtual float OrthographicSize { get { return m_FieldOfView; } }

    private bool m_FirstUse = true;

	public virtual void InternalUpdate()
    {
    }

	public virtual void Reset()
    {
		// Before the first BeginUse no pose has been recorded, so the call does nothing.
		if (!m_FirstUse)
		{
			transform.localPosition = m_InitPosition;
			transform.localRotation = m_InitRotation;
		}
    }

	public virtual void BeginUse()
    {
		// Only the first call records the pose, so later calls keep the original even after the
		// object has been moved.
		if (m_FirstUse)
        {
			m_InitPosition = transform.localPosition;
			m_InitRotation = transform.localRotation;
			m_FirstUse = false;
        }

        gameObject.SetActive(true);
    }

    public virtual void EndUse()
    {
        gameObject.SetActive(false);
    }
}
