/*
 * Maps asset names to bundle names. Each bundle class holds its own name and a static
 * StringDictionary, and each nested group class holds a NAMES_ARRAY whose Init writes every name
 * into that dictionary, with the bundle's name as the value. Portrait builds the five file names
 * from one player stem, so a portrait group is filled from that single stem. No Init runs on its
 * own, and until one is called, lookups find nothing for its names. Init can run more than once,
 * since setting an existing key again stores the same value.
 */
using System.Collections.Specialized;

/// <summary>
/// The pieces of GameAssetBundles that the other parts call and none of them declares: the
/// headers of some bundles, and the portrait groups their Init methods list. The art names of the
/// 2019 team and kit groups are not known, so those groups list none.
/// </summary>
public sealed partial class GameAssetBundles
{
	/// <summary>
	/// The five portrait names of a player, as every portrait group lists them: "stem_00.png" to
	/// "stem_04.png".
	/// </summary>
	private static string[] Portrait(string lStem)
	{
		// The array always has five slots, so every portrait group lists exactly five names,
		// indexed 0 to 4.
		string[] lNames = new string[5];
		for (int i = 0; i < lNames.Length; i++)
		{
			// The "_0" part pads the index to only one digit: stem "mozil" gives "mozil_00.png"
			// through "mozil_04.png", but an index of 10 or more would give "_010", so the length
			// must stay below 10.
			lNames[i] = lStem + "_0" + i + ".png";
		}
		return lNames;
	}

	public sealed partial class arsenal_2019_players
	{
		/// <summary>
		/// Static and readonly, so the name is fixed once the class is initialised; the string
		/// matches the class name.
		/// </summary>
		public static readonly string AssetBundleName = "arsenal_2019_players";
		/// <summary>
		/// One dictionary per bundle class, created empty. StringDictionary lower-cases its keys,
		/// so "MOzil_00.png" and "mozil_00.png" are the same key.
		/// </summary>
		private static StringDictionary m_AssetToBundleRelation = new StringDictionary();
	}

	public sealed partial class dortmund_players
	{
		/// <summary>
		/// Same layout as the other bundle headers: a fixed name and its own empty asset-to-bundle
		/// dictionary.
		/// </summary>
		public static readonly string AssetBundleName = "dortmund_players";
		private static StringDictionary m_AssetToBundleRelation = new StringDictionary();
	}

	public sealed partial class juventus_players
	{
		public static readonly string AssetBundleName = "juventus_players";
		private static StringDictionary m_AssetToBundleRelation = new StringDictionary();
	}

	public sealed partial class monaco_2019_players
	{
		public static readonly string AssetBundleName = "monaco_2019_players";
		private static StringDictionary m_AssetToBundleRelation = new StringDictionary();
	}

	public sealed partial class porto_players
	{
		public static readonly string AssetBundleName = "porto_players";
		private static StringDictionary m_AssetToBundleRelation = new StringDictionary();
	}

	public sealed partial class juventus_2019_players
	{
		public sealed partial class Juventus
		{
			public sealed partial class UI
			{
				/// <summary>
				/// An empty array, so this group has nothing to map.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = new string[0];
			}
		}

		public sealed class Kit
		{
			public sealed class UI
			{
				public static readonly string[] NAMES_ARRAY = new string[0];
				/// <summary>
				/// Loops over the NAMES_ARRAY of Kit.UI, not that of Juventus.UI. With the array
				/// empty, the loop runs zero times and the dictionary is left unchanged.
				/// </summary>
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
		}
	}

	public sealed partial class liverpool_2019_players
	{
		public sealed partial class Liverpool
		{
			public sealed partial class UI
			{
				/// <summary>
				/// Also empty, like the Juventus group above.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = new string[0];
			}
		}

		public sealed class Kit
		{
			public sealed class UI
			{
				public static readonly string[] NAMES_ARRAY = new string[0];
				/// <summary>
				/// m_AssetToBundleRelation and AssetBundleName are resolved from the enclosing
				/// classes, nearest first; the empty array means no entry is written.
				/// </summary>
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
		}
	}

