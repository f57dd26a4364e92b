/*
 * Asset that stores lighting, water, sky, shadow and fog settings in serialized fields and exposes
 * them through properties. Fog and lighting values have setters and can be changed at runtime.
 * Water tints, the sky prefab and the shadow colour are read-only.
 */
using UnityEngine;

public class StandardShaderSettings : ScriptableObject
{
    [Header("Lighting")]
    [SerializeField]
    private Texture2D m_LightRamp;
    [SerializeField]
    private Vector3 m_Light0Dir;
    [SerializeField]
    private float m_Light0Bias;
    [SerializeField]
    private Vector3 m_Light1Dir;
    [SerializeField]
    private float m_Light1Bias;
    [Header("Water")]
    [SerializeField]
    private Color m_WaterTintBase;
    [SerializeField]
    private Color m_WaterTintWaves;

    [Header("Skybox")]
    [SerializeField]
    private GameObject m_SkyPrefab;

    [Header("Shadow")]
    [SerializeField]
    private Color m_ShadowColour;

    [Header("Fog")]
    [SerializeField]
    private float m_FogStart = 120;
    [SerializeField]
    private float m_FogEnd = 140;
    [SerializeField]
    private float m_FogDensity = 0.75f;
    
    /// <summary>
    /// The setters store values as given, without ordering start and end and without range checks.
    /// </summary>
    public float FogStart { get { return m_FogStart; } set { m_FogStart = value; } }
    public float FogEnd { get { return m_FogEnd; } set { m_FogEnd = value; } }
    public float FogDensity { get { return m_FogDensity; } set { m_FogDensity = value; } }

    public Texture2D LightRamp { get { return m_LightRamp; } set { m_LightRamp = value; } }
    public Vector3 Light0Dir { get { return m_Light0Dir; } set { m_Light0Dir = value; } }
    public float Light0Bias { get { return m_Light0Bias; } set { m_Light0Bias = value; } }
    public Vector3 Light1Dir { get { return m_Light1Dir; } set { m_Light1Dir = value; } }
    public float Light1Bias { get { return m_Light1Bias; } set { m_Light1Bias = value; } }
    public Color WaterTintBase { get { return m_WaterTintBase; } }
    public Color WaterTintWaves { get { return m_WaterTintWaves; } }
    public GameObject SkyPrefab { get { return m_SkyPrefab; } }
    public Color ShadowColour { get { return m_ShadowColour; } }
}
