/*
 * Applies a material to the required SkinnedMeshRenderer, then removes only this component. A null
 * material or a missing renderer leaves the renderer unchanged, but the marker is still removed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace BriviRix.Markers
{
    [DisallowMultipleComponent]
	[RequireComponent(typeof(SkinnedMeshRenderer))]
	[AddComponentMenu("Marker/Skin")]
    public class Marker_Skin : MonoBehaviour, IEventSystemHandler
    {
        public void Skin(Material lMaterial)
        {
            SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();

            if (smr && lMaterial)
            {
                smr.material = lMaterial;
            }

            Destroy(this);
        }
    }
}
