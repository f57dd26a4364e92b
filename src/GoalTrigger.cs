/*
 * Exposes a goal's team and its physics box, and on first access fills the box from the same
 * GameObject if none was set in the inspector.
 */
using UnityEngine;
using BrivaRo.Physics2D;

public class GoalTrigger : MonoBehaviour {
	#region Inspector Variables
	[SerializeField]
	private TeamController.TeamType		m_Team;
	[SerializeField]
	private PhysicsBox					m_Trigger;
	#endregion
	#region Public Properties
	public TeamController.TeamType		Team			{ get { return m_Team; } }
	public PhysicsBox					Trigger {
		get {
			if (m_Trigger.IsNull()) m_Trigger = GetComponent<PhysicsBox>();
			return m_Trigger;
		}
	}
	#endregion
}
