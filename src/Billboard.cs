/*
 * Turns an object to face the same way as a camera. It uses the main camera when none is set and
 * retries every frame until one exists, and it tells subclasses through OnCameraSet.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class Billboard : MonoBehaviour
{
    [SerializeField]
    [FormerlySerializedAs("cam")]
    public Camera m_Cam;

    protected void Awake()
    {
        if (m_Cam == null)
        {
            m_Cam = Camera.main;
        }

        if (m_Cam != null)
        {
            OnCameraSet();
        }
    }

    protected virtual void Update()
    {
        if (m_Cam == null)
        {
            m_Cam = Camera.main;

            if (m_Cam != null)
            {
                OnCameraSet();
            }

            return;
        }


        // Aiming forward along the camera's back vector and up along its up vector keeps the
        // object parallel to the view plane instead of pointed at the camera's position.
        this.transform.LookAt(this.transform.position + m_Cam.transform.rotation * Vector3.back,
            m_Cam.transform.rotation * Vector3.up);
    }
    
    protected virtual void OnCameraSet()
    {        
    }
}
