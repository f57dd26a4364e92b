using UnityEngine;

/// <summary>
/// Camera that can be used as a target for the replay system.
/// </summary>
public class ReplayCameraAnchor : MonoBehaviour
{	
	[SerializeField][Tooltip("Should camera allow rotation follow when this anchor is targeted.")]
	private bool m_AllowRotation = false;

	[SerializeField][Tooltip("Should this anchor override the default fov of the camera behaviour.")]
	private bool m_OverrideFov = false;

	[SerializeField][Tooltip("If fov override active, what fov should be used.")]
	private float m_Fov;

	//replay camera related
	public bool AllowRotation	{ get { return m_AllowRotation; } }
	public bool OverrideFov		{ get { return m_OverrideFov; } }
	public float Fov			{ get { return m_Fov; } }


	private CameraCondition[] m_Conditions;


	/// <summary>
	/// Must run before IsCameraValidForShot, which reads m_Conditions without a null check.
	/// </summary>
	public void RefreshConditions()
	{
		m_Conditions = GetComponentsInChildren<CameraCondition>();
	}

	//checks to see if all conditions are valid
	public bool IsCameraValidForShot(ShotData lShot, TeamController lScoringTeam)
	{
		bool lValid = true;
		for(int i = 0; i < m_Conditions.Length; i++)
		{
			if(!m_Conditions[i].ConditionValid(lShot, lScoringTeam))
			{
				lValid = false;
				break;
			}
		}
		return lValid;
	}
}
