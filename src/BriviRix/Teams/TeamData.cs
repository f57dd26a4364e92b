/*
 * ScriptableObject describing one team: name, badge, avatar prefab, player roster and kits,
 * checked by ZenveVio.Validation attributes plus Validate. Player and kit lookups search linearly
 * and fall back to m_Default or m_DefaultKit with a logged error instead of returning null.
 * LoadPlayer resolves a player and kit, instantiates the avatar, player, kit and optional crown
 * under one new container, reparents extra transforms, then runs marker passes against the avatar
 * and returns it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZenveVio.Validation;
using BriviRix.Markers;
using ZenveVio;

namespace BriviRix.Teams {
	[CreateAssetMenu(fileName = "Team_", menuName = "Teams/Team Data")]
	public class TeamData : ScriptableObject, IValidatable {

		[Header("Team")]
		[SerializeField, NotNull, StringMinLength(2)] string m_TeamName;
		[SerializeField, NotNull] int m_Id;
		[SerializeField, NotNull, StringMinLength(1)] string m_BadgeSprite;
		[SerializeField, NotNull, StringMinLength(1)] string m_InternalName;
		[SerializeField, NotNull, StringMinLength(1)] string m_AssetBundleName;

		[Header("Avatar")]
		[SerializeField, Validate, NotNull] Marker_PlayerAvatar m_Avatar;

		/// <summary>
		/// m_Default is returned by every failed player lookup, so LoadPlayer uses its prefab and
		/// name in that case.
		/// </summary>
		[Header("Players")]
		[SerializeField, Validate, NotNull(Field = true, Elements = true)] PlayerData[] m_Players;
		[SerializeField, Validate, NotNull] PlayerData m_Default;

		[Header("Kit")]
		[SerializeField, Validate, NotNull] Kit m_DefaultKit;
		[SerializeField, Validate, NotNull(Field =true, Elements = true)] KitData[] m_NamedKits;

		public int Id { get { return m_Id; } }
		public string TeamBadgeName { get { return m_BadgeSprite; } }
		public string TeamName { get { return m_TeamName; } }
		public string AssetBundleName { get { return m_AssetBundleName; } }
		public Marker_PlayerAvatar Avatar { get { return m_Avatar; } }

		/// <summary>
		/// Matches lNumber against PlayerId, not against array position. The first match wins, null
		/// entries are skipped, and a null array or no match logs an error and returns m_Default;
		/// for example, ids 4 and 9 with lookup 7 give m_Default.
		/// </summary>
		public PlayerData this[int lNumber] {
			get {
				if (m_Players == null) {
					Debug.LogError("[TeamData] Null player data array, returning default player.");
					return m_Default;
				}
				foreach (var p in m_Players) {
					if (p == null) { continue; }
					if (p.PlayerId == lNumber) { return p; }
				}
				Debug.LogError("[TeamData] Could not find player with number " + lNumber + ", returning default player.");
				return m_Default;

			}
		}

		public Kit GetDefaultKit() {
			return m_DefaultKit;
		}

		/// <summary>
		/// Uses an exact, case-sensitive match on KitName, and the first hit wins. A null or empty
		/// name, a null array or no match each log an error and return m_DefaultKit.
		/// </summary>
		public Kit FindNamedKit(string lName) {
			if (string.IsNullOrEmpty(lName)) {
				Debug.LogError("[TeamData] Could not find kit prefab for null or empty name.");
				return m_DefaultKit;
			}

			if (m_NamedKits == null) {
				Debug.LogError("[TeamData] Could not find kit prefab for name " + lName);
				return m_DefaultKit;
			}
			foreach (var k in m_NamedKits) {
				if (k == null) { continue; }
				if (k.KitName == lName) { return k.Kit; }
			}
			Debug.LogError("[TeamData] Could not find kit prefab for name " + lName);
			return m_DefaultKit;

		}

		/// <summary>
		/// Counts null entries too, so the result can exceed the number of players that Players
		/// yields.
		/// </summary>
		public int GetPlayerCount() {
			return m_Players == null ? 0 : m_Players.Length;
		}

		/// <summary>
		/// This is an iterator, so the error and warnings are logged when it is enumerated, not
		/// when the property is read; null entries are skipped.
		/// </summary>
		public IEnumerable<PlayerData> Players {
			get {
				if (m_Players == null) {
					Debug.LogError("[TeamData] Null player data array.");
					yield break;
				}
				foreach (var lPlayer in m_Players) {
					if (lPlayer == null) {
						Debug.LogWarning("[TeamData] Team data has null player entry.");
					} else {
						yield return lPlayer;
					}
				}
			}
		}

		public void Validate(ValidationResultBuilder lResult) {
			// Stops when the result is already invalid, so these checks run only after earlier
			// checks passed.
			if (!lResult.Valid) { return; }
			// Duplicates are found by comparing counts: ids 7, 7, 9 give Length 3 but only 2
			// distinct values, so the error is logged.
			if (m_Players.Length > m_Players.Select(p => p.PlayerId).Distinct().Count()) {
				lResult.LogError("Team contains multiple players with the same player id.");
			}
			if (m_Players.Any(p => p.PlayerPrefab == null)) {
				lResult.LogError("Team contains player with null prefab.");
			}
			if (m_NamedKits.Length > m_NamedKits.Select(k => k.KitName).Distinct().Count()) {
				lResult.LogError("Team named kits contains multiple kits with the same kit name.");
			}
		}

		/// <summary>
		/// Returns the avatar instance, whose parent is a new container holding the player, kit,
		/// optional crown and extra transforms. If the resolved player has no prefab, it returns
		/// null before anything is created.
		/// </summary>
		public Marker_PlayerAvatar LoadPlayer(int lPlayerIndex, string lKitName, int lEventLevel, Transform[] lAdditional=null) {


			// The indexer matches lPlayerIndex against PlayerId, and an unknown id yields
			// m_Default.
			PlayerData lPlayer = this[lPlayerIndex];

			Kit lKit = FindNamedKit(lKitName);

			//If no player prefab with index, abort
			if (lPlayer.PlayerPrefab == null) {
				return null;
			}

			//Create avatar
			var lContainer = new GameObject("Footballer: " + lPlayer.DisplayName);
			// The container sits at the world origin with identity rotation and unit scale. Each
			// part below is then reset to local origin, since assigning a parent keeps its world
			// position, so all pieces share one pivot.
			lContainer.transform.position = Vector3.zero;
			lContainer.transform.rotation = Quaternion.identity;
			lContainer.transform.localScale = Vector3.one;
			var lAvatar = GameObject.Instantiate(m_Avatar);
			lAvatar.transform.parent = lContainer.transform;
			lAvatar.transform.localPosition = Vector3.zero;

			//Create player
			GameObject lPlayerObject = null;
			if (lPlayerObject == null) {
				lPlayerObject = GameObject.Instantiate(lPlayer.PlayerPrefab);
			}
			lPlayerObject.transform.parent = lContainer.transform;
			lPlayerObject.transform.localPosition = Vector3.zero;

			//Create kit
			var lKitPlayerObject = GameObject.Instantiate(lPlayer.Position == "GK" ? lKit.Goalie : lKit.Player);
			lKitPlayerObject.transform.parent = lContainer.transform;
			lKitPlayerObject.transform.localPosition = Vector3.zero;

			// A crown is added only for event levels above zero, taken from the
			// VisualizationController singleton.
			if (lEventLevel > 0) {
				var lCrown = GameObject.Instantiate(Singleton<BriviRix.Visual.VisualizationController>.Instance.Crown);
				lCrown.transform.parent = lContainer.transform;
				lCrown.transform.localPosition = Vector3.zero;
			}

			if (lAdditional != null) {
				foreach (var t in lAdditional) {
					// Null entries are skipped, and every other transform is moved under the
					// container to its local origin.
					if (t == null) { continue; }
					t.parent = lContainer.transform;
					t.localPosition = Vector3.zero;
				}
			}

			//Merge
			lContainer.UnknownReceiver((Marker_MergeArmature lMarker) => { lMarker.Merge(lAvatar); }, true);


			// These marker passes come after the merge pass and run in the order written, with
			// Marker_Remove handled last.
			lContainer.UnknownReceiver((Marker_Parent lMarker) => { lMarker.TargetArmature(lAvatar); }, true);
			lContainer.UnknownReceiver((Marker_DynamicParent lMarker) => { lMarker.TargetArmature(lAvatar); }, true);
			lContainer.UnknownReceiver((Marker_BoneRebind lMarker) => { lMarker.Rebind(lAvatar); }, true);
			lContainer.UnknownReceiver((Marker_Skin lMarker) => lMarker.Skin(lPlayer.SkinMaterial), true);
			lContainer.UnknownReceiver((Marker_Remove lMarker) => { lMarker.Remove(); }, true);
			return lAvatar;

		}

		[System.Serializable]
		public class PlayerData {

			[SerializeField] string m_FirstName;
			[SerializeField, NotNull, StringMinLength(1)] string m_LastName;
			[SerializeField, NotNull, StringMinLength(1)] string m_Position;
			[SerializeField, Tooltip("Portraits created from Sam's tool & this must end with _00"), NotNull, StringMinLength(1)] string m_PortraitAssetName;
			[SerializeField] int m_UnlockLevel;
			[SerializeField, GteInt(-1)] int m_PlayerId;
			[SerializeField, NotNull] GameObject m_PlayerPrefab;
			[SerializeField, NotNull] Material m_SkinMaterial;

			public string FirstName {
				get {
					// Null, empty or a leading whitespace character all give string.Empty; for
					// example, " Xy" reads as empty.
					if (string.IsNullOrEmpty(m_FirstName) || char.IsWhiteSpace(m_FirstName[0])) {
						return string.Empty;
					}
					return m_FirstName;
				}
			}

			public string LastName {
				get {
					if (string.IsNullOrEmpty(m_LastName) || char.IsWhiteSpace(m_LastName[0])) {
						return string.Empty;
					}
					return m_LastName;
				}
			}

			/// <summary>
			/// Built from the cleaned names: first "Xy" and last "Zw" give "X.Zw". With only one
			/// name present, that name is returned alone, and with neither the result is empty.
			/// </summary>
			public string DisplayName {
				get {
					string lReturnString = string.Empty;
					if (!string.IsNullOrEmpty(FirstName) && !string.IsNullOrEmpty(LastName)) {
						lReturnString = string.Format("{0}.{1}", FirstName[0], LastName);
					} else if (string.IsNullOrEmpty(FirstName) && !string.IsNullOrEmpty(LastName)) {
						lReturnString = LastName;
					} else if (!string.IsNullOrEmpty(FirstName) && string.IsNullOrEmpty(LastName)) {
						lReturnString = FirstName;
					}
					return lReturnString;
				}
			}
			public string Position { get { return m_Position; } }
			public string PortraitAssetName { get { return m_PortraitAssetName; } }
			public int UnlockLevel { get { return m_UnlockLevel; } }
			public int PlayerId { get { return m_PlayerId; } }
			public GameObject PlayerPrefab { get { return m_PlayerPrefab; } }
			public Material SkinMaterial { get { return m_SkinMaterial; } }
		}

		[System.Serializable]
		public class Kit {
			[SerializeField, NotNull] GameObject m_Player;
			[SerializeField, NotNull] GameObject m_Goalie;

			public GameObject Player { get { return m_Player; } }
			public GameObject Goalie { get { return m_Goalie; } }
		}

		/// <summary>
		/// Kit entry found by FindNamedKit through KitName; Validate logs an error when two entries
		/// share a name.
		/// </summary>
		[System.Serializable]
		public class KitData {
			[SerializeField, NotNull, StringMinLength(1)] string m_KitName;
			[SerializeField, Validate, NotNull] Kit m_Kit;
			public string KitName { get { return m_KitName; } }
			public Kit Kit { get { return m_Kit; } }
		}

	}
}
