/*
 * Maps a club id to a Team asset from a serialized array, and falls back to m_Default.
 */
using UnityEngine;

namespace BriviRix {


	[CreateAssetMenu(fileName = "TeamLookupController", menuName = "BriviRix/Team Controller")]
	public class TeamLookupController : ZenveVio.Singleton<TeamLookupController> {

		[SerializeField] private Team m_Default;
		[SerializeField] private Team[] m_Teams;

		/// <summary>
		/// Linear scan for the first team with that ClubId. Null or destroyed entries fail Unity's
		/// bool test and are skipped, and a null array or no match logs an error and returns
		/// m_Default.
		/// </summary>
		public Team this[int lClubId] {
			get {
				if (m_Teams == null) {
					Debug.LogError("[TeamController] No teams present in team controller, falling back to default.");
					return m_Default;
				}
				foreach (Team lTeam in m_Teams) {
					if (!lTeam) { continue; }
					if (lTeam.ClubId == lClubId) {
						return lTeam;
					}
				}
				Debug.LogError(string.Format("[TeamController] Could not find team '{0}', falling back to default.", lClubId));
				return m_Default;
			}
		}

	}

}
