/*
 * Inspector-set asset that exposes a club's id, asset name and UI atlas through read-only
 * properties; TeamLookupController matches these assets by ClubId.
 */
using UnityEngine;

namespace BriviRix {
	[CreateAssetMenu(fileName = "Team", menuName = "BriviRix/Team")]
	public class Team : ScriptableObject {

		[SerializeField] private int m_ClubId;
		[SerializeField] private string m_ClubAssetName;
		[SerializeField] private UIAtlas m_ClubAtlas;

		public int ClubId { get { return m_ClubId; } }
		public string ClubAssetName { get { return m_ClubAssetName; } }
		public UIAtlas ClubAtlas { get { return m_ClubAtlas; } }

	}

}
