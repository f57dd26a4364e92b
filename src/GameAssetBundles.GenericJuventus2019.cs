/*
 * Records which asset bundle holds each asset file name, and answers lookups against those
 * records. The portrait classes from Bovme to Tyler each list five PNG names in NAMES_ARRAY, and
 * their Init writes every listed name as a key into an m_AssetToBundleRelation map, with
 * generic_players.AssetBundleName as the value. juventus_2019_players keeps its own private
 * StringDictionary. Its Init fills that dictionary through Juventus.UI.Init and then Kit.UI.Init,
 * after which FindBundleForAsset and GetAssetNamesInBundle read from it. Lookups made before that
 * Init find an empty map.
 */
using System.Collections.Specialized;

public sealed partial class GameAssetBundles
{
	public sealed partial class generic_players
	{
		
		///////////////////////////////////////////////////

		public sealed partial class Portraits
		{
			public sealed partial class Boqui
			{
				/// <summary>
				/// Five name variants per portrait, numbered 00 to 04, all lowercase with a .png
				/// suffix. The same scheme repeats in every class below.
				/// </summary>
				public static readonly string 		BOQUI_00 		= "boqui_00.png";
				public static readonly string 		BOQUI_01 		= "boqui_01.png";
				public static readonly string 		BOQUI_02 		= "boqui_02.png";
				public static readonly string 		BOQUI_03 		= "boqui_03.png";
				public static readonly string 		BOQUI_04 		= "boqui_04.png";

				/// <summary>
				/// Static field initializers run in text order, so this array must stay below the
				/// five constants. If it moved above them, it would capture five nulls instead of
				/// the file names.
				/// </summary>
				public static readonly string[]     NAMES_ARRAY = { BOQUI_00, BOQUI_01, BOQUI_02, BOQUI_03, BOQUI_04		};
			}

			public sealed class Bovme
			{
				/// <summary>
				/// A simple-name lookup from here searches Bovme, Portraits, generic_players and
				/// GameAssetBundles only. This map is therefore never the private one in
				/// juventus_2019_players, which lives in a sibling class.
				/// </summary>
				static public 	void 		Init()
				{
					// Each name becomes its own key, for example "bovme_00.png" mapped to
					// generic_players.AssetBundleName. Five entries are written per call.
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = generic_players.AssetBundleName;
				}
				public static readonly string 		BOVME_00 		= "bovme_00.png";
				public static readonly string 		BOVME_01 		= "bovme_01.png";
				public static readonly string 		BOVME_02 		= "bovme_02.png";
				public static readonly string 		BOVME_03 		= "bovme_03.png";
				public static readonly string 		BOVME_04 		= "bovme_04.png";

				/// <summary>
				/// Holds exactly the five constants above, in index order, so NAMES_ARRAY[2] is
				/// BOVME_02. Init registers whatever this array holds, so a constant left out of it
				/// is never mapped.
				/// </summary>
				public static readonly string[]     NAMES_ARRAY = { BOVME_00, BOVME_01, BOVME_02, BOVME_03, BOVME_04		};
			}

			public sealed class Carlos
			{
				/// <summary>
				/// Same registration as Bovme.Init. After it runs, carlos_00.png through
				/// carlos_04.png all map to the generic_players bundle name.
				/// </summary>
				static public 	void 		Init()
				{
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = generic_players.AssetBundleName;
				}
				public static readonly string 		CARLOS_00 		= "carlos_00.png";
				public static readonly string 		CARLOS_01 		= "carlos_01.png";
				public static readonly string 		CARLOS_02 		= "carlos_02.png";
				public static readonly string 		CARLOS_03 		= "carlos_03.png";
				public static readonly string 		CARLOS_04 		= "carlos_04.png";

				/// <summary>
				/// A new variant such as CARLOS_05 must also be appended here, or Init will not
				/// register it.
				/// </summary>
				public static readonly string[]     NAMES_ARRAY = { CARLOS_00, CARLOS_01, CARLOS_02, CARLOS_03, CARLOS_04		};
			}

			public sealed class Chima
			{
				static public 	void 		Init()
				{
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = generic_players.AssetBundleName;
				}
				public static readonly string 		CHIMA_00 		= "chima_00.png";
				public static readonly string 		CHIMA_01 		= "chima_01.png";
				public static readonly string 		CHIMA_02 		= "chima_02.png";
				public static readonly string 		CHIMA_03 		= "chima_03.png";
				public static readonly string 		CHIMA_04 		= "chima_04.png";

				public static readonly string[]     NAMES_ARRAY = { CHIMA_00, CHIMA_01, CHIMA_02, CHIMA_03, CHIMA_04		};
			}

