/*
 * Scales a force-indicator element within an inspector range according to a force value, reduced
 * by a tier multiplier when a puck is given. SetForce rotates toward the force, adjusts the value,
 * then sets the local scale.
 */
using UnityEngine;


public class ForceDisplayScaler : MonoBehaviour, IForceDisplayElement
{
    //
    // Inspector Fields
    //
    [SerializeField]
    private Vector2 m_ScaleRange;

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

        // With no puck, the raw value drives the scale unchanged.
        if (lPuck != null)
        {
            //Calculate the tier for the current puck
            int lvl = Mathf.FloorToInt(lPuck.PuckLevel / 3f) + 1; // +1 to start at tier 1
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

            // Tier multipliers below 0.5 are raised to 0.5, so tiers 1 and 2 both halve lValue at
            // most.
            lValue *= Mathf.Clamp(m_Multiplyer, 0.5f, 1.0f);
           
        }

        // Mathf.Lerp clamps its factor to 0..1; with range (1, 3) and value 0.5 the factor is 2.
        Vector3 lScale = Vector3.one * Mathf.Lerp(m_ScaleRange.x, m_ScaleRange.y, lValue);
        // Only x and z follow the force, so range (1, 3) at 0.5 gives scale (2, 1, 2).
        lScale.y = 1;

        transform.localScale = lScale;
    }

    public void SetPosition(Vector3 lPosition)
    {
        transform.position = lPosition;
    }
}
