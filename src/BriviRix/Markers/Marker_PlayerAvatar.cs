/*
 * Holds the inspector references that the other markers read from an avatar: an animation
 * controller, a skinned mesh renderer whose root bone and bone list are exposed, and the armature
 * root that bone searches start from.
 */
using ZenveVio.Validation;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace BriviRix.Markers
{
    [DisallowMultipleComponent, AddComponentMenu("Marker/Player Avatar")]
	public class Marker_PlayerAvatar : MonoBehaviour
	{
		[SerializeField, NotNull] private AnimationController m_AnimationController;
		[SerializeField, NotNull] private SkinnedMeshRenderer m_BindingTransformDefinition;
		[SerializeField, NotNull] private Transform m_ArmatureRootBone;

		//Read Properties
		public AnimationController AnimationController { get { return m_AnimationController; } }
		/// <summary>
		/// Both properties read through the renderer and give null when it is unassigned or
		/// destroyed.
		/// </summary>
		public Transform RootTransform { get { return m_BindingTransformDefinition ? m_BindingTransformDefinition.rootBone : null; } }
		public Transform[] Bones { get { return m_BindingTransformDefinition ? m_BindingTransformDefinition.bones : null; } }

        public Transform ArmatureRootBone { get { return m_ArmatureRootBone; } }
	}
}