			public sealed class Edini
			{
				static public 	void 		Init()
				{
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = generic_players.AssetBundleName;
				}
				public static readonly string 		EDINI_00 		= "edini_00.png";
				public static readonly string 		EDINI_01 		= "edini_01.png";
				public static readonly string 		EDINI_02 		= "edini_02.png";
				public static readonly string 		EDINI_03 		= "edini_03.png";
				public static readonly string 		EDINI_04 		= "edini_04.png";

				public static readonly string[]     NAMES_ARRAY = { EDINI_00, EDINI_01, EDINI_02, EDINI_03, EDINI_04		};
			}

			public sealed class Espas
			{
				static public 	void 		Init()
				{
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = generic_players.AssetBundleName;
				}
				public static readonly string 		ESPAS_00 		= "espas_00.png";
				public static readonly string 		ESPAS_01 		= "espas_01.png";
				public static readonly string 		ESPAS_02 		= "espas_02.png";
				public static readonly string 		ESPAS_03 		= "espas_03.png";
				public static readonly string 		ESPAS_04 		= "espas_04.png";

				public static readonly string[]     NAMES_ARRAY = { ESPAS_00, ESPAS_01, ESPAS_02, ESPAS_03, ESPAS_04		};
			}

			public sealed class Fegro
			{
				static public 	void 		Init()
				{
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = generic_players.AssetBundleName;
				}
				public static readonly string 		FEGRO_00 		= "fegro_00.png";
				public static readonly string 		FEGRO_01 		= "fegro_01.png";
				public static readonly string 		FEGRO_02 		= "fegro_02.png";
				public static readonly string 		FEGRO_03 		= "fegro_03.png";
				public static readonly string 		FEGRO_04 		= "fegro_04.png";

				public static readonly string[]     NAMES_ARRAY = { FEGRO_00, FEGRO_01, FEGRO_02, FEGRO_03, FEGRO_04		};
			}

			public sealed class Flaiy
			{
				static public 	void 		Init()
				{
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = generic_players.AssetBundleName;
				}
				public static readonly string 		FLAIY_00 		= "flaiy_00.png";
				public static readonly string 		FLAIY_01 		= "flaiy_01.png";
				public static readonly string 		FLAIY_02 		= "flaiy_02.png";
				public static readonly string 		FLAIY_03 		= "flaiy_03.png";
				public static readonly string 		FLAIY_04 		= "flaiy_04.png";

				public static readonly string[]     NAMES_ARRAY = { FLAIY_00, FLAIY_01, FLAIY_02, FLAIY_03, FLAIY_04		};
			}

			/// <summary>
			/// Even with a four-letter prefix, the naming matches the others: gary_00.png to
			/// gary_04.png, registered by this Init under generic_players.AssetBundleName.
			/// </summary>
			public sealed class Gary
			{
				static public 	void 		Init()
				{
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = generic_players.AssetBundleName;
				}
				public static readonly string 		GARY_00 		= "gary_00.png";
				public static readonly string 		GARY_01 		= "gary_01.png";
				public static readonly string 		GARY_02 		= "gary_02.png";
				public static readonly string 		GARY_03 		= "gary_03.png";
				public static readonly string 		GARY_04 		= "gary_04.png";

				public static readonly string[]     NAMES_ARRAY = { GARY_00, GARY_01, GARY_02, GARY_03, GARY_04		};
			}

			public sealed class George
			{
				static public 	void 		Init()
				{
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = generic_players.AssetBundleName;
				}
				public static readonly string 		GEORGE_00 		= "george_00.png";
				public static readonly string 		GEORGE_01 		= "george_01.png";
				public static readonly string 		GEORGE_02 		= "george_02.png";
				public static readonly string 		GEORGE_03 		= "george_03.png";
				public static readonly string 		GEORGE_04 		= "george_04.png";

				public static readonly string[]     NAMES_ARRAY = { GEORGE_00, GEORGE_01, GEORGE_02, GEORGE_03, GEORGE_04		};
			}

			public sealed class Gunta
			{
				static public 	void 		Init()
				{
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = generic_players.AssetBundleName;
				}
				public static readonly string 		GUNTA_00 		= "gunta_00.png";
				public static readonly string 		GUNTA_01 		= "gunta_01.png";
				public static readonly string 		GUNTA_02 		= "gunta_02.png";
				public static readonly string 		GUNTA_03 		= "gunta_03.png";
				public static readonly string 		GUNTA_04 		= "gunta_04.png";

