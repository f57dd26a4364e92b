/*
 * Drives a shader wind animation through global properties. m_Time is a phase that wraps within
 * [0, 1) and advances one full cycle every Duration seconds. Each LateUpdate sends that phase, the
 * reciprocal of the phase distance, the normalized phase direction and the wind vector scaled by
 * strength. In the editor, gizmos draw the phase axis with notches and the wind vector from the
 * object's position.
 */
using UnityEngine;

public class WindController : SingletonMonoBehaviour<WindController>
{

	public float Duration
	{
		get { return m_Duration; }
        set { m_Duration = value; }
    }

	public float PhaseDistance
	{
		get { return m_PhaseDistance; }
        set { m_PhaseDistance = value; }
    }

	public Vector3 PhaseDirection
    {
        get { return m_PhaseDirection; }
        set { m_PhaseDirection = value;  }
    }

	public Vector3 WindDirection
    {
        get { return m_WindDirection; }
        set { m_WindDirection = value; }
    }

	public float WindStrength
    {
        get { return m_WindStrength; }
        set { m_WindStrength = value; }
    }

    [SerializeField] private float m_Duration = 1f;

    [SerializeField] private float m_PhaseDistance = 200f;
	[SerializeField] private Vector3 m_PhaseDirection = Vector3.right;

	[SerializeField] private Vector3 m_WindDirection = Vector3.right;
	[SerializeField] private float m_WindStrength = 1f;

    private float m_Time;

    private int id_FFR_WindMod;
    private int id_FFR_InversePhaseDistance;
    private int id_FFR_PhaseDirection;
    private int id_FFR_WindStrengthVector;

    public override void Awake()
    {
		base.Awake ();

		m_Time = 0f;

        id_FFR_WindMod = Shader.PropertyToID("FFR_WindMod");
        id_FFR_InversePhaseDistance = Shader.PropertyToID("FFR_InversePhaseDistance");
        id_FFR_PhaseDirection = Shader.PropertyToID("FFR_PhaseDirection");
        id_FFR_WindStrengthVector = Shader.PropertyToID("FFR_WindStrengthVector");
    }

	void LateUpdate ()
	{
		// Example: with Duration 2 and deltaTime 0.5 this adds 0.25; from 0.9 that reaches 1.15,
		// which the truncation below wraps to 0.15. A Duration of 0 freezes the phase.
		m_Time += Duration == 0f ? 0f : Time.deltaTime / Duration;
		m_Time -= (int)m_Time;

		Shader.SetGlobalFloat(id_FFR_WindMod, m_Time);
		// A zero phase distance sends 0 instead of dividing by zero.
		Shader.SetGlobalFloat(id_FFR_InversePhaseDistance, m_PhaseDistance == 0f ? 0f : 1f / m_PhaseDistance);

		Shader.SetGlobalVector(id_FFR_PhaseDirection, m_PhaseDirection.normalized);
		Shader.SetGlobalVector(id_FFR_WindStrengthVector, m_WindDirection.normalized * m_WindStrength);
	}

	void OnDrawGizmos()
	{
		// Translation only: the gizmos start at the object's position but ignore its rotation and
		// scale.
		Gizmos.matrix = Matrix4x4.TRS(transform.position, Quaternion.identity, Vector3.one);

		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(Vector3.zero, m_PhaseDirection.normalized * m_PhaseDistance);
        // Notches fall at every quarter of the phase distance, longer ones at the ends and the
        // middle.
        DrawGizmosNotch(m_PhaseDistance * 0.00f, 5);
        DrawGizmosNotch(m_PhaseDistance * 0.25f, 3);
        DrawGizmosNotch(m_PhaseDistance * 0.50f, 5);
        DrawGizmosNotch(m_PhaseDistance * 0.75f, 3);
        DrawGizmosNotch(m_PhaseDistance * 1.00f, 5);

        Gizmos.color = Color.red;
        Gizmos.DrawLine(Vector3.zero, m_WindDirection.normalized * m_WindStrength);

        Gizmos.matrix = Matrix4x4.identity;
    }

    void DrawGizmosNotch(float lDistance, float lSize)
    {
        Vector3 vFrom = m_PhaseDirection.normalized * lDistance;
        // The offset is the phase direction turned 90 degrees about world up, so each notch
        // crosses the axis horizontally.
        Vector3 vOffset = Quaternion.AngleAxis(90f, Vector3.up) * m_PhaseDirection.normalized * lSize;

        Gizmos.DrawLine(vFrom - vOffset, vFrom + vOffset);
    }
}
