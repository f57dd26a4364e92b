using UnityEngine;

public class Stadium : MonoBehaviour
{
	private void Start()
	{
		// Removing before adding keeps exactly one subscription if Start runs again, so the
		// stadium is never rotated twice for one match.
		SingletonMonoBehaviour<LobbyController>.Instance.OnCreateMatchForLobby -= new LobbyController.CreateMatchForLobbyDelegate(this.Event_OnCreateMatchForLobby);
		SingletonMonoBehaviour<LobbyController>.Instance.OnCreateMatchForLobby += new LobbyController.CreateMatchForLobbyDelegate(this.Event_OnCreateMatchForLobby);
	}

	private void Event_OnCreateMatchForLobby(TeamController lBlueTeam, TeamController lRedTeam, bool lIsBlueTeamLocal)
	{
		if (lIsBlueTeamLocal)
		{
			base.transform.Rotate(0.0f, 0.0f, 0.0f);
		}
		else
		{
			// Turning the stadium half a turn puts the local red team on the same screen side the
			// blue team uses.
			base.transform.Rotate(0.0f, 180f, 0.0f);
		}
	}
}
