/*
 * At Awake, logs the name and shader name of every material on the hair renderer and then on the
 * head renderer. Both renderer fields must be assigned, or Awake throws.
 */
using UnityEngine;

public class KickUpAnimationTest : MonoBehaviour
{
    [SerializeField]
    private SkinnedMeshRenderer     m_HairRenderer;

    [SerializeField]
    private SkinnedMeshRenderer     m_HeadRenderer;

    private void Awake()
    {
        Debug.Log("--- HAIR MATERIALS -- ");
        // Reading Renderer.materials gives the renderer its own material instances.
        Material[] lMaterials = m_HairRenderer.materials;
        foreach (Material lMaterial in lMaterials)
        {
            Debug.Log("Material:" + lMaterial.name);
            Debug.Log("Shader: " + lMaterial.shader.name);
        }

        Debug.Log("--- HEAD MATERIALS -- ");
        Material[] lMaterialsHead = m_HeadRenderer.materials;
        foreach (Material lMaterial in lMaterialsHead)
        {
            Debug.Log("Material:" + lMaterial.name);
            Debug.Log("Shader: " + lMaterial.shader.name);
        }
    }

}