				public static readonly string[]     NAMES_ARRAY = { GUNTA_00, GUNTA_01, GUNTA_02, GUNTA_03, GUNTA_04		};
			}

			public sealed class Jesse
			{
				static public 	void 		Init()
				{
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = generic_players.AssetBundleName;
				}
				public static readonly string 		JESSE_00 		= "jesse_00.png";
				public static readonly string 		JESSE_01 		= "jesse_01.png";
				public static readonly string 		JESSE_02 		= "jesse_02.png";
				public static readonly string 		JESSE_03 		= "jesse_03.png";
				public static readonly string 		JESSE_04 		= "jesse_04.png";

				public static readonly string[]     NAMES_ARRAY = { JESSE_00, JESSE_01, JESSE_02, JESSE_03, JESSE_04		};
			}

			public sealed class Jomba
			{
				static public 	void 		Init()
				{
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = generic_players.AssetBundleName;
				}
				public static readonly string 		JOMBA_00 		= "jomba_00.png";
				public static readonly string 		JOMBA_01 		= "jomba_01.png";
				public static readonly string 		JOMBA_02 		= "jomba_02.png";
				public static readonly string 		JOMBA_03 		= "jomba_03.png";
				public static readonly string 		JOMBA_04 		= "jomba_04.png";

				public static readonly string[]     NAMES_ARRAY = { JOMBA_00, JOMBA_01, JOMBA_02, JOMBA_03, JOMBA_04		};
			}

			/// <summary>
			/// Mavrik has a six-letter prefix, but the pattern is unchanged: five keys,
			/// mavrik_00.png to mavrik_04.png, all mapped to the generic bundle.
			/// </summary>
			public sealed class Mavrik
			{
				static public 	void 		Init()
				{
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = generic_players.AssetBundleName;
				}
				public static readonly string 		MAVRIK_00 		= "mavrik_00.png";
				public static readonly string 		MAVRIK_01 		= "mavrik_01.png";
				public static readonly string 		MAVRIK_02 		= "mavrik_02.png";
				public static readonly string 		MAVRIK_03 		= "mavrik_03.png";
				public static readonly string 		MAVRIK_04 		= "mavrik_04.png";

				public static readonly string[]     NAMES_ARRAY = { MAVRIK_00, MAVRIK_01, MAVRIK_02, MAVRIK_03, MAVRIK_04		};
			}

			public sealed class Rene
			{
				static public 	void 		Init()
				{
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = generic_players.AssetBundleName;
				}
				public static readonly string 		RENE_00 		= "rene_00.png";
				public static readonly string 		RENE_01 		= "rene_01.png";
				public static readonly string 		RENE_02 		= "rene_02.png";
				public static readonly string 		RENE_03 		= "rene_03.png";
				public static readonly string 		RENE_04 		= "rene_04.png";

				public static readonly string[]     NAMES_ARRAY = { RENE_00, RENE_01, RENE_02, RENE_03, RENE_04		};
			}

			public sealed class Steph
			{
				static public 	void 		Init()
				{
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = generic_players.AssetBundleName;
				}
				public static readonly string 		STEPH_00 		= "steph_00.png";
				public static readonly string 		STEPH_01 		= "steph_01.png";
				public static readonly string 		STEPH_02 		= "steph_02.png";
				public static readonly string 		STEPH_03 		= "steph_03.png";
				public static readonly string 		STEPH_04 		= "steph_04.png";

				public static readonly string[]     NAMES_ARRAY = { STEPH_00, STEPH_01, STEPH_02, STEPH_03, STEPH_04		};
			}

			public sealed class Sven
			{
				static public 	void 		Init()
				{
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = generic_players.AssetBundleName;
				}
				public static readonly string 		SVEN_00 		= "sven_00.png";
				public static readonly string 		SVEN_01 		= "sven_01.png";
				public static readonly string 		SVEN_02 		= "sven_02.png";
				public static readonly string 		SVEN_03 		= "sven_03.png";
				public static readonly string 		SVEN_04 		= "sven_04.png";

				public static readonly string[]     NAMES_ARRAY = { SVEN_00, SVEN_01, SVEN_02, SVEN_03, SVEN_04		};
			}

			public sealed class Tambo
			{
				static public 	void 		Init()
				{
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = generic_players.AssetBundleName;
				}
				public static readonly string 		TAMBO_00 		= "tambo_00.png";
				public static readonly string 		TAMBO_01 		= "tambo_01.png";
				public static readonly string 		TAMBO_02 		= "tambo_02.png";
				public static readonly string 		TAMBO_03 		= "tambo_03.png";
				public static readonly string 		TAMBO_04 		= "tambo_04.png";

