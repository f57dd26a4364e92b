/*
 * Holds the serialized setup for previewing characters: the builder prefab, spacing between
 * characters, and hidden names for an asset bundle, kit texture and kit mesh.
 */
using UnityEngine;

    public class CharacterPreviewer : MonoBehaviour
    {
        [SerializeField, Tooltip("Character Builder prefab")]
        private GameObject m_CharacterBuilderPrefab;

        [SerializeField, Tooltip("Padding between characters where X = width and Y = height")]
        private Vector2 m_Padding;

        [HideInInspector, SerializeField]
        string m_AssetBundleName;
        [HideInInspector, SerializeField]
        string m_KitTextureName;
        [HideInInspector, SerializeField]
        string m_KitMeshName;
    }
