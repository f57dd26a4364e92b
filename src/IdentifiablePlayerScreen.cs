/*
 * Places name markers over two teams of pucks and fills them with each player's name, position
 * icon, stamina and card level. InitialiseTeams must run before Update or ShowTeamInfo, because
 * both walk the stored collections. Markers are matched to pucks by enumeration order, so each
 * marker array needs at least as many entries as its team. ShowTeamInfo shows one team's marker
 * root and starts tween group 15. OnTweenGroupFinished hides both roots and restores full alpha
 * when that group ends.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using BriviRix.Visual;
using static BriviRix.Match;
using Newtonsoft.Json;
public class IdentifiablePlayerScreen : MonoBehaviour
{
	[SerializeField]
	private GameObject m_TeamOneMarkersObj;
	[SerializeField]
	private GameObject m_TeamTwoMarkersObj;
	[SerializeField]
	private UIWidget[] m_TeamOneMarkers;
	[SerializeField]
	private UIWidget[] m_TeamTwoMarkers;
	private TeamController m_PlayerOne;
	private TeamController m_PlayerTwo;
	private ICollection<Puck> m_TeamA;
	private ICollection<Puck> m_TeamB;
	private bool m_InfoToggle;
	private int m_ToggleIndex;
	public void Initialise()
	{
	}
	public void InitialiseTeams(System.Collections.Generic.ICollection<BriviRix.Visual.Puck> lTeamA, System.Collections.Generic.ICollection<BriviRix.Visual.Puck> lTeamB)
	{
		m_TeamA = lTeamA;
		m_TeamB = lTeamB;
	}
	private void Update()
	{
		if (Camera.main != null && SingletonMonoBehaviour<UI>.Instance.UICameraRef != null)
		{
			// Marker i follows the i-th puck in collection order. The counter also advances past
			// null pucks, so later pucks keep their slot: if the second puck is null, the third
			// still uses marker index 2.
			if (m_TeamOneMarkers != null && m_TeamA.Count > 0)
			{
				int counter = 0;
				foreach (Puck player in m_TeamA)
				{
					if (player != null && m_TeamOneMarkers[counter] != null)
					{
						NGUIMath.OverlayPosition(m_TeamOneMarkers[counter].transform, player.transform.position, Camera.main, SingletonMonoBehaviour<UI>.Instance.UICameraRef);
						// OverlayPosition maps the puck's world position through the main camera
						// onto the UI camera. The resulting z is then forced to 0 while x and y
						// are kept.
						m_TeamOneMarkers[counter].transform.position = new Vector3(m_TeamOneMarkers[counter].transform.position.x, m_TeamOneMarkers[counter].transform.position.y, 0);
					}
					counter++;
				}
			}
			if (m_TeamTwoMarkers != null && m_TeamB.Count > 0)
			{
				int counter = 0;
				foreach (Puck player in m_TeamB)
				{
					if (player != null && m_TeamTwoMarkers[counter] != null)
					{
						NGUIMath.OverlayPosition(m_TeamTwoMarkers[counter].transform, player.transform.position, Camera.main, SingletonMonoBehaviour<UI>.Instance.UICameraRef);
						m_TeamTwoMarkers[counter].transform.position = new Vector3(m_TeamTwoMarkers[counter].transform.position.x, m_TeamTwoMarkers[counter].transform.position.y, 0);
					}
					counter++;
				}
			}
		}
	}
	public void ShowTeamInfo(BriviRix.Match.PlayerID lPlayerID)
	{
		if (Camera.main != null && SingletonMonoBehaviour<UI>.Instance.UICameraRef != null)
		{
			int counter = 0;
			foreach (Puck player in m_TeamA)
			{
				// Marker slots are filled in the same enumeration order Update uses, so the text
				// and icons land on the marker that tracks that puck.
				m_TeamOneMarkers[counter].GetComponentInChildren<UILabel>().text = player.TeamData.DisplayName;
				m_TeamOneMarkers[counter].GetComponent<PositionSensitiveIcons>().SetPosition(FootballPositionUtils.GetPosition(player.TeamData.Position));
				m_TeamOneMarkers[counter].GetComponent<PositionSensitiveIcons>().SetPlayerInfo((float)player.NormalizedStamina, player.CardLevel);
				counter++;
			}

			counter = 0;
			foreach (Puck player in m_TeamB)
			{
				m_TeamTwoMarkers[counter].GetComponentInChildren<UILabel>().text = player.TeamData.DisplayName;
				m_TeamTwoMarkers[counter].GetComponent<PositionSensitiveIcons>().SetPosition(FootballPositionUtils.GetPosition(player.TeamData.Position));
				m_TeamTwoMarkers[counter].GetComponent<PositionSensitiveIcons>().SetPlayerInfo((float)player.NormalizedStamina, player.CardLevel);
				counter++;
			}

			// Only the matching team's root is activated. Any other id leaves both roots
			// unchanged, while the tween below still starts.
			if (lPlayerID == BriviRix.Match.PlayerID.A)
			{
				m_TeamOneMarkersObj.SetActive(true);
			}
			else if (lPlayerID == BriviRix.Match.PlayerID.B)
			{
				m_TeamTwoMarkersObj.SetActive(true);
			}
			// Group index 15 must match the check in OnTweenGroupFinished, or the markers are
			// never hidden afterwards.
			SingletonMonoBehaviour<UI>.Instance.GetScreen<BriviRix.GameHUDController>().PlayGroupControllerTween(15,
				new System.Action<int, string, TweenGroupController.Direction>(OnTweenGroupFinished));
		}
	}

	public void ToggleMarkerObjects(bool lToggle)
	{
		m_TeamOneMarkersObj.SetActive(lToggle);
		m_TeamTwoMarkersObj.SetActive(lToggle);
	}

	public void OnTweenGroupFinished(int lIndex, string lName, TweenGroupController.Direction lDirection)
	{
		// Finish callbacks for any other tween group are ignored.
		if (lIndex == 15)
		{
			m_TeamOneMarkersObj.SetActive(false);
			m_TeamTwoMarkersObj.SetActive(false);
			// Every marker in both arrays is reset to alpha 1, whatever alpha the tween left.
			for (int i = 0; i < m_TeamOneMarkers.Length; i++)
			{
				m_TeamOneMarkers[i].alpha = 1;
			}
			for (int i = 0; i < m_TeamTwoMarkers.Length; i++)
			{
				m_TeamTwoMarkers[i].alpha = 1;
			}
		}
	}
}
