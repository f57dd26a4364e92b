/*
 * Pushes fog, lighting, water tint and shadow colour values to global shader properties every
 * frame, in edit mode as well. Property IDs are looked up once in Awake. Each LateUpdate copies
 * the assigned StandardShaderSettings into local fields when settings are set, then writes those
 * fields out. With no settings assigned, the last copied or default values keep being sent.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StandardShaderController : SingletonMonoBehaviour<StandardShaderController>
{
    public StandardShaderSettings Settings
    {
        get { return m_Settings; }
        set { m_Settings = value; }
    }

    [SerializeField] private StandardShaderSettings m_Settings;

    private int id_FFR_FogEnd;
    private int id_FFR_FogDensity;

    /// <summary>
    /// Defaults used until settings are first copied; fog start is not sent itself and only shapes
    /// the density.
    /// </summary>
    private float m_FogStart = 120f;
    private float m_FogEnd = 140f;
    private float m_FogDensity = 0.75f;

    private Texture2D m_LightRamp;

    private Vector3 m_Light0Dir;
    private float m_Light0Bias;

    private Vector3 m_Light1Dir;
    private float m_Light1Bias;

    private int id_LightRamp;
    private int id_Light0Dir;
    private int id_Light0Intensity;
    private int id_Light1Dir;
    private int id_Light1Intensity;

    private Color m_WaterTintBase;
    private Color m_WaterTintWaves;

    private int id_WaterTintBase;
    private int id_WaterTintWaves;

    private Color m_ShadowColour;

    private int id_ShadowColour;

    public override void Awake()
    {
        base.Awake();

        id_FFR_FogEnd = Shader.PropertyToID("FFR_FogEnd");
        id_FFR_FogDensity = Shader.PropertyToID("FFR_FogDensity");

        id_LightRamp = Shader.PropertyToID("_LightRamp");
        id_Light0Dir = Shader.PropertyToID("_Light0Dir");
        id_Light0Intensity = Shader.PropertyToID("_Light0Intensity");
        id_Light1Dir = Shader.PropertyToID("_Light1Dir");
        id_Light1Intensity = Shader.PropertyToID("_Light1Intensity");

        id_WaterTintBase = Shader.PropertyToID("_WaterTintBase");
        id_WaterTintWaves = Shader.PropertyToID("_WaterTintWaves");

        id_ShadowColour = Shader.PropertyToID("_ShadowColour");
    }

    void LateUpdate()
    {
        if (m_Settings != null)
        {
            m_FogStart = m_Settings.FogStart;
            m_FogEnd = m_Settings.FogEnd;
            m_FogDensity = m_Settings.FogDensity;
            m_LightRamp = m_Settings.LightRamp;
            m_Light0Dir = m_Settings.Light0Dir;
            m_Light0Bias = m_Settings.Light0Bias;
            m_Light1Dir = m_Settings.Light1Dir;
            m_Light1Bias = m_Settings.Light1Bias;
            m_WaterTintBase = m_Settings.WaterTintBase;
            m_WaterTintWaves = m_Settings.WaterTintWaves;
            m_ShadowColour = m_Settings.ShadowColour;
        }

        Shader.SetGlobalFloat(id_FFR_FogEnd, m_FogEnd);
        // Density is spread over the fog span: with the defaults, 0.75 / (140 - 120) = 0.0375. If
        // FogStart equals FogEnd, the float division gives infinity or NaN rather than throwing.
        Shader.SetGlobalFloat(id_FFR_FogDensity, m_FogDensity / (m_FogEnd - m_FogStart));

        Shader.SetGlobalTexture(id_LightRamp, m_LightRamp);

        // Direction settings are Euler angles in degrees applied to Vector3.forward; for example
        // (0, 90, 0) gives about (1, 0, 0).
        Shader.SetGlobalVector(id_Light0Dir, Quaternion.Euler(m_Light0Dir) * Vector3.forward);
        // The bias setting is sent under the intensity property name.
        Shader.SetGlobalFloat(id_Light0Intensity, m_Light0Bias);

        Shader.SetGlobalVector(id_Light1Dir, Quaternion.Euler(m_Light1Dir) * Vector3.forward);
        Shader.SetGlobalFloat(id_Light1Intensity, m_Light1Bias);

        Shader.SetGlobalColor(id_WaterTintBase, m_WaterTintBase);
        Shader.SetGlobalColor(id_WaterTintWaves, m_WaterTintWaves);

        Shader.SetGlobalColor(id_ShadowColour, m_ShadowColour);
    }

    void Update()
    {
        ExecuteInEditModeFix();
    }

}
