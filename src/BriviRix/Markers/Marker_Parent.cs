/*
 * Attaches this object to a named bone of an avatar's armature once, then removes itself.
 * TargetArmature looks the bone up with a depth-first search from the armature root, reparents the
 * object under it and resets its local transform. On a null avatar or a missing bone it logs an
 * error, leaves the object where it was and still removes the component.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace BriviRix.Markers
{
	[AddComponentMenu("Marker/Parent")]
	[DisallowMultipleComponent]
	public class Marker_Parent : MonoBehaviour, IEventSystemHandler
	{
		[SerializeField] private string m_TargetBoneName;
		

		public void TargetArmature(Marker_PlayerAvatar lAvatar)
		{
			if(!lAvatar)
			{
				Debug.LogError("[Marker_Parent] Cannot target bones in a null armature.");
				Destroy(this);
				return;
			}
			
			Transform targetTransform = SearchForBoneRecursive(lAvatar.ArmatureRootBone, m_TargetBoneName);
			if(!targetTransform)
			{
				Debug.LogError("[Marker_Parent] Could not fine named bone to target.");
				Destroy(this);
				return;
			}
            
            //Set the object to be a child of the target bone
            transform.parent = targetTransform;
            // Zero local position, identity rotation and unit scale put the object exactly on the
            // bone's pivot and give it the bone's world scale.
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
            
            //Destroy this marker now that we've set the parent
			Destroy(this);
		}
		

		//--------------------------------------------------------
		/// SearchForBoneRecursive()
		/// Recursively search through the bone structure for the given
		/// bone name
		//--------------------------------------------------------
		private Transform SearchForBoneRecursive(Transform lBone, string lName)
		{
			if(!lBone) return null;
			if(lBone.name == lName) return lBone;

	            foreach (Transform child in lBone)
				{
	                if (child == null) continue;

	                Transform returnTransform = SearchForBoneRecursive(child, lName);
	                if (returnTransform)  return returnTransform;
				}

			return null;
		}
	}
}
