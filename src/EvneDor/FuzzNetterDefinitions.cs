/*
 * Asset holding the list of named server connections. The manager loads it by ASSET_NAME through
 * Resources.Load, walks it by index, and calls Init on each entry. Init builds that entry's
 * AuthenticatedFuzzNetter from either the dev or the live seed list plus the build settings.
 */
using UnityEngine;

namespace EvneDor {
	[System.Serializable]
	[CreateAssetMenu(menuName = "FuzzNet/Definitions", fileName = "FuzzNetterDefinitions.asset")]
	public class FuzzNetterDefinitions : ScriptableObject {
		public const string RESOURCE_DIR_LEGACY = @"Assets/BrivaRo/Scripts/EvneDor/Resources";
		public const string RESOURCE_DIR = @"Assets/FuzzNet/Resources";

		public const string ASSET_NAME = "FuzzNetterDefinitions";
		public const string EDITOR_FULL_PATH = RESOURCE_DIR + "/" + ASSET_NAME + ".asset";
		public const string EDITOR_FULL_LEGACY_PATH = FuzzNetterDefinitions.RESOURCE_DIR_LEGACY + "/" + ASSET_NAME + ".asset";

		[System.Serializable]
		public class FuzzNetter {
			public string Name;
			public string[] DevSeedAddresses;
			public string[] LiveSeedAddresses;
			public BasicFuzzNetter.Options Options;
			public float RequestTimeout = -1;
			/// <summary>
			/// Set only by Init at runtime and null until then, which the manager checks before
			/// destroying it.
			/// </summary>
			[HideInInspector] public AuthenticatedFuzzNetter m_FuzzNetter;

			public void Init(FuzzNetterManager lManager, string lClientVersion, string lClientBuildType, bool lEncryptTraffic, bool lIsDev) {

				// The chosen array is copied into a new list, so the serialized array itself is
				// not handed to the netter.
				var wSeedAddresses = new System.Collections.Generic.List<string>();
				wSeedAddresses.AddRange (lIsDev ? DevSeedAddresses : LiveSeedAddresses);
				m_FuzzNetter = new AuthenticatedFuzzNetter(wSeedAddresses, Options);
				m_FuzzNetter.ClientBuildType = lClientBuildType;
				m_FuzzNetter.ClientVersion = lClientVersion;
				m_FuzzNetter.EncryptionEnabled = lEncryptTraffic;
				m_FuzzNetter.RequestTimeout = RequestTimeout;
			}
		}

		[SerializeField]
		protected FuzzNetter[] FuzzNetters;

		/// <summary>
		/// Returns the number of FuzzNetterConnections that exist for this application.
		/// </summary>
		/// <returns>The number of FuzzNetterConnections</returns>
		public virtual int GetFuzzNetterCount() {
			if (FuzzNetters != null) {
				return FuzzNetters.Length;
			}
			// Returns zero when the serialized array was never assigned.
			return 0;
		}

		/// <summary>
		/// Returns the FuzzNetter at the given index
		/// </summary>
		/// <returns>The FuzzNetter at the given index</returns>
		/// <param name="lIndex">Index of the desired FuzzNetter</param>
		public virtual FuzzNetter GetFuzzNetter(int lIndex) {
			if (FuzzNetters != null) {
				// An index outside 0 to GetFuzzNetterCount() - 1 throws IndexOutOfRangeException.
				return FuzzNetters[lIndex];
			}
			return null;
		}
	}
}
