/*
 * Stores the stadium's starting rotation. Whenever LobbyController creates a lobby match, it
 * restores that rotation if the blue team is local, or turns it 180 degrees otherwise.
 */
using UnityEngine;

public class Stadium : MonoBehaviour
{
	private Quaternion m_InitialRotation;

	private void Awake()
	{
		this.m_InitialRotation = base.transform.rotation;
	}

	private void Start()
	{
		// Removing first keeps at most one subscription from this component, because delegates
		// with the same target and method compare equal.
		SingletonMonoBehaviour<LobbyController>.Instance.OnCreateMatchForLobby -= new LobbyController.CreateMatchForLobbyDelegate(this.Event_OnCreateMatchForLobby);
		SingletonMonoBehaviour<LobbyController>.Instance.OnCreateMatchForLobby += new LobbyController.CreateMatchForLobbyDelegate(this.Event_OnCreateMatchForLobby);
	}

	private void OnDestroy()
	{
		// At quit the lobby controller may already be gone.
		if (SingletonMonoBehaviour<LobbyController>.Instance != null)
		{
			SingletonMonoBehaviour<LobbyController>.Instance.OnCreateMatchForLobby -= new LobbyController.CreateMatchForLobbyDelegate(this.Event_OnCreateMatchForLobby);
		}
	}

	private void Event_OnCreateMatchForLobby(TeamController lBlueTeam, TeamController lRedTeam, bool lIsBlueTeamLocal)
	{
		if (lIsBlueTeamLocal)
		{
			base.transform.rotation = this.m_InitialRotation;
		}
		else
		{
			// Multiplying on the right turns the stadium about its own up axis from the initial
			// rotation.
			base.transform.rotation = this.m_InitialRotation * Quaternion.Euler(0.0f, 180f, 0.0f);
		}
	}
}
