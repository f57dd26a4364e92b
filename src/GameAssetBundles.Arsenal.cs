public sealed partial class GameAssetBundles
{
	public sealed partial class arsenal_2019_players {
		public sealed partial class Arsenal {
			public sealed partial class UI {
				/// <summary>
				/// Paths in this class keep their folder prefixes (badge/ and
				/// portraits/&lt;folder&gt;/), while arsenal_players registers bare file names such
				/// as arsenal_logo.png, so a lookup key must match the exact string form that the
				/// target dictionary stores.
				/// </summary>
				public static readonly string BADGE_ARSENAL_LOGO = "badge/arsenal_logo.png";
				/// <summary>
				/// Each portrait folder follows the pattern
				/// portraits/&lt;folder&gt;/&lt;folder&gt;_NN.png, with NN running 00 to 04, giving
				/// five frames per folder; adding a frame needs both a field here and a matching
				/// entry in NAMES_ARRAY below.
				/// </summary>
				public static readonly string PORTRAITS_AIWOBI_AIWOBI_00 = "portraits/aiwobi/aiwobi_00.png";
				public static readonly string PORTRAITS_AIWOBI_AIWOBI_01 = "portraits/aiwobi/aiwobi_01.png";
				public static readonly string PORTRAITS_AIWOBI_AIWOBI_02 = "portraits/aiwobi/aiwobi_02.png";
				public static readonly string PORTRAITS_AIWOBI_AIWOBI_03 = "portraits/aiwobi/aiwobi_03.png";
				public static readonly string PORTRAITS_AIWOBI_AIWOBI_04 = "portraits/aiwobi/aiwobi_04.png";
				public static readonly string PORTRAITS_ALACAZETTE_ALACAZETTE_00 = "portraits/alacazette/alacazette_00.png";
				public static readonly string PORTRAITS_ALACAZETTE_ALACAZETTE_01 = "portraits/alacazette/alacazette_01.png";
				public static readonly string PORTRAITS_ALACAZETTE_ALACAZETTE_02 = "portraits/alacazette/alacazette_02.png";
				public static readonly string PORTRAITS_ALACAZETTE_ALACAZETTE_03 = "portraits/alacazette/alacazette_03.png";
				public static readonly string PORTRAITS_ALACAZETTE_ALACAZETTE_04 = "portraits/alacazette/alacazette_04.png";
				public static readonly string PORTRAITS_ARAMSEY_ARAMSEY_00 = "portraits/aramsey/aramsey_00.png";
				public static readonly string PORTRAITS_ARAMSEY_ARAMSEY_01 = "portraits/aramsey/aramsey_01.png";
				public static readonly string PORTRAITS_ARAMSEY_ARAMSEY_02 = "portraits/aramsey/aramsey_02.png";
				public static readonly string PORTRAITS_ARAMSEY_ARAMSEY_03 = "portraits/aramsey/aramsey_03.png";
				public static readonly string PORTRAITS_ARAMSEY_ARAMSEY_04 = "portraits/aramsey/aramsey_04.png";
				public static readonly string PORTRAITS_BLENO_BLENO_00 = "portraits/bleno/bleno_00.png";
				public static readonly string PORTRAITS_BLENO_BLENO_01 = "portraits/bleno/bleno_01.png";
				public static readonly string PORTRAITS_BLENO_BLENO_02 = "portraits/bleno/bleno_02.png";
				public static readonly string PORTRAITS_BLENO_BLENO_03 = "portraits/bleno/bleno_03.png";
				public static readonly string PORTRAITS_BLENO_BLENO_04 = "portraits/bleno/bleno_04.png";
				public static readonly string PORTRAITS_DWELBECK_DWELBECK_00 = "portraits/dwelbeck/dwelbeck_00.png";
				public static readonly string PORTRAITS_DWELBECK_DWELBECK_01 = "portraits/dwelbeck/dwelbeck_01.png";
				public static readonly string PORTRAITS_DWELBECK_DWELBECK_02 = "portraits/dwelbeck/dwelbeck_02.png";
				public static readonly string PORTRAITS_DWELBECK_DWELBECK_03 = "portraits/dwelbeck/dwelbeck_03.png";
				public static readonly string PORTRAITS_DWELBECK_DWELBECK_04 = "portraits/dwelbeck/dwelbeck_04.png";
				public static readonly string PORTRAITS_GXHAKA_GXHAKA_00 = "portraits/gxhaka/gxhaka_00.png";
				public static readonly string PORTRAITS_GXHAKA_GXHAKA_01 = "portraits/gxhaka/gxhaka_01.png";
				public static readonly string PORTRAITS_GXHAKA_GXHAKA_02 = "portraits/gxhaka/gxhaka_02.png";
				public static readonly string PORTRAITS_GXHAKA_GXHAKA_03 = "portraits/gxhaka/gxhaka_03.png";
				public static readonly string PORTRAITS_GXHAKA_GXHAKA_04 = "portraits/gxhaka/gxhaka_04.png";
				public static readonly string PORTRAITS_HBELLERIN_HBELLERIN_00 = "portraits/hbellerin/hbellerin_00.png";
				public static readonly string PORTRAITS_HBELLERIN_HBELLERIN_01 = "portraits/hbellerin/hbellerin_01.png";
				public static readonly string PORTRAITS_HBELLERIN_HBELLERIN_02 = "portraits/hbellerin/hbellerin_02.png";
				public static readonly string PORTRAITS_HBELLERIN_HBELLERIN_03 = "portraits/hbellerin/hbellerin_03.png";
				public static readonly string PORTRAITS_HBELLERIN_HBELLERIN_04 = "portraits/hbellerin/hbellerin_04.png";
				public static readonly string PORTRAITS_HMKHITARYAN_HMKHITARYAN_00 = "portraits/hmkhitaryan/hmkhitaryan_00.png";
				public static readonly string PORTRAITS_HMKHITARYAN_HMKHITARYAN_01 = "portraits/hmkhitaryan/hmkhitaryan_01.png";
				public static readonly string PORTRAITS_HMKHITARYAN_HMKHITARYAN_02 = "portraits/hmkhitaryan/hmkhitaryan_02.png";
				public static readonly string PORTRAITS_HMKHITARYAN_HMKHITARYAN_03 = "portraits/hmkhitaryan/hmkhitaryan_03.png";
				public static readonly string PORTRAITS_HMKHITARYAN_HMKHITARYAN_04 = "portraits/hmkhitaryan/hmkhitaryan_04.png";
				public static readonly string PORTRAITS_LKOSCIELNY_LKOSCIELNY_00 = "portraits/lkoscielny/lkoscielny_00.png";
				public static readonly string PORTRAITS_LKOSCIELNY_LKOSCIELNY_01 = "portraits/lkoscielny/lkoscielny_01.png";
				public static readonly string PORTRAITS_LKOSCIELNY_LKOSCIELNY_02 = "portraits/lkoscielny/lkoscielny_02.png";
				public static readonly string PORTRAITS_LKOSCIELNY_LKOSCIELNY_03 = "portraits/lkoscielny/lkoscielny_03.png";
				public static readonly string PORTRAITS_LKOSCIELNY_LKOSCIELNY_04 = "portraits/lkoscielny/lkoscielny_04.png";
				public static readonly string PORTRAITS_LTORREIRA_LTORREIRA_00 = "portraits/ltorreira/ltorreira_00.png";
				public static readonly string PORTRAITS_LTORREIRA_LTORREIRA_01 = "portraits/ltorreira/ltorreira_01.png";
				public static readonly string PORTRAITS_LTORREIRA_LTORREIRA_02 = "portraits/ltorreira/ltorreira_02.png";
				public static readonly string PORTRAITS_LTORREIRA_LTORREIRA_03 = "portraits/ltorreira/ltorreira_03.png";
				public static readonly string PORTRAITS_LTORREIRA_LTORREIRA_04 = "portraits/ltorreira/ltorreira_04.png";
				public static readonly string PORTRAITS_MELNENY_MELNENY_00 = "portraits/melneny/melneny_00.png";
				public static readonly string PORTRAITS_MELNENY_MELNENY_01 = "portraits/melneny/melneny_01.png";
				public static readonly string PORTRAITS_MELNENY_MELNENY_02 = "portraits/melneny/melneny_02.png";
				public static readonly string PORTRAITS_MELNENY_MELNENY_03 = "portraits/melneny/melneny_03.png";
				public static readonly string PORTRAITS_MELNENY_MELNENY_04 = "portraits/melneny/melneny_04.png";
				public static readonly string PORTRAITS_MGUENDOUZI_MGUENDOUZI_00 = "portraits/mguendouzi/mguendouzi_00.png";
				public static readonly string PORTRAITS_MGUENDOUZI_MGUENDOUZI_01 = "portraits/mguendouzi/mguendouzi_01.png";
				public static readonly string PORTRAITS_MGUENDOUZI_MGUENDOUZI_02 = "portraits/mguendouzi/mguendouzi_02.png";
				public static readonly string PORTRAITS_MGUENDOUZI_MGUENDOUZI_03 = "portraits/mguendouzi/mguendouzi_03.png";
				public static readonly string PORTRAITS_MGUENDOUZI_MGUENDOUZI_04 = "portraits/mguendouzi/mguendouzi_04.png";
				public static readonly string PORTRAITS_MOZIL_MOZIL_00 = "portraits/mozil/mozil_00.png";
				public static readonly string PORTRAITS_MOZIL_MOZIL_01 = "portraits/mozil/mozil_01.png";
				public static readonly string PORTRAITS_MOZIL_MOZIL_02 = "portraits/mozil/mozil_02.png";
				public static readonly string PORTRAITS_MOZIL_MOZIL_03 = "portraits/mozil/mozil_03.png";
				public static readonly string PORTRAITS_MOZIL_MOZIL_04 = "portraits/mozil/mozil_04.png";
				public static readonly string PORTRAITS_NMONREAL_NMONREAL_00 = "portraits/nmonreal/nmonreal_00.png";
				public static readonly string PORTRAITS_NMONREAL_NMONREAL_01 = "portraits/nmonreal/nmonreal_01.png";
				public static readonly string PORTRAITS_NMONREAL_NMONREAL_02 = "portraits/nmonreal/nmonreal_02.png";
				public static readonly string PORTRAITS_NMONREAL_NMONREAL_03 = "portraits/nmonreal/nmonreal_03.png";
				public static readonly string PORTRAITS_NMONREAL_NMONREAL_04 = "portraits/nmonreal/nmonreal_04.png";
				public static readonly string PORTRAITS_PAUBAMEYANG_PAUBAMEYANG_00 = "portraits/paubameyang/paubameyang_00.png";
				public static readonly string PORTRAITS_PAUBAMEYANG_PAUBAMEYANG_01 = "portraits/paubameyang/paubameyang_01.png";
				public static readonly string PORTRAITS_PAUBAMEYANG_PAUBAMEYANG_02 = "portraits/paubameyang/paubameyang_02.png";
				public static readonly string PORTRAITS_PAUBAMEYANG_PAUBAMEYANG_03 = "portraits/paubameyang/paubameyang_03.png";
				public static readonly string PORTRAITS_PAUBAMEYANG_PAUBAMEYANG_04 = "portraits/paubameyang/paubameyang_04.png";
				public static readonly string PORTRAITS_PCECH_PCECH_00 = "portraits/pcech/pcech_00.png";
				public static readonly string PORTRAITS_PCECH_PCECH_01 = "portraits/pcech/pcech_01.png";
				public static readonly string PORTRAITS_PCECH_PCECH_02 = "portraits/pcech/pcech_02.png";
				public static readonly string PORTRAITS_PCECH_PCECH_03 = "portraits/pcech/pcech_03.png";
				public static readonly string PORTRAITS_PCECH_PCECH_04 = "portraits/pcech/pcech_04.png";
				public static readonly string PORTRAITS_RHOLDING_RHOLDING_00 = "portraits/rholding/rholding_00.png";
				public static readonly string PORTRAITS_RHOLDING_RHOLDING_01 = "portraits/rholding/rholding_01.png";
				public static readonly string PORTRAITS_RHOLDING_RHOLDING_02 = "portraits/rholding/rholding_02.png";
				public static readonly string PORTRAITS_RHOLDING_RHOLDING_03 = "portraits/rholding/rholding_03.png";
				public static readonly string PORTRAITS_RHOLDING_RHOLDING_04 = "portraits/rholding/rholding_04.png";
				public static readonly string PORTRAITS_SKOLASINAC_SKOLASINAC_00 = "portraits/skolasinac/skolasinac_00.png";
				public static readonly string PORTRAITS_SKOLASINAC_SKOLASINAC_01 = "portraits/skolasinac/skolasinac_01.png";
				public static readonly string PORTRAITS_SKOLASINAC_SKOLASINAC_02 = "portraits/skolasinac/skolasinac_02.png";
				public static readonly string PORTRAITS_SKOLASINAC_SKOLASINAC_03 = "portraits/skolasinac/skolasinac_03.png";
				public static readonly string PORTRAITS_SKOLASINAC_SKOLASINAC_04 = "portraits/skolasinac/skolasinac_04.png";
				public static readonly string PORTRAITS_SLIECHTSTEINER_SLIECHTSTEINER_00 = "portraits/sliechtsteiner/sliechtsteiner_00.png";
				public static readonly string PORTRAITS_SLIECHTSTEINER_SLIECHTSTEINER_01 = "portraits/sliechtsteiner/sliechtsteiner_01.png";
				public static readonly string PORTRAITS_SLIECHTSTEINER_SLIECHTSTEINER_02 = "portraits/sliechtsteiner/sliechtsteiner_02.png";
				public static readonly string PORTRAITS_SLIECHTSTEINER_SLIECHTSTEINER_03 = "portraits/sliechtsteiner/sliechtsteiner_03.png";
				public static readonly string PORTRAITS_SLIECHTSTEINER_SLIECHTSTEINER_04 = "portraits/sliechtsteiner/sliechtsteiner_04.png";
				public static readonly string PORTRAITS_SMUSTAFI_SMUSTAFI_00 = "portraits/smustafi/smustafi_00.png";
				public static readonly string PORTRAITS_SMUSTAFI_SMUSTAFI_01 = "portraits/smustafi/smustafi_01.png";
				public static readonly string PORTRAITS_SMUSTAFI_SMUSTAFI_02 = "portraits/smustafi/smustafi_02.png";
				public static readonly string PORTRAITS_SMUSTAFI_SMUSTAFI_03 = "portraits/smustafi/smustafi_03.png";
				public static readonly string PORTRAITS_SMUSTAFI_SMUSTAFI_04 = "portraits/smustafi/smustafi_04.png";
				public static readonly string PORTRAITS_SOKRATIS_SOKRATIS_00 = "portraits/sokratis/sokratis_00.png";
				public static readonly string PORTRAITS_SOKRATIS_SOKRATIS_01 = "portraits/sokratis/sokratis_01.png";
				public static readonly string PORTRAITS_SOKRATIS_SOKRATIS_02 = "portraits/sokratis/sokratis_02.png";
				public static readonly string PORTRAITS_SOKRATIS_SOKRATIS_03 = "portraits/sokratis/sokratis_03.png";
				public static readonly string PORTRAITS_SOKRATIS_SOKRATIS_04 = "portraits/sokratis/sokratis_04.png";

				/// <summary>
				/// Lists the badge path and then every portrait path in declaration order: 1 badge
				/// plus 21 folders of 5 frames, 106 entries. Static field initializers run in
				/// textual order, so this array must stay below the fields it reads; if it were
				/// moved above them, those slots would hold null.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = new string[] { BADGE_ARSENAL_LOGO , PORTRAITS_AIWOBI_AIWOBI_00 , PORTRAITS_AIWOBI_AIWOBI_01 , PORTRAITS_AIWOBI_AIWOBI_02 , PORTRAITS_AIWOBI_AIWOBI_03 , PORTRAITS_AIWOBI_AIWOBI_04 , PORTRAITS_ALACAZETTE_ALACAZETTE_00 , PORTRAITS_ALACAZETTE_ALACAZETTE_01 , PORTRAITS_ALACAZETTE_ALACAZETTE_02 , PORTRAITS_ALACAZETTE_ALACAZETTE_03 , PORTRAITS_ALACAZETTE_ALACAZETTE_04 , PORTRAITS_ARAMSEY_ARAMSEY_00 , PORTRAITS_ARAMSEY_ARAMSEY_01 , PORTRAITS_ARAMSEY_ARAMSEY_02 , PORTRAITS_ARAMSEY_ARAMSEY_03 , PORTRAITS_ARAMSEY_ARAMSEY_04 , PORTRAITS_BLENO_BLENO_00 , PORTRAITS_BLENO_BLENO_01 , PORTRAITS_BLENO_BLENO_02 , PORTRAITS_BLENO_BLENO_03 , PORTRAITS_BLENO_BLENO_04 , PORTRAITS_DWELBECK_DWELBECK_00 , PORTRAITS_DWELBECK_DWELBECK_01 , PORTRAITS_DWELBECK_DWELBECK_02 , PORTRAITS_DWELBECK_DWELBECK_03 , PORTRAITS_DWELBECK_DWELBECK_04 , PORTRAITS_GXHAKA_GXHAKA_00 , PORTRAITS_GXHAKA_GXHAKA_01 , PORTRAITS_GXHAKA_GXHAKA_02 , PORTRAITS_GXHAKA_GXHAKA_03 , PORTRAITS_GXHAKA_GXHAKA_04 , PORTRAITS_HBELLERIN_HBELLERIN_00 , PORTRAITS_HBELLERIN_HBELLERIN_01 , PORTRAITS_HBELLERIN_HBELLERIN_02 , PORTRAITS_HBELLERIN_HBELLERIN_03 , PORTRAITS_HBELLERIN_HBELLERIN_04 , PORTRAITS_HMKHITARYAN_HMKHITARYAN_00 , PORTRAITS_HMKHITARYAN_HMKHITARYAN_01 , PORTRAITS_HMKHITARYAN_HMKHITARYAN_02 , PORTRAITS_HMKHITARYAN_HMKHITARYAN_03 , PORTRAITS_HMKHITARYAN_HMKHITARYAN_04 , PORTRAITS_LKOSCIELNY_LKOSCIELNY_00 , PORTRAITS_LKOSCIELNY_LKOSCIELNY_01 , PORTRAITS_LKOSCIELNY_LKOSCIELNY_02 , PORTRAITS_LKOSCIELNY_LKOSCIELNY_03 , PORTRAITS_LKOSCIELNY_LKOSCIELNY_04 , PORTRAITS_LTORREIRA_LTORREIRA_00 , PORTRAITS_LTORREIRA_LTORREIRA_01 , PORTRAITS_LTORREIRA_LTORREIRA_02 , PORTRAITS_LTORREIRA_LTORREIRA_03 , PORTRAITS_LTORREIRA_LTORREIRA_04 , PORTRAITS_MELNENY_MELNENY_00 , PORTRAITS_MELNENY_MELNENY_01 , PORTRAITS_MELNENY_MELNENY_02 , PORTRAITS_MELNENY_MELNENY_03 , PORTRAITS_MELNENY_MELNENY_04 , PORTRAITS_MGUENDOUZI_MGUENDOUZI_00 , PORTRAITS_MGUENDOUZI_MGUENDOUZI_01 , PORTRAITS_MGUENDOUZI_MGUENDOUZI_02 , PORTRAITS_MGUENDOUZI_MGUENDOUZI_03 , PORTRAITS_MGUENDOUZI_MGUENDOUZI_04 , PORTRAITS_MOZIL_MOZIL_00 , PORTRAITS_MOZIL_MOZIL_01 , PORTRAITS_MOZIL_MOZIL_02 , PORTRAITS_MOZIL_MOZIL_03 , PORTRAITS_MOZIL_MOZIL_04 , PORTRAITS_NMONREAL_NMONREAL_00 , PORTRAITS_NMONREAL_NMONREAL_01 , PORTRAITS_NMONREAL_NMONREAL_02 , PORTRAITS_NMONREAL_NMONREAL_03 , PORTRAITS_NMONREAL_NMONREAL_04 , PORTRAITS_PAUBAMEYANG_PAUBAMEYANG_00 , PORTRAITS_PAUBAMEYANG_PAUBAMEYANG_01 , PORTRAITS_PAUBAMEYANG_PAUBAMEYANG_02 , PORTRAITS_PAUBAMEYANG_PAUBAMEYANG_03 , PORTRAITS_PAUBAMEYANG_PAUBAMEYANG_04 , PORTRAITS_PCECH_PCECH_00 , PORTRAITS_PCECH_PCECH_01 , PORTRAITS_PCECH_PCECH_02 , PORTRAITS_PCECH_PCECH_03 , PORTRAITS_PCECH_PCECH_04 , PORTRAITS_RHOLDING_RHOLDING_00 , PORTRAITS_RHOLDING_RHOLDING_01 , PORTRAITS_RHOLDING_RHOLDING_02 , PORTRAITS_RHOLDING_RHOLDING_03 , PORTRAITS_RHOLDING_RHOLDING_04 , PORTRAITS_SKOLASINAC_SKOLASINAC_00 , PORTRAITS_SKOLASINAC_SKOLASINAC_01 , PORTRAITS_SKOLASINAC_SKOLASINAC_02 , PORTRAITS_SKOLASINAC_SKOLASINAC_03 , PORTRAITS_SKOLASINAC_SKOLASINAC_04 , PORTRAITS_SLIECHTSTEINER_SLIECHTSTEINER_00 , PORTRAITS_SLIECHTSTEINER_SLIECHTSTEINER_01 , PORTRAITS_SLIECHTSTEINER_SLIECHTSTEINER_02 , PORTRAITS_SLIECHTSTEINER_SLIECHTSTEINER_03 , PORTRAITS_SLIECHTSTEINER_SLIECHTSTEINER_04 , PORTRAITS_SMUSTAFI_SMUSTAFI_00 , PORTRAITS_SMUSTAFI_SMUSTAFI_01 , PORTRAITS_SMUSTAFI_SMUSTAFI_02 , PORTRAITS_SMUSTAFI_SMUSTAFI_03 , PORTRAITS_SMUSTAFI_SMUSTAFI_04 , PORTRAITS_SOKRATIS_SOKRATIS_00 , PORTRAITS_SOKRATIS_SOKRATIS_01 , PORTRAITS_SOKRATIS_SOKRATIS_02 , PORTRAITS_SOKRATIS_SOKRATIS_03 , PORTRAITS_SOKRATIS_SOKRATIS_04};

			}
		}

		/// <summary>
		/// Its paths start with arsenal/kits/, while the Kit nested in arsenal_players uses paths
		/// starting at kits/, so the two classes share a name but supply different keys.
		/// </summary>
		public sealed class Kit {
			public sealed class UI {
				/// <summary>
				/// Only a path string is held here; nothing in this class opens or loads the
				/// texture file.
				/// </summary>
				public static readonly string ARSENAL_KITS_KIT_GOAL_KEEPER_TEXTURES_KIT_HOME_GOALKEEPER = "arsenal/kits/kit_goalkeeper/textures/kit_home_goalkeeper.png";
				public static readonly string ARSENAL_KITS_KIT_PLAYER_TEXTURES_KIT_HOME = "arsenal/kits/kit_player/textures/kit_home.png";

				/// <summary>
				/// Copies both kit paths into m_AssetToBundleRelation with the value
				/// AssetBundleName. Both names are resolved through the enclosing
				/// arsenal_2019_players class rather than arsenal_players, so the dictionary and
				/// bundle name they reach are that class's members.
				/// </summary>
				public static void Init()
				{
					// The loop walks NAMES_ARRAY rather than the fields, so the array alone
					// decides what gets registered.
					foreach(string lItem in NAMES_ARRAY)
					{
						// Writing through the indexer adds a new key or overwrites an existing
						// one, so calling Init twice leaves one entry per path instead of
						// throwing, as Add would on a duplicate key.
						m_AssetToBundleRelation[lItem] = AssetBundleName;
					}
				}

				/// <summary>
				/// Init reads only this array, so a path declared above but left out of it is never
				/// registered, and a lookup for that path returns null.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = new string[] { ARSENAL_KITS_KIT_GOAL_KEEPER_TEXTURES_KIT_HOME_GOALKEEPER , ARSENAL_KITS_KIT_PLAYER_TEXTURES_KIT_HOME};

			}
		}
	}

	public sealed partial class arsenal_players
	{
		/// <summary>
		/// Every asset registered by this class maps to this value; GetAssetNamesInBundle compares
		/// against it with String.Equals, which is ordinal and case-sensitive.
		/// </summary>
		public static readonly string AssetBundleName = "arsenal_players";
		/// <summary>
		/// All nested Init methods of this class write into this one static dictionary, keyed by
		/// asset name with the bundle name as value. StringDictionary treats keys
		/// case-insensitively and stores them lowercased, so "AIVOBI_00.PNG" and "aivobi_00.png"
		/// reach the same entry.
		/// </summary>
		private static System.Collections.Specialized.StringDictionary m_AssetToBundleRelation = new System.Collections.Specialized.StringDictionary();

		/// <summary>
		/// Looks the name up in the shared dictionary and returns the stored bundle name. A name
		/// that was never registered, or any name before Init has run, yields null, and a null
		/// argument makes the StringDictionary indexer throw ArgumentNullException.
		/// </summary>
		public static string FindBundleForAsset(string lAssetName)
		{
			// Example after Init: "arsenal_logo.png" gives "arsenal_players", but
			// "badge/arsenal_logo.png" gives null, because only the bare file name was registered
			// in this dictionary.
			return m_AssetToBundleRelation[lAssetName];
		}

		/// <summary>
		/// Returns every registered asset name, but only when lBundleName equals "arsenal_players"
		/// exactly; "Arsenal_Players", any other bundle name and null all fail the check and reach
		/// the final return.
		/// </summary>
		public static string[] GetAssetNamesInBundle(string lBundleName)
		{
			// Calling Equals on AssetBundleName, not on the argument, means a null lBundleName
			// simply compares false instead of throwing.
			if(AssetBundleName.Equals(lBundleName))
			{
				// The array is sized from the current count, so the result reflects only the Init
				// calls made so far: after Badge.UI.Init and Kit.UI.Init alone it holds 3 names,
				// and before any Init it is an empty array.
				string[] lResult = new string[m_AssetToBundleRelation.Count];
				// Keys come back in the dictionary's lowercased form and in hash order, not in
				// declaration order, so callers must not rely on any order. The copy is a new
				// array, so changing it leaves the dictionary as it was.
				m_AssetToBundleRelation.Keys.CopyTo(lResult, 0);
				return lResult;
			}

			// A bundle name this class does not own yields null rather than an empty array, so
			// callers must check for null before they iterate.
			return null;
		}

		/// <summary>
		/// Fills m_AssetToBundleRelation by running each nested Init in turn and must run before
		/// either lookup method returns anything useful. Every call writes the same bundle name, so
		/// the order of the calls changes no lookup result. A second run only overwrites identical
		/// values.
		/// </summary>
		public static void Init()
		{
			// Badge comes first and registers the logo under its bare file name.
			Badge.UI.Init();
			// Registers the two kit texture paths, which keep their kits/ prefix.
			Kit.UI.Init();
		  // Each portrait class adds the entries of its own NAMES_ARRAY. A class added under
		  // Portraits is not registered until a call to its Init is added to this list.
		  Portraits.AIvobi.Init();
		  Portraits.ALacazette.Init();
		  Portraits.ARamsey.Init();
		  Portraits.ASanchez.Init();
		  Portraits.CChambers.Init();
		  Portraits.CJenkinson.Init();
		  Portraits.DOspina.Init();
		  Portraits.DWelbeck.Init();
		  Portraits.HBellerin.Init();
		  Portraits.HMkhitaryan.Init();
		  Portraits.JCampbell.Init();
		  Portraits.JWilshere.Init();
		  Portraits.KMavropanos.Init();
		  Portraits.LKoscielny.Init();
		  Portraits.MOzil.Init();
		  Portraits.NMonreal.Init();
		  Portraits.PAubameyang.Init();
		  Portraits.PCech.Init();
		  Portraits.PMertesacker.Init();
		  Portraits.RNelson.Init();
		  Portraits.SCazorla.Init();
		  Portraits.SKolasinac.Init();
		  Portraits.SMustafi.Init();
		  Portraits.TWalcott.Init();
		}

		/// <summary>
		/// Holds a single logo entry; it is grouped under a UI class like Kit.
		/// </summary>
		public sealed class Badge{
			public sealed class UI
			{
				/// <summary>
				/// A bare file name with no badge/ folder, unlike the logo path used by
				/// arsenal_2019_players.
				/// </summary>
				public static readonly string ARSENAL_LOGO = "arsenal_logo.png";

				/// <summary>
				/// Writes the one logo key into the shared dictionary of arsenal_players.
				/// </summary>
				public static void Init()
				{
					foreach(string lItem in NAMES_ARRAY)
					{
						m_AssetToBundleRelation[lItem] = AssetBundleName;
					}
				}

				/// <summary>
				/// A one-element array: a second badge would need a field and an entry here before
				/// Init could register it.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = new string[] { ARSENAL_LOGO};

			}
		}

		/// <summary>
		/// Kit textures for this bundle; the paths are relative and begin at kits/.
		/// </summary>
		public sealed class Kit{
			public sealed class UI
			{
				/// <summary>
				/// The goalkeeper texture sits under kit_goalkeeper/textures, apart from the
				/// outfield texture below it.
				/// </summary>
				public static readonly string KITS_KIT_GOAL_KEEPER_TEXTURES_KIT_HOME_GOALKEEPER = "kits/kit_goalkeeper/textures/kit_home_goalkeeper.png";
				public static readonly string KITS_KIT_PLAYER_TEXTURES_KIT_HOME = "kits/kit_player/textures/kit_home.png";

				/// <summary>
				/// Adds the two kit keys, overwriting them if they are already present.
				/// </summary>
				public static void Init()
				{
					foreach(string lItem in NAMES_ARRAY)
					{
						m_AssetToBundleRelation[lItem] = AssetBundleName;
					}
				}

				/// <summary>
				/// Order in this array has no effect on lookups, because every key maps to the same
				/// bundle name.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = new string[] { KITS_KIT_GOAL_KEEPER_TEXTURES_KIT_HOME_GOALKEEPER , KITS_KIT_PLAYER_TEXTURES_KIT_HOME};

			}
		}
		public sealed partial class Portraits{
			/// <summary>
			/// Five portrait frames, 00 to 04, stored as bare file names with no portraits/ folder
			/// prefix.
			/// </summary>
			public sealed class AIvobi
			{
				public static readonly string AIVOBI_00 = "aivobi_00.png";
				public static readonly string AIVOBI_01 = "aivobi_01.png";
				public static readonly string AIVOBI_02 = "aivobi_02.png";
				public static readonly string AIVOBI_03 = "aivobi_03.png";
				public static readonly string AIVOBI_04 = "aivobi_04.png";

				/// <summary>
				/// Registers the five frames so that FindBundleForAsset resolves each of them to
				/// "arsenal_players".
				/// </summary>
				public static void Init()
				{
					foreach(string lItem in NAMES_ARRAY)
					{
						m_AssetToBundleRelation[lItem] = AssetBundleName;
					}
				}

				/// <summary>
				/// All five fields must appear here; a frame missing from the array would stay
				/// unregistered.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = new string[] { AIVOBI_00 , AIVOBI_01 , AIVOBI_02 , AIVOBI_03 , AIVOBI_04};

			}
			/// <summary>
			/// Same layout as AIvobi: five frames named with the suffixes _00 to _04.
			/// </summary>
			public sealed class ALacazette
			{
				public static readonly string ALACAZETTE_00 = "alacazette_00.png";
				public static readonly string ALACAZETTE_01 = "alacazette_01.png";
				public static readonly string ALACAZETTE_02 = "alacazette_02.png";
				public static readonly string ALACAZETTE_03 = "alacazette_03.png";
				public static readonly string ALACAZETTE_04 = "alacazette_04.png";

				/// <summary>
				/// Keys are stored lowercased, and these names are already lowercase, so they come
				/// back unchanged from GetAssetNamesInBundle.
				/// </summary>
				public static void Init()
				{
					foreach(string lItem in NAMES_ARRAY)
					{
						m_AssetToBundleRelation[lItem] = AssetBundleName;
					}
				}

				/// <summary>
				/// Five entries, added through the indexer so that repeated calls do not throw.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = new string[] { ALACAZETTE_00 , ALACAZETTE_01 , ALACAZETTE_02 , ALACAZETTE_03 , ALACAZETTE_04};

			}
			/// <summary>
			/// Another five-frame set, following the same naming and registration pattern.
			/// </summary>
			public sealed class ARamsey
			{
				public static readonly string ARAMSEY_00 = "aramsey_00.png";
				public static readonly string ARAMSEY_01 = "aramsey_01.png";
				public static readonly string ARAMSEY_02 = "aramsey_02.png";
				public static readonly string ARAMSEY_03 = "aramsey_03.png";
				public static readonly string ARAMSEY_04 = "aramsey_04.png";

				/// <summary>
				/// Every frame is registered with the shared AssetBundleName, never with a
				/// per-player bundle.
				/// </summary>
				public static void Init()
				{
					foreach(string lItem in NAMES_ARRAY)
					{
						m_AssetToBundleRelation[lItem] = AssetBundleName;
					}
				}

				/// <summary>
				/// The registration loop reads this array; the fields above it are only the values
				/// that fill it.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = new string[] { ARAMSEY_00 , ARAMSEY_01 , ARAMSEY_02 , ARAMSEY_03 , ARAMSEY_04};

			}
			/// <summary>
			/// Five frames; the pattern is unchanged, so lookup behaviour matches the other
			/// portrait classes.
			/// </summary>
			public sealed class ASanchez
			{
				public static readonly string ASANCHEZ_00 = "asanchez_00.png";
				public static readonly string ASANCHEZ_01 = "asanchez_01.png";
				public static readonly string ASANCHEZ_02 = "asanchez_02.png";
				public static readonly string ASANCHEZ_03 = "asanchez_03.png";
				public static readonly string ASANCHEZ_04 = "asanchez_04.png";

				/// <summary>
				/// Each key is written once per call, and a duplicate from another class would
				/// collapse into the same entry.
				/// </summary>
				public static void Init()
				{
					foreach(string lItem in NAMES_ARRAY)
					{
						m_AssetToBundleRelation[lItem] = AssetBundleName;
					}
				}

				/// <summary>
				/// Must stay below its fields so that the static initializers see non-null values.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = new string[] { ASANCHEZ_00 , ASANCHEZ_01 , ASANCHEZ_02 , ASANCHEZ_03 , ASANCHEZ_04};

			}
			/// <summary>
			/// Five-frame portrait set registered like the others.
			/// </summary>
			public sealed class CChambers
			{
				public static readonly string CCHAMBERS_00 = "cchambers_00.png";
				public static readonly string CCHAMBERS_01 = "cchambers_01.png";
				public static readonly string CCHAMBERS_02 = "cchambers_02.png";
				public static readonly string CCHAMBERS_03 = "cchambers_03.png";
				public static readonly string CCHAMBERS_04 = "cchambers_04.png";

				/// <summary>
				/// After this runs, the dictionary count grows by five unless some of these names
				/// were already present.
				/// </summary>
				public static void Init()
				{
					foreach(string lItem in NAMES_ARRAY)
					{
						m_AssetToBundleRelation[lItem] = AssetBundleName;
					}
				}

				/// <summary>
				/// The entries keep the field order _00 to _04, though the dictionary does not
				/// preserve that order.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = new string[] { CCHAMBERS_00 , CCHAMBERS_01 , CCHAMBERS_02 , CCHAMBERS_03 , CCHAMBERS_04};

			}
			/// <summary>
			/// Five-frame portrait set with the same file-name pattern.
			/// </summary>
			public sealed class CJenkinson
			{
				public static readonly string CJENKINSON_00 = "cjenkinson_00.png";
				public static readonly string CJENKINSON_01 = "cjenkinson_01.png";
				public static readonly string CJENKINSON_02 = "cjenkinson_02.png";
				public static readonly string CJENKINSON_03 = "cjenkinson_03.png";
				public static readonly string CJENKINSON_04 = "cjenkinson_04.png";

				/// <summary>
				/// Adds these five names to the same dictionary that FindBundleForAsset reads.
				/// </summary>
				public static void Init()
				{
					foreach(string lItem in NAMES_ARRAY)
					{
						m_AssetToBundleRelation[lItem] = AssetBundleName;
					}
				}

				/// <summary>
				/// Removing a name here would make its lookup return null after Init.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = new string[] { CJENKINSON_00 , CJENKINSON_01 , CJENKINSON_02 , CJENKINSON_03 , CJENKINSON_04};

			}
			public sealed partial class DOspina
			{
				/// <summary>
				/// Runs the same loop over this class's NAMES_ARRAY and writes each entry with
				/// AssetBundleName.
				/// </summary>
				public static void Init()
				{
					// Each name in the array becomes a key; a null entry would make the
					// StringDictionary indexer throw ArgumentNullException.
					foreach(string lItem in NAMES_ARRAY)
					{
						// Like its sibling classes, this only adds or overwrites keys and never
						// removes them, so entries stay registered for the life of the process.
						m_AssetToBundleRelation[lItem] = AssetBundleName;
					}
				}
			}
		}
	}
}
