using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace BriviRix.Markers
{
    /// <summary>
    /// Merge checks the root names first, so calling it on a mismatched armature only logs and
    /// leaves both armatures unchanged.
    /// </summary>
    [DisallowMultipleComponent, AddComponentMenu("Marker/Merge Armature")]
	//--------------------------------------------------------
	/// MarkerMergeArmatures Class
	/// 
    /// A marker behaviour that is designed to merge two skeletons. 
    /// The behaviour should exist on the root node of a source skeleton; where all of the child nodes can
    /// be found as merge candidates.
    /// 
    //--------------------------------------------------------
    public class Marker_MergeArmature : MonoBehaviour, IEventSystemHandler
    {
        //-------------------------------------------------------
        ///
        /// Merge
        ///
        //-------------------------------------------------------
        public void Merge(Marker_PlayerAvatar lAvatar)
        {
            //If this armature we are trying to merge to does not have the same root bone name, it cannot be merged to
            if (transform.name != lAvatar.ArmatureRootBone.name)
            {
                // The merge matches bones by name from the root down, so differing roots mean
                // there is nothing to line up.
                Debug.LogError("[Marker_MergeArmatures] Cannot merge armatures with different root bone names.");
                return;
            }

            //If the target transform to merge is the avatar's base armature, skip it
            if (transform == lAvatar.ArmatureRootBone) return;

            // Bones that have no match are moved under the avatar, so they survive the Destroy
            // below. Matched bones stay on this object and are destroyed with it.
            MergeBones(transform, lAvatar.ArmatureRootBone);

            // Destroy is deferred to the end of the frame, so this object still exists for the
            // rest of the frame.
            Destroy(gameObject);

        }


        //--------------------------------------------------------
        /// MergeBones
        ///
        /// Merge the input bone into the destination bone.
        ///
        //--------------------------------------------------------
        private void MergeBones(Transform lSource, Transform lDestination)
        {
            //Collect the children first, since reparenting while enumerating would skip bones
            var children = new List<Transform>();
            foreach (Transform child in lSource) children.Add(child);

            //Iterate over the bone structure, while reparenting new bones onto the destination armature.
            //Recursives as we go
            foreach (Transform child in children)
            {
                if (child == null) continue;

                // Find only looks at direct children by name, so bones are matched level by level
                // along the same path.
                Transform destinationBoneMatch = lDestination.Find(child.name);

                if (destinationBoneMatch) //If they already have this bone there shouldn't be a need to reparent it, so just recursive
                {
                    MergeBones(child, destinationBoneMatch);
                }
                else //Move this bone onto the destination armature
                {
                    // The bone keeps its world transform and brings its whole subtree with it, so
                    // its children are not visited.
                    child.transform.parent = lDestination;
                }
            }
        }
	}
}