	public sealed partial class arsenal_players
	{
		public sealed partial class Portraits
		{
			public sealed partial class DOspina
			{
				/// <summary>
				/// Initialised on the first use of the class: Portrait("dospina") yields
				/// dospina_00.png to dospina_04.png.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = Portrait("dospina");
			}
			public sealed class DWelbeck
			{
				public static readonly string[] NAMES_ARRAY = Portrait("dwelbeck");
				/// <summary>
				/// Each Init writes the group's five names with the bundle's name as the value. A
				/// key already present is overwritten with that same value, so calling Init twice
				/// changes nothing.
				/// </summary>
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class HBellerin
			{
				public static readonly string[] NAMES_ARRAY = Portrait("hbellerin");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class HMkhitaryan
			{
				public static readonly string[] NAMES_ARRAY = Portrait("hmkhitaryan");
				/// <summary>
				/// Portrait names are already lower case, so the dictionary's lower-casing of keys
				/// leaves them as they are.
				/// </summary>
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class JCampbell
			{
				public static readonly string[] NAMES_ARRAY = Portrait("jcampbell");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class JWilshere
			{
				public static readonly string[] NAMES_ARRAY = Portrait("jwilshere");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class KMavropanos
			{
				public static readonly string[] NAMES_ARRAY = Portrait("kmavropanos");
				/// <summary>
				/// Groups are independent: calling one Init maps only that player's five names, not
				/// the rest of the bundle.
				/// </summary>
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class LKoscielny
			{
				public static readonly string[] NAMES_ARRAY = Portrait("lkoscielny");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class MOzil
			{
				public static readonly string[] NAMES_ARRAY = Portrait("mozil");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class NMonreal
			{
				public static readonly string[] NAMES_ARRAY = Portrait("nmonreal");
				/// <summary>
				/// Init reads NAMES_ARRAY, which forces the static initialiser, and so Portrait, to
				/// run before the loop starts.
				/// </summary>
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class PAubameyang
			{
				public static readonly string[] NAMES_ARRAY = Portrait("paubameyang");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class PCech
			{
				public static readonly string[] NAMES_ARRAY = Portrait("pcech");
				/// <summary>
				/// Example: after PCech.Init, the key pcech_02.png holds the same string as the
				/// AssetBundleName seen from this class.
				/// </summary>
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class PMertesacker
			{
				public static readonly string[] NAMES_ARRAY = Portrait("pmertesacker");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class RNelson
			{
				public static readonly string[] NAMES_ARRAY = Portrait("rnelson");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class SCazorla
			{
				public static readonly string[] NAMES_ARRAY = Portrait("scazorla");
				/// <summary>
				/// The order of Init calls does not matter within this bundle, since every group
				/// writes the same value.
				/// </summary>
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class SKolasinac
			{
				public static readonly string[] NAMES_ARRAY = Portrait("skolasinac");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class SMustafi
			{
				public static readonly string[] NAMES_ARRAY = Portrait("smustafi");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class TWalcott
			{
				public static readonly string[] NAMES_ARRAY = Portrait("twalcott");
				/// <summary>
				/// Every group here follows the stem_00 to stem_04 pattern, so no asset name
				/// outside it is mapped by these groups.
				/// </summary>
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
		}
	}

	public sealed partial class monaco_players
	{
		public sealed partial class Portraits
		{
			public sealed partial class GCarrillo
			{
				/// <summary>
				/// For these groups, the dictionary and bundle name come from the scope of
				/// monaco_players rather than that of arsenal_players.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = Portrait("gcarrillo");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class JMoutinho
			{
				public static readonly string[] NAMES_ARRAY = Portrait("jmoutinho");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class JNascimento
			{
				public static readonly string[] NAMES_ARRAY = Portrait("jnascimento");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class Jorge
			{
				/// <summary>
				/// The stem "jorge" gives jorge_00.png to jorge_04.png; stems are single lower-case
				/// words with no separator inside.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = Portrait("jorge");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class KBalde
			{
				public static readonly string[] NAMES_ARRAY = Portrait("kbalde");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class KGlik
			{
				public static readonly string[] NAMES_ARRAY = Portrait("kglik");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class RFalcao
			{
				public static readonly string[] NAMES_ARRAY = Portrait("rfalcao");
				/// <summary>
				/// Each Init adds five entries, so calling all 13 groups of this bundle adds up to
				/// 65 keys.
				/// </summary>
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class RGhezzall
			{
				/// <summary>
				/// The stem is used exactly as written, so a lookup has to use this same spelling,
				/// apart from case.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = Portrait("rghezzall");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class RLopes
			{
				public static readonly string[] NAMES_ARRAY = Portrait("rlopes");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class SJovetic
			{
				public static readonly string[] NAMES_ARRAY = Portrait("sjovetic");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class TKongolo
			{
				public static readonly string[] NAMES_ARRAY = Portrait("tkongolo");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class TLemar
			{
				public static readonly string[] NAMES_ARRAY = Portrait("tlemar");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class YTielemans
			{
				public static readonly string[] NAMES_ARRAY = Portrait("ytielemans");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
		}
	}

	public sealed partial class psg_players
	{
		public sealed partial class Portraits
		{
			public sealed partial class KMbappe
			{
				/// <summary>
				/// Filled from a stem like the others: Portrait("kmbappe") gives kmbappe_00.png to
				/// kmbappe_04.png.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = Portrait("kmbappe");
			}
			public sealed class KTrapp
			{
				public static readonly string[] NAMES_ARRAY = Portrait("ktrapp");
				/// <summary>
				/// These groups write into the dictionary that the scope of psg_players resolves
				/// to, with its AssetBundleName as the value.
				/// </summary>
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class LCelso
			{
				public static readonly string[] NAMES_ARRAY = Portrait("lcelso");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class LKurzawa
			{
				public static readonly string[] NAMES_ARRAY = Portrait("lkurzawa");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class LMoura
			{
				public static readonly string[] NAMES_ARRAY = Portrait("lmoura");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class Marquinhos
			{
				public static readonly string[] NAMES_ARRAY = Portrait("marquinhos");
				/// <summary>
				/// A one-word stem works the same way: marquinhos_00.png to marquinhos_04.png.
				/// </summary>
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class MVeratti
			{
				public static readonly string[] NAMES_ARRAY = Portrait("mveratti");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class NeymarJr
			{
				public static readonly string[] NAMES_ARRAY = Portrait("neymarjr");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class PKimpembe
			{
				public static readonly string[] NAMES_ARRAY = Portrait("pkimpembe");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class TMeunier
			{
				public static readonly string[] NAMES_ARRAY = Portrait("tmeunier");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class TMotta
			{
				public static readonly string[] NAMES_ARRAY = Portrait("tmotta");
				/// <summary>
				/// Init keeps no record of having run; the dictionary's contents are the only trace
				/// of which groups were mapped.
				/// </summary>
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class TSilva
			{
				public static readonly string[] NAMES_ARRAY = Portrait("tsilva");
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
			public sealed class YBerchiche
			{
				public static readonly string[] NAMES_ARRAY = Portrait("yberchiche");
				/// <summary>
				/// Like every Init here, it adds entries but never removes any, so the dictionary
				/// only grows.
				/// </summary>
				public static void Init() { foreach (string lItem in NAMES_ARRAY) m_AssetToBundleRelation[lItem] = AssetBundleName; }
			}
		}
	}
}
