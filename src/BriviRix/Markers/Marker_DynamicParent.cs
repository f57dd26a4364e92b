/*
 * Keeps this object glued to a named bone of an avatar's armature every frame. TargetArmature
 * records the avatar. LateUpdate finds the bone by name with a depth-first search from the
 * armature root, then copies the bone's world position and rotation onto this object. The object
 * is never reparented, so it keeps its own parent and scale. An avatar must be set before
 * LateUpdate runs a search.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace BriviRix.Markers
{
	[AddComponentMenu("Marker/Dynamic Parent")]
	[DisallowMultipleComponent]
	public class Marker_DynamicParent : MonoBehaviour, IEventSystemHandler
	{
		[SerializeField] private string m_TargetBoneName;
		
		private Marker_PlayerAvatar m_Avatar;
		private string m_CurrentBoneName;
		private Transform m_TargetBoneTransform;
	
		public void TargetArmature(Marker_PlayerAvatar lAvatar)
		{
		    // Targeting the same avatar again does nothing. A new avatar clears the cached name so
		    // that LateUpdate's name check can see a mismatch and search again.
		    if (lAvatar == m_Avatar) return;

		    m_Avatar = lAvatar;
            m_CurrentBoneName = null; //null this out to force an update in the LateUpdate loop
		}


		private void LateUpdate()
		{
            //If the target bone transform is stale, recalculate it
            if (m_TargetBoneName != m_CurrentBoneName)
            {
                m_TargetBoneTransform = SearchForBoneRecursive(m_Avatar.ArmatureRootBone, m_TargetBoneName);
            }
			
            // When no bone is found, the object stays where it is for this frame.
            if (!m_TargetBoneTransform) return;

            transform.position = m_TargetBoneTransform.position;
            transform.rotation = m_TargetBoneTransform.rotation;
		}
		
		
		//--------------------------------------------------------
		/// SearchForBoneRecursive()
		/// Recursevely search through the bone structure for the given
		/// bone name
		//--------------------------------------------------------
		private Transform SearchForBoneRecursive(Transform lBone, string lName)
		{
            if (!lBone) return null;
            if (lBone.name == lName) return lBone;
			

            foreach (Transform child in lBone)
			{
                if (child == null) continue;

                var returnTransform = SearchForBoneRecursive(child, lName);
                if (returnTransform) return returnTransform;
			}

			return null;
		}
    }
}
