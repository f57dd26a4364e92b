/*
 * A marker whose Remove call destroys the whole GameObject it sits on, children included. Unity
 * carries out the destruction after the current update loop.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace BriviRix.Markers
{
	[AddComponentMenu("Marker/Remove")]
	[DisallowMultipleComponent]
	//-------------------------------------------------------
	/// Marker_Remove
	///
    /// A simple marker that flags itself to be removed
	//-------------------------------------------------------
    public class Marker_Remove : MonoBehaviour, IEventSystemHandler
    {
		//-------------------------------------------------------
		/// Remove
		/// 
		//-------------------------------------------------------
        public void Remove()
        {
            Destroy(gameObject);
        }
    }
}
