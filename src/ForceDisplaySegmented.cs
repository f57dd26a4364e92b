/*
 * Shows force as a row of segment objects, activating a leading run of them whose length grows
 * with the force value. SetForce rotates toward the force, computes how many segments to light,
 * capping the count by puck tier when a puck is given, then switches each segment on or off.
 */
using UnityEngine;


public class ForceDisplaySegmented : MonoBehaviour, IForceDisplayElement
{
    //
    // Inspector Fields
    //
    [SerializeField]
    private GameObject[] m_Segments;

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

        // Without a puck the count scales with the whole array: 10 segments at 0.35 lights
        // floor(3.5) = 3, and values of 1 or more light all.
        int lIndex = Mathf.FloorToInt(m_Segments.Length * lValue);

        if (lPuck != null)
        {
            int lMaxIndex = 0;

             //Calculate the tier for the current puck
            int lvl = Mathf.FloorToInt(lPuck.PuckLevel / 3f) + 1; // +1 to start at tier 1
            lvl = Mathf.Clamp(lvl, 1, 5);

            // Tiers 1-4 use fixed caps of 2-5 segments whatever the array length; only tier 5
            // allows every segment.
            switch (lvl) {
                case 1:
                    lMaxIndex = 2;
                break;
                case 2: 
                    lMaxIndex = 3;
                break;
                case 3: 
                    lMaxIndex = 4;
                break;
                case 4:
                    lMaxIndex = 5;
                break;
                case 5:
                    lMaxIndex = m_Segments.Length;
                break;
                default:
                break;
            }
           

            if (lvl < 2) {
                //if it's level one, use a fixed maximum of two segments
                int lMax = 2;
                // Tier 1 maps the value onto two segments, so 0.6 lights one and 1.0 lights two.
                lIndex = Mathf.FloorToInt(lMax * lValue);

                lIndex = Mathf.Clamp(lIndex, 0, lMaxIndex);

            

            }else {
              
                // Higher tiers spread the value over their cap: tier 3 at 0.6 gives floor(4 × 0.6)
                // = 2 segments.
                lIndex = Mathf.FloorToInt(lMaxIndex * lValue);

                lIndex = Mathf.Clamp(lIndex, 0, lMaxIndex);
            }
          

        }
       
        // Segments before lIndex are active and the rest inactive, so an index of 0 hides all of
        // them.
        for (int i = 0; i < m_Segments.Length; ++i)
        {
            m_Segments[i].SetActive(i < lIndex);
        }
    }

    public void SetPosition(Vector3 lPosition)
    {
        transform.position = lPosition;
    }
}
