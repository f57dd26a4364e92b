/*
 * Places a force-indicator element between two inspector offsets according to a force value,
 * scaled down for lower-tier pucks. SetForce turns the object toward the force, maps the puck's
 * tier to a multiplier stored in a field, then moves the local position.
 */
using UnityEngine;

public class ForceDisplayOffset : MonoBehaviour, IForceDisplayElement
{
    //
    // Inspector Fields
    //
    [SerializeField]
    private Vector3 m_OffsetMin;

    [SerializeField]
    private Vector3 m_OffsetMax;

    private const float m_TIERFOURMULTIPLYER = 0.225f;
    private float m_Multiplyer;

    //
    // Required Implementations
    //
    public void SetVisible(bool lVisible)
    {
        if (gameObject.activeInHierarchy != lVisible)
        {
            gameObject.SetActive(lVisible);
        }
    }

    public void SetForce(Vector3 lDirection, float lValue, Puck lPuck = null)
    {
        transform.rotation = Quaternion.LookRotation(lDirection, Vector3.up);

        if (lPuck != null)
        {
            //Calculate the tier for the current puck
            int lvl = Mathf.FloorToInt(lPuck.PuckLevel / 3f) + 1; // +1 to start at tier 1
            // Levels 0-2 give tier 1, 3-5 tier 2 and so on; the clamp keeps tiers 1-5, so level 12
            // and above is tier 5.
            lvl = Mathf.Clamp(lvl, 1, 5);

            switch (lvl)
            {
                case 1:
                    m_Multiplyer = 0.25f;
                    break;
                case 2:
                    m_Multiplyer = 0.65f;
                    break;
                case 3:
                    m_Multiplyer = 0.75f;
                    break;
                case 4:
                    m_Multiplyer = 0.9f;
                    break;
                case 5:
                    m_Multiplyer = 1f;
                    break;
                default:
                    break;
            }

            // The clamp lifts tier 1's 0.25 to 0.5, so a value of 0.8 on a level-1 puck becomes
            // 0.4 rather than 0.2.
            lValue *= Mathf.Clamp(m_Multiplyer, 0.5f, 1.0f);
           
        }

        // Vector3.Lerp clamps its factor to 0..1, so larger values stop at m_OffsetMax.
        transform.localPosition = Vector3.Lerp(m_OffsetMin, m_OffsetMax, lValue);
    }

    public void SetPosition(Vector3 lPosition)
    {
        transform.position = lPosition;
    }
}
