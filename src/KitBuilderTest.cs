/*
 * On Awake, a kit texture is built from the serialized kit definition and set as the target
 * renderer's material texture.
 */
using UnityEngine;

public class KitBuilderTest : MonoBehaviour 
{
    [SerializeField] private KitBuilder m_KitBuilder;
    [SerializeField] private SkinnedMeshRenderer m_Target;

    [SerializeField] private KitDefinition m_Kit;

    private void Awake()
    {
        m_Target.material.mainTexture = m_KitBuilder.GenerateKitTexture(m_Kit);
    }
}
