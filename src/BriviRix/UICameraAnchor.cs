/*
 * Holds a saturation value from 0 to 1, set in the inspector and read through Saturation.
 */
using UnityEngine;

namespace BriviRix
{
    public class UICameraAnchor : MonoBehaviour
    {
        [SerializeField]
        [Range(0f, 1.0f)]
        private float
            m_Saturation = 1.0f;
        public float Saturation
        {
            get
            {
                return m_Saturation;
            }
        }
    }
}
