/*
 * Shows a shot's direction and charge through child display elements, a power-up effect and a
 * charge sound. SetForce is the main entry point. A zero percentage hides the elements and stops
 * the effect and sound. A non-zero percentage with a non-zero direction updates every element and,
 * in Normal mode, drives the effect and sound. The elements are looked up once, on first use.
 * Match end hides the display through the same zero-force path.
 */
using UnityEngine;
using FFBase;

public class ForceDisplay : MonoBehaviour 
{
    public enum eForceMode
    {
        Normal,
        Nudge
    }

    [SerializeField]
    [Tooltip("The power-up effect controller.")]
    private PuckPowerUpEffectController m_PowerUpEffectController;
    [SerializeField]
    [Tooltip("Child transform to rotate for direction.")]
    private Transform m_RotationTransform;
    [SerializeField]
    [Tooltip("Audio to use for the charge up effect when active.")]
    private IxmeZa.FFSoundMarker m_ChargeAudio;
    [SerializeField]
    private Transform m_PerspectiveFix;
    [SerializeField]
    private Vector3 m_CorrectionScale;

    private bool m_ChargeUpPlaying = false;
    private AudioSource m_ChargeSource;

    /// <summary>
    /// Holds the last percentage applied with a direction; calls that hide the display leave it
    /// unchanged.
    /// </summary>
    private float m_LastShotPercentage = 0;
    private float m_ScaleCap = 1f;
    private eForceMode m_Mode;

    /// <summary>
    /// Adds Time.deltaTime on each SetForce call with a positive percentage, so three calls at 0.02
    /// s give a pitch of 0.06. It drops back to zero at zero or below.
    /// </summary>
    private float m_ChargePitch = 0f;
    private IForceDisplayElement[] m_Elements;

    public float LastShotPercentage { get { return m_LastShotPercentage; } }
    
    private void Start()
    {
        SingletonMonoBehaviour<MatchController>.Instance.OnMatchEnded += Event_OnMatchEnded;
    }

    private void GetElements()
    {
        if (m_Elements == null)
        {
            // The true argument includes inactive children, so hidden elements can be shown again
            // later.
            m_Elements = GetComponentsInChildren<IForceDisplayElement>(true);
        }
    }

    public void Disable()
    {
        SetForce(Vector3.zero, 0f);
    }

    public void SetForce(Vector3 lDirection, float lScalePercentage, Puck lPuck = null)
    {
		if(lScalePercentage <= 0)
		{
			m_ChargePitch = 0;
		}
		else
		{
			m_ChargePitch+= Time.deltaTime;
		}
		
		GetElements();

        // Approximately treats tiny values as zero. The rotation transform is shrunk to a
        // thousandth of its size, not set to zero.
        if (Mathf.Approximately(lScalePercentage, 0f))
        {
            m_PowerUpEffectController.TryStop();
            m_RotationTransform.localScale = Vector3.one * 0.001f;
            SetChargeAudio(0f);

            for (int i = 0; i < m_Elements.Length; i++)
            {
                m_Elements[i].SetVisible(false);
            }

            return;
        }

        // A zero direction with a non-zero percentage changes nothing beyond the pitch.
        if (lDirection.magnitude > 0)
        {
            for (int i = 0; i < m_Elements.Length; i++)
            {
                m_Elements[i].SetVisible(true);

                if (lPuck != null)
                {
                    m_Elements[i].SetForce(lDirection, lScalePercentage, lPuck);
                }
                else
                {
                    m_Elements[i].SetForce(lDirection, lScalePercentage, null);
                }
            }

            m_LastShotPercentage = lScalePercentage;

            // Nudge mode skips the effect and sound, but the elements are still updated.
            if (m_Mode == eForceMode.Normal)
            {
                m_PowerUpEffectController.TryPlay();
                SetChargeAudio(lScalePercentage);
            }

            if (lPuck != null)
            {
                if (m_Mode == eForceMode.Normal)
                {
                    m_PowerUpEffectController.SetForcePercentage(lScalePercentage);
                    SetChargeAudio(lScalePercentage);
                }         
            }
            else
            {
                SetChargeAudio(0f);
            }
        }
    }

    public void MoveToTarget(Transform lTarget)
    {
        transform.position = lTarget.position;

        GetElements();

        for (int i = 0; i < m_Elements.Length; i++)
        {
            m_Elements[i].SetPosition(lTarget.position);
        }
    }

    /// <summary>
    /// The first non-zero call only starts the sound. Later calls set its volume to the percentage
    /// and its pitch to the accumulated charge time. A zero call stops the sound and drops its
    /// reference, so the next charge starts a new one.
    /// </summary>
    private void SetChargeAudio(float lVolume)
    {
        if (Mathf.Approximately(lVolume, 0f))
        {
            if (m_ChargeSource != null)
            {
                m_ChargeSource.Stop();
                m_ChargeSource = null;
            }
        }
        else if (m_ChargeSource == null)
        {
            m_ChargeSource = m_ChargeAudio.Play();
        }
        else
        {
            m_ChargeSource.volume = lVolume;
            m_ChargeSource.pitch = m_ChargePitch;
        }
    }

    public void SetMode(eForceMode lMode)
    {
        m_Mode = lMode;
    }

    private void Event_OnMatchEnded(MatchController lController)
    {
        SetForce(Vector3.zero, 0f);
    }   
}