				public static readonly string[]     NAMES_ARRAY = { TAMBO_00, TAMBO_01, TAMBO_02, TAMBO_03, TAMBO_04		};
			}

			public sealed class Tolos
			{
				static public 	void 		Init()
				{
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = generic_players.AssetBundleName;
				}
				public static readonly string 		TOLOS_00 		= "tolos_00.png";
				public static readonly string 		TOLOS_01 		= "tolos_01.png";
				public static readonly string 		TOLOS_02 		= "tolos_02.png";
				public static readonly string 		TOLOS_03 		= "tolos_03.png";
				public static readonly string 		TOLOS_04 		= "tolos_04.png";

				public static readonly string[]     NAMES_ARRAY = { TOLOS_00, TOLOS_01, TOLOS_02, TOLOS_03, TOLOS_04		};
			}

			/// <summary>
			/// Last portrait class. Like the others from Bovme on, its Init must be called before
			/// any lookup can resolve tyler_* names to the generic_players bundle.
			/// </summary>
			public sealed class Tyler
			{
				static public 	void 		Init()
				{
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = generic_players.AssetBundleName;
				}
				public static readonly string 		TYLER_00 		= "tyler_00.png";
				public static readonly string 		TYLER_01 		= "tyler_01.png";
				public static readonly string 		TYLER_02 		= "tyler_02.png";
				public static readonly string 		TYLER_03 		= "tyler_03.png";
				public static readonly string 		TYLER_04 		= "tyler_04.png";

				public static readonly string[]     NAMES_ARRAY = { TYLER_00, TYLER_01, TYLER_02, TYLER_03, TYLER_04		};
			}
		}



	}

	public sealed partial class juventus_2019_players
	{
		
		/// <summary>
		/// GetAssetNamesInBundle compares callers' bundle names to this value with ordinal,
		/// case-sensitive equality. Juventus.UI.Init also stores it as the value for every name it
		/// registers.
		/// </summary>
		public static readonly string AssetBundleName = "juventus_2019_players";

		#region code inserting
		#endregion
		///////////////////////////////////////////////////

		public static string FindBundleForAsset(string lAssetName) {
			// StringDictionary lowercases keys, so lookups ignore case: "ABC.png" finds a key
			// stored as "abc.png". An unregistered name returns null, and a null argument throws
			// ArgumentNullException. Before Init runs, every lookup returns null.
			return m_AssetToBundleRelation[lAssetName];
		}

		public static string[] GetAssetNamesInBundle(string lBundleName) {
			
			// string.Equals here is ordinal and case-sensitive, so "Juventus_2019_Players" does
			// not match and yields null. A null argument makes Equals return false, so it also
			// yields null instead of throwing.
			if (AssetBundleName.Equals(lBundleName)) {
				// The array is sized from the current entry count. Before Init this is 0, so a
				// matching bundle name still returns an empty array, never null. A null result
				// therefore only ever means the name did not match.
				string[] resultString = new string[m_AssetToBundleRelation.Count];
				// The keys come back in StringDictionary's lowercased form and in its internal
				// hash order, not in registration order. Callers that need a fixed order must sort
				// the result.
				m_AssetToBundleRelation.Keys.CopyTo(resultString, 0);
				return resultString;
			}

			return null;
		}
		/// <summary>
		/// Private to this class, so only its own methods and nested types such as Juventus.UI can
		/// write to it. The generic_players portrait classes cannot reach it by simple name and do
		/// not fill it.
		/// </summary>
		private static StringDictionary 	m_AssetToBundleRelation 			= new StringDictionary();

		public sealed partial class Juventus
		{
			
			public sealed partial class UI
			{
				
				/// <summary>
				/// Inside this nested class, m_AssetToBundleRelation and AssetBundleName resolve to
				/// juventus_2019_players' members. The names in UI's NAMES_ARRAY therefore land in
				/// this class's private map, tagged "juventus_2019_players". Writing a key again
				/// replaces its value, so repeated calls leave the same entries.
				/// </summary>
				public static void 		Init()
				{
					foreach (var lAssetName in NAMES_ARRAY)
						m_AssetToBundleRelation[lAssetName] = AssetBundleName;
				}
			}

		}

			/// <summary>
			/// This must run before FindBundleForAsset or GetAssetNamesInBundle are expected to
			/// find anything, since the map starts empty. Juventus.UI.Init runs first and
			/// Kit.UI.Init second. If both store the same key, the later call decides the value.
			/// </summary>
			public static void 		Init()
		{
			Juventus.UI.Init();
			Kit.UI.Init();
		}
	}

}
