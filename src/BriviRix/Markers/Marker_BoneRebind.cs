/*
 * Rebinds skinned meshes under this object to an avatar's skeleton by bone name. Rebind walks
 * every SkinnedMeshRenderer, inactive ones included, and swaps each bone and the root bone for the
 * first same-named transform under the avatar's armature root, keeping the old bone where none
 * matches or the slot is empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BriviRix.Markers
{
    /// <summary>
    /// A marker on a skinned mesh made for another armature: Rebind points the mesh's bones at the
    /// avatar's bones of the same name.
    /// </summary>
    [DisallowMultipleComponent, AddComponentMenu("Marker/Bone Rebind")]
    public class Marker_BoneRebind : MonoBehaviour, IEventSystemHandler
    {
        public void Rebind(Marker_PlayerAvatar lAvatar)
        {
            foreach (SkinnedMeshRenderer lRenderer in GetComponentsInChildren<SkinnedMeshRenderer>(true))
            {
                Transform[] lBones = lRenderer.bones;
                for (int i = 0; i < lBones.Length; i++)
                {
                    lBones[i] = FindBone(lAvatar.ArmatureRootBone, lBones[i] == null ? null : lBones[i].name) ?? lBones[i];
                }
                // Writing the edited array back is what hands the new bones to the renderer; the
                // root bone is set the same way just after.
                lRenderer.bones = lBones;
                lRenderer.rootBone = FindBone(lAvatar.ArmatureRootBone, lRenderer.rootBone == null ? null : lRenderer.rootBone.name) ?? lRenderer.rootBone;
            }
        }

        /// <summary>
        /// Depth-first, pre-order search. A null name yields null, a null start yields null, a name
        /// match returns the current transform, and otherwise children are tried in order with the
        /// first hit winning, so duplicate names resolve to the one met first.
        /// </summary>
        private static Transform FindBone(Transform lBone, string lName)
        {
            if (lBone == null || lName == null || lBone.name == lName)
            {
                return lName == null ? null : lBone;
            }
            foreach (Transform lChild in lBone)
            {
                Transform lFound = FindBone(lChild, lName);
                if (lFound != null)
                {
                    return lFound;
                }
            }
            return null;
        }
    }
}
