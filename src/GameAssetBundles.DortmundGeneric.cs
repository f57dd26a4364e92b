/*
 * Maps asset file names to the name of the asset bundle that holds them, so a caller can ask which
 * bundle to load for a given texture. Each nested class declares its asset names as static string
 * constants plus a NAMES_ARRAY, and its Init writes every name in that array into a static
 * StringDictionary with the bundle name as the value. The outer Init calls the badge, kit and
 * portrait Init methods in turn, and until it has run, lookups find nothing. FindBundleForAsset
 * reads one entry from that dictionary, and GetAssetNamesInBundle copies out all of its keys when
 * given the matching bundle name. A second nested class repeats the same constants-plus-Init
 * pattern for another set of portraits against its own bundle name.
 */
using UnityEngine;
using System.Collections.Specialized;

public sealed partial class GameAssetBundles
{
	public sealed partial class generic_players
	{
		/// <summary>
		/// Stored as the value for every name registered below, and the only argument
		/// GetAssetNamesInBundle answers to; that comparison is exact and case-sensitive, so
		/// "Generic_Players" gets null.
		/// </summary>
		public static readonly string AssetBundleName = "generic_players";

		/// <summary>
		/// The asset-to-bundle table shared by all nested Init methods of this class. It starts
		/// empty and is filled only by those Init calls. StringDictionary keys are case-insensitive
		/// and stored in lower case, so "GenericBadge.PNG" and "genericbadge.png" name the same
		/// entry, and a second write to a name overwrites the first.
		/// </summary>
		private static StringDictionary m_AssetToBundleRelation = new StringDictionary();

		public generic_players()
		{}

		/// <summary>
		/// Returns the bundle name registered for lAssetName, matched without regard to case. A
		/// name never registered, or any name asked for before Init runs, yields null rather than
		/// an exception; a null lAssetName makes StringDictionary throw ArgumentNullException.
		/// </summary>
		public static string FindBundleForAsset(string lAssetName)
		{
			return m_AssetToBundleRelation[lAssetName];
		}

		/// <summary>
		/// Lists every name in the shared table, but only when lBundleName equals AssetBundleName
		/// exactly. Names come back in the dictionary's lower-case key form, in no guaranteed
		/// order.
		/// </summary>
		public static string[] GetAssetNamesInBundle(string lBundleName)
		{
			// string.Equals with a null argument returns false, so a null lBundleName falls
			// through to the null result instead of throwing.
			if (AssetBundleName.Equals(lBundleName))
			{
				// Sized from the current count, so a call before Init returns an empty array, not
				// null.
				string[] assets = new string[m_AssetToBundleRelation.Count];
				// Copies the keys in one pass into the caller's own array; the table itself is
				// left unchanged.
				m_AssetToBundleRelation.Keys.CopyTo(assets, 0);
				return assets;
			}
			else
			{
				// Any other bundle name gets null, not an empty array, so callers must check for
				// null before iterating.
				return null;
			}
		}

		/// <summary>
		/// Fills the shared table by calling each group's Init. The result does not depend on call
		/// order, because every group writes the same bundle name. A repeat call only rewrites the
		/// same entries with the same value. This must run before FindBundleForAsset or
		/// GetAssetNamesInBundle can return anything useful.
		/// </summary>
		public static void Init()
		{
			// Badge and kit names go in before the portraits; if two groups ever listed the same
			// name, the table would still hold one entry for it.
			Badge.UI.Init();
			Kit.UI.Init();
			// Each portrait call adds that class's numbered images to the same table under the
			// same bundle name.
			Portraits.Bartek.Init();
			Portraits.Berti.Init();
			Portraits.Boqui.Init();
			Portraits.Bovme.Init();
			Portraits.Carlos.Init();
			Portraits.Chima.Init();
			Portraits.Edini.Init();
			Portraits.Espas.Init();
			Portraits.Fegro.Init();
			Portraits.Flaiy.Init();
			Portraits.Gary.Init();
			Portraits.George.Init();
			Portraits.Gunta.Init();
			Portraits.Jesse.Init();
			Portraits.Jomba.Init();
			Portraits.Mavrik.Init();
			Portraits.Rene.Init();
			Portraits.Steph.Init();
			Portraits.Sven.Init();
			Portraits.Tambo.Init();
			Portraits.Tolos.Init();
			Portraits.Tyler.Init();
		}

		/// <summary>
		/// Holds the single badge texture name; neither this class nor its UI class keeps any
		/// instance state.
		/// </summary>
		public sealed class Badge
		{
			public Badge()
			{}
			public sealed class UI
			{
				/// <summary>
				/// Registered as a bare file name with no folder, unlike the kit paths.
				/// </summary>
				public static readonly string GENERIC_BADGE = "genericbadge.png";
				/// <summary>
				/// Init walks this array, not the constants, so a constant left out of it is never
				/// registered even though code can still reference it.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = {GENERIC_BADGE};
				
				public UI()
				{}
				
				/// <summary>
				/// Nested classes can reach the outer class's private static table directly, which
				/// is how this write works without any accessor.
				/// </summary>
				public static void Init()
				{
					foreach (string name in NAMES_ARRAY)
					{
						// Keyed by the asset name with the bundle name as the value, so a later
						// lookup of "genericbadge.png" returns "generic_players".
						m_AssetToBundleRelation[name] = generic_players.AssetBundleName;
					}
				}
			}
		}
		/// <summary>
		/// Groups the kit texture paths: one flag texture per folder under kits/kit_flags, plus a
		/// goalkeeper kit and a player home kit.
		/// </summary>
		public sealed class Kit
		{
			public Kit()
			{}
			public sealed class UI
			{
				public UI()
				{}
				/// <summary>
				/// Keys here are folder-style relative paths, so a lookup must pass the whole path,
				/// not just "kit_ae.png". Case is ignored, but the separators must match.
				/// </summary>
				public static readonly string KITS_KIT_FLAGS_KIT_AE_TEXTURES_KIT_AE = "kits/kit_flags/kit_ae/textures/kit_ae.png";
				public static readonly string KITS_KIT_FLAGS_KIT_AL_TEXTURES_KIT_AL = "kits/kit_flags/kit_al/textures/kit_al.png";
				public static readonly string KITS_KIT_FLAGS_KIT_AR_TEXTURES_KIT_AR = "kits/kit_flags/kit_ar/textures/kit_ar.png";
				public static readonly string KITS_KIT_FLAGS_KIT_AT_TEXTURES_KIT_AT = "kits/kit_flags/kit_at/textures/kit_at.png";
				public static readonly string KITS_KIT_FLAGS_KIT_AU_TEXTURES_KIT_AU = "kits/kit_flags/kit_au/textures/kit_au.png";
				public static readonly string KITS_KIT_FLAGS_KIT_BA_TEXTURES_KIT_BA = "kits/kit_flags/kit_ba/textures/kit_ba.png";
				public static readonly string KITS_KIT_FLAGS_KIT_BE_TEXTURES_KIT_BE = "kits/kit_flags/kit_be/textures/kit_be.png";
				public static readonly string KITS_KIT_FLAGS_KIT_BR_TEXTURES_KIT_BR = "kits/kit_flags/kit_br/textures/kit_br.png";
				public static readonly string KITS_KIT_FLAGS_KIT_CA_TEXTURES_KIT_CA = "kits/kit_flags/kit_ca/textures/kit_ca.png";
				public static readonly string KITS_KIT_FLAGS_KIT_CH_TEXTURES_KIT_CH = "kits/kit_flags/kit_ch/textures/kit_ch.png";
				public static readonly string KITS_KIT_FLAGS_KIT_CI_TEXTURES_KIT_CI = "kits/kit_flags/kit_ci/textures/kit_ci.png";
				public static readonly string KITS_KIT_FLAGS_KIT_CL_TEXTURES_KIT_CL = "kits/kit_flags/kit_cl/textures/kit_cl.png";
				public static readonly string KITS_KIT_FLAGS_KIT_CM_TEXTURES_KIT_CM = "kits/kit_flags/kit_cm/textures/kit_cm.png";
				public static readonly string KITS_KIT_FLAGS_KIT_CN_TEXTURES_KIT_CN = "kits/kit_flags/kit_cn/textures/kit_cn.png";
				public static readonly string KITS_KIT_FLAGS_KIT_CO_TEXTURES_KIT_CO = "kits/kit_flags/kit_co/textures/kit_co.png";
				public static readonly string KITS_KIT_FLAGS_KIT_CR_TEXTURES_KIT_CR = "kits/kit_flags/kit_cr/textures/kit_cr.png";
				public static readonly string KITS_KIT_FLAGS_KIT_CZ_TEXTURES_KIT_CZ = "kits/kit_flags/kit_cz/textures/kit_cz.png";
				public static readonly string KITS_KIT_FLAGS_KIT_DE_TEXTURES_KIT_DE = "kits/kit_flags/kit_de/textures/kit_de.png";
				public static readonly string KITS_KIT_FLAGS_KIT_DK_TEXTURES_KIT_DK = "kits/kit_flags/kit_dk/textures/kit_dk.png";
				public static readonly string KITS_KIT_FLAGS_KIT_DZ_TEXTURES_KIT_DZ = "kits/kit_flags/kit_dz/textures/kit_dz.png";
				public static readonly string KITS_KIT_FLAGS_KIT_EC_TEXTURES_KIT_EC = "kits/kit_flags/kit_ec/textures/kit_ec.png";
				public static readonly string KITS_KIT_FLAGS_KIT_EG_TEXTURES_KIT_EG = "kits/kit_flags/kit_eg/textures/kit_eg.png";
				public static readonly string KITS_KIT_FLAGS_KIT_EN_TEXTURES_KIT_EN = "kits/kit_flags/kit_en/textures/kit_en.png";
				public static readonly string KITS_KIT_FLAGS_KIT_ES_TEXTURES_KIT_ES = "kits/kit_flags/kit_es/textures/kit_es.png";
				public static readonly string KITS_KIT_FLAGS_KIT_FI_TEXTURES_KIT_FI = "kits/kit_flags/kit_fi/textures/kit_fi.png";
				public static readonly string KITS_KIT_FLAGS_KIT_FR_TEXTURES_KIT_FR = "kits/kit_flags/kit_fr/textures/kit_fr.png";
				public static readonly string KITS_KIT_FLAGS_KIT_GH_TEXTURES_KIT_GH = "kits/kit_flags/kit_gh/textures/kit_gh.png";
				public static readonly string KITS_KIT_FLAGS_KIT_GR_TEXTURES_KIT_GR = "kits/kit_flags/kit_gr/textures/kit_gr.png";
				public static readonly string KITS_KIT_FLAGS_KIT_HN_TEXTURES_KIT_HN = "kits/kit_flags/kit_hn/textures/kit_hn.png";
				public static readonly string KITS_KIT_FLAGS_KIT_HR_TEXTURES_KIT_HR = "kits/kit_flags/kit_hr/textures/kit_hr.png";
				public static readonly string KITS_KIT_FLAGS_KIT_HU_TEXTURES_KIT_HU = "kits/kit_flags/kit_hu/textures/kit_hu.png";
				public static readonly string KITS_KIT_FLAGS_KIT_IE_TEXTURES_KIT_IE = "kits/kit_flags/kit_ie/textures/kit_ie.png";
				public static readonly string KITS_KIT_FLAGS_KIT_IL_TEXTURES_KIT_IL = "kits/kit_flags/kit_il/textures/kit_il.png";
				public static readonly string KITS_KIT_FLAGS_KIT_IR_TEXTURES_KIT_IR = "kits/kit_flags/kit_ir/textures/kit_ir.png";
				public static readonly string KITS_KIT_FLAGS_KIT_IS_TEXTURES_KIT_IS = "kits/kit_flags/kit_is/textures/kit_is.png";
				public static readonly string KITS_KIT_FLAGS_KIT_IT_TEXTURES_KIT_IT = "kits/kit_flags/kit_it/textures/kit_it.png";
				public static readonly string KITS_KIT_FLAGS_KIT_JP_TEXTURES_KIT_JP = "kits/kit_flags/kit_jp/textures/kit_jp.png";
				public static readonly string KITS_KIT_FLAGS_KIT_KR_TEXTURES_KIT_KR = "kits/kit_flags/kit_kr/textures/kit_kr.png";
				public static readonly string KITS_KIT_FLAGS_KIT_KW_TEXTURES_KIT_KW = "kits/kit_flags/kit_kw/textures/kit_kw.png";
				public static readonly string KITS_KIT_FLAGS_KIT_MA_TEXTURES_KIT_MA = "kits/kit_flags/kit_ma/textures/kit_ma.png";
				public static readonly string KITS_KIT_FLAGS_KIT_MX_TEXTURES_KIT_MX = "kits/kit_flags/kit_mx/textures/kit_mx.png";
				public static readonly string KITS_KIT_FLAGS_KIT_NG_TEXTURES_KIT_NG = "kits/kit_flags/kit_ng/textures/kit_ng.png";
				public static readonly string KITS_KIT_FLAGS_KIT_NIRE_TEXTURES_KIT_NIRE = "kits/kit_flags/kit_nire/textures/kit_nire.png";
				public static readonly string KITS_KIT_FLAGS_KIT_NL_TEXTURES_KIT_NL = "kits/kit_flags/kit_nl/textures/kit_nl.png";
				public static readonly string KITS_KIT_FLAGS_KIT_NO_TEXTURES_KIT_NO = "kits/kit_flags/kit_no/textures/kit_no.png";
				public static readonly string KITS_KIT_FLAGS_KIT_PA_TEXTURES_KIT_PA = "kits/kit_flags/kit_pa/textures/kit_pa.png";
				public static readonly string KITS_KIT_FLAGS_KIT_PE_TEXTURES_KIT_PE = "kits/kit_flags/kit_pe/textures/kit_pe.png";
				public static readonly string KITS_KIT_FLAGS_KIT_PL_TEXTURES_KIT_PL = "kits/kit_flags/kit_pl/textures/kit_pl.png";
				public static readonly string KITS_KIT_FLAGS_KIT_PT_TEXTURES_KIT_PT = "kits/kit_flags/kit_pt/textures/kit_pt.png";
				public static readonly string KITS_KIT_FLAGS_KIT_QA_TEXTURES_KIT_QA = "kits/kit_flags/kit_qa/textures/kit_qa.png";
				public static readonly string KITS_KIT_FLAGS_KIT_RO_TEXTURES_KIT_RO = "kits/kit_flags/kit_ro/textures/kit_ro.png";
				public static readonly string KITS_KIT_FLAGS_KIT_RS_TEXTURES_KIT_RS = "kits/kit_flags/kit_rs/textures/kit_rs.png";
				public static readonly string KITS_KIT_FLAGS_KIT_RU_TEXTURES_KIT_RU = "kits/kit_flags/kit_ru/textures/kit_ru.png";
				public static readonly string KITS_KIT_FLAGS_KIT_SA_TEXTURES_KIT_SA = "kits/kit_flags/kit_sa/textures/kit_sa.png";
				public static readonly string KITS_KIT_FLAGS_KIT_SE_TEXTURES_KIT_SE = "kits/kit_flags/kit_se/textures/kit_se.png";
				public static readonly string KITS_KIT_FLAGS_KIT_SK_TEXTURES_KIT_SK = "kits/kit_flags/kit_sk/textures/kit_sk.png";
				public static readonly string KITS_KIT_FLAGS_KIT_SN_TEXTURES_KIT_SN = "kits/kit_flags/kit_sn/textures/kit_sn.png";
				public static readonly string KITS_KIT_FLAGS_KIT_TN_TEXTURES_KIT_TN = "kits/kit_flags/kit_tn/textures/kit_tn.png";
				public static readonly string KITS_KIT_FLAGS_KIT_TR_TEXTURES_KIT_TR = "kits/kit_flags/kit_tr/textures/kit_tr.png";
				public static readonly string KITS_KIT_FLAGS_KIT_UA_TEXTURES_KIT_UA = "kits/kit_flags/kit_ua/textures/kit_ua.png";
				public static readonly string KITS_KIT_FLAGS_KIT_US_TEXTURES_KIT_US = "kits/kit_flags/kit_us/textures/kit_us.png";
				public static readonly string KITS_KIT_FLAGS_KIT_UY_TEXTURES_KIT_UY = "kits/kit_flags/kit_uy/textures/kit_uy.png";
				public static readonly string KITS_KIT_FLAGS_KIT_WALES_TEXTURES_KIT_WALES = "kits/kit_flags/kit_wales/textures/kit_wales.png";
				/// <summary>
				/// The goalkeeper and outfield home kits sit in their own folders, outside
				/// kit_flags, but are registered to the same bundle.
				/// </summary>
				public static readonly string KITS_KIT_GOAL_KEEPER_TEXTURES_KIT_HOME_GOALKEEPER = "kits/kit_goalkeeper/textures/kit_home_goalkeeper.png";
				public static readonly string KITS_KIT_PLAYER_TEXTURES_KIT_HOME = "kits/kit_player/textures/kit_home.png";
				/// <summary>
				/// Repeats every constant above in declaration order. Init registers only what
				/// appears here, so a new path needs an entry both as a constant and in this array.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = {KITS_KIT_FLAGS_KIT_AE_TEXTURES_KIT_AE, KITS_KIT_FLAGS_KIT_AL_TEXTURES_KIT_AL, KITS_KIT_FLAGS_KIT_AR_TEXTURES_KIT_AR, KITS_KIT_FLAGS_KIT_AT_TEXTURES_KIT_AT, KITS_KIT_FLAGS_KIT_AU_TEXTURES_KIT_AU, KITS_KIT_FLAGS_KIT_BA_TEXTURES_KIT_BA, KITS_KIT_FLAGS_KIT_BE_TEXTURES_KIT_BE, KITS_KIT_FLAGS_KIT_BR_TEXTURES_KIT_BR, KITS_KIT_FLAGS_KIT_CA_TEXTURES_KIT_CA, KITS_KIT_FLAGS_KIT_CH_TEXTURES_KIT_CH, KITS_KIT_FLAGS_KIT_CI_TEXTURES_KIT_CI, KITS_KIT_FLAGS_KIT_CL_TEXTURES_KIT_CL, KITS_KIT_FLAGS_KIT_CM_TEXTURES_KIT_CM, KITS_KIT_FLAGS_KIT_CN_TEXTURES_KIT_CN, KITS_KIT_FLAGS_KIT_CO_TEXTURES_KIT_CO, KITS_KIT_FLAGS_KIT_CR_TEXTURES_KIT_CR, KITS_KIT_FLAGS_KIT_CZ_TEXTURES_KIT_CZ, KITS_KIT_FLAGS_KIT_DE_TEXTURES_KIT_DE, KITS_KIT_FLAGS_KIT_DK_TEXTURES_KIT_DK, KITS_KIT_FLAGS_KIT_DZ_TEXTURES_KIT_DZ, KITS_KIT_FLAGS_KIT_EC_TEXTURES_KIT_EC, KITS_KIT_FLAGS_KIT_EG_TEXTURES_KIT_EG, KITS_KIT_FLAGS_KIT_EN_TEXTURES_KIT_EN, KITS_KIT_FLAGS_KIT_ES_TEXTURES_KIT_ES, KITS_KIT_FLAGS_KIT_FI_TEXTURES_KIT_FI, KITS_KIT_FLAGS_KIT_FR_TEXTURES_KIT_FR, KITS_KIT_FLAGS_KIT_GH_TEXTURES_KIT_GH, KITS_KIT_FLAGS_KIT_GR_TEXTURES_KIT_GR, KITS_KIT_FLAGS_KIT_HN_TEXTURES_KIT_HN, KITS_KIT_FLAGS_KIT_HR_TEXTURES_KIT_HR, KITS_KIT_FLAGS_KIT_HU_TEXTURES_KIT_HU, KITS_KIT_FLAGS_KIT_IE_TEXTURES_KIT_IE, KITS_KIT_FLAGS_KIT_IL_TEXTURES_KIT_IL, KITS_KIT_FLAGS_KIT_IR_TEXTURES_KIT_IR, KITS_KIT_FLAGS_KIT_IS_TEXTURES_KIT_IS, KITS_KIT_FLAGS_KIT_IT_TEXTURES_KIT_IT, KITS_KIT_FLAGS_KIT_JP_TEXTURES_KIT_JP, KITS_KIT_FLAGS_KIT_KR_TEXTURES_KIT_KR, KITS_KIT_FLAGS_KIT_KW_TEXTURES_KIT_KW, KITS_KIT_FLAGS_KIT_MA_TEXTURES_KIT_MA, KITS_KIT_FLAGS_KIT_MX_TEXTURES_KIT_MX, KITS_KIT_FLAGS_KIT_NG_TEXTURES_KIT_NG, KITS_KIT_FLAGS_KIT_NIRE_TEXTURES_KIT_NIRE, KITS_KIT_FLAGS_KIT_NL_TEXTURES_KIT_NL, KITS_KIT_FLAGS_KIT_NO_TEXTURES_KIT_NO, KITS_KIT_FLAGS_KIT_PA_TEXTURES_KIT_PA, KITS_KIT_FLAGS_KIT_PE_TEXTURES_KIT_PE, KITS_KIT_FLAGS_KIT_PL_TEXTURES_KIT_PL, KITS_KIT_FLAGS_KIT_PT_TEXTURES_KIT_PT, KITS_KIT_FLAGS_KIT_QA_TEXTURES_KIT_QA, KITS_KIT_FLAGS_KIT_RO_TEXTURES_KIT_RO, KITS_KIT_FLAGS_KIT_RS_TEXTURES_KIT_RS, KITS_KIT_FLAGS_KIT_RU_TEXTURES_KIT_RU, KITS_KIT_FLAGS_KIT_SA_TEXTURES_KIT_SA, KITS_KIT_FLAGS_KIT_SE_TEXTURES_KIT_SE, KITS_KIT_FLAGS_KIT_SK_TEXTURES_KIT_SK, KITS_KIT_FLAGS_KIT_SN_TEXTURES_KIT_SN, KITS_KIT_FLAGS_KIT_TN_TEXTURES_KIT_TN, KITS_KIT_FLAGS_KIT_TR_TEXTURES_KIT_TR, KITS_KIT_FLAGS_KIT_UA_TEXTURES_KIT_UA, KITS_KIT_FLAGS_KIT_US_TEXTURES_KIT_US, KITS_KIT_FLAGS_KIT_UY_TEXTURES_KIT_UY, KITS_KIT_FLAGS_KIT_WALES_TEXTURES_KIT_WALES, KITS_KIT_GOAL_KEEPER_TEXTURES_KIT_HOME_GOALKEEPER, KITS_KIT_PLAYER_TEXTURES_KIT_HOME};
				
				/// <summary>
				/// Same loop as the badge Init; it writes one table entry per array element.
				/// </summary>
				public static void Init()
				{
					foreach (string name in NAMES_ARRAY)
					{
						// Paths are stored with forward slashes as written; a lookup using
						// backslashes would not match any key.
						m_AssetToBundleRelation[name] = generic_players.AssetBundleName;
					}
				}
			}
		}
		public sealed partial class Portraits
		{
			public Portraits()
			{}
			/// <summary>
			/// Each portrait class shares one layout: five names numbered _00 to _04, collected in
			/// NAMES_ARRAY and registered by Init.
			/// </summary>
			public sealed class Bartek
			{
				public static readonly string BARTEK_00 = "bartek_00.png";
				public static readonly string BARTEK_01 = "bartek_01.png";
				public static readonly string BARTEK_02 = "bartek_02.png";
				public static readonly string BARTEK_03 = "bartek_03.png";
				public static readonly string BARTEK_04 = "bartek_04.png";
				/// <summary>
				/// Element i of this array is the _0i image, so NAMES_ARRAY[3] is "bartek_03.png".
				/// </summary>
				public static readonly string[] NAMES_ARRAY = {BARTEK_00, BARTEK_01, BARTEK_02, BARTEK_03, BARTEK_04};
				
				public Bartek()
				{}
				
				/// <summary>
				/// Registers the five names above; calling it twice leaves the table unchanged.
				/// </summary>
				public static void Init()
				{
					foreach (string name in NAMES_ARRAY)
					{
						// Writes into the outer class's table, the same one FindBundleForAsset
						// reads.
						m_AssetToBundleRelation[name] = generic_players.AssetBundleName;
					}
				}
			}
			/// <summary>
			/// Same five-image layout as the class above, registered to the same bundle.
			/// </summary>
			public sealed class Berti
			{
				public static readonly string BERTI_00 = "berti_00.png";
				public static readonly string BERTI_01 = "berti_01.png";
				public static readonly string BERTI_02 = "berti_02.png";
				public static readonly string BERTI_03 = "berti_03.png";
				public static readonly string BERTI_04 = "berti_04.png";
				/// <summary>
				/// Array order matches the numeric suffix, so index 0 is "berti_00.png".
				/// </summary>
				public static readonly string[] NAMES_ARRAY = {BERTI_00, BERTI_01, BERTI_02, BERTI_03, BERTI_04};
				
				public Berti()
				{}
				
				/// <summary>
				/// The outer Init runs this right after the previous portrait class, though the
				/// result does not depend on that order.
				/// </summary>
				public static void Init()
				{
					foreach (string name in NAMES_ARRAY)
					{
						// An existing key is overwritten, not duplicated, so repeated registration
						// is harmless.
						m_AssetToBundleRelation[name] = generic_players.AssetBundleName;
					}
				}
			}
			public sealed partial class Boqui
			{
				
				/// <summary>
				/// The constructor does nothing; all members used here are static.
				/// </summary>
				public Boqui()
				{}
				
				/// <summary>
				/// Registers every name in this class's NAMES_ARRAY under the outer bundle name,
				/// like the other portrait classes.
				/// </summary>
				public static void Init()
				{
					foreach (string name in NAMES_ARRAY)
					{
						// Would throw ArgumentNullException if any element of NAMES_ARRAY were
						// null, because StringDictionary rejects null keys.
						m_AssetToBundleRelation[name] = generic_players.AssetBundleName;
					}
				}
			}
		}
	}
	public sealed partial class dortmund_players
	
	{
		public sealed partial class Portraits
		{
			public sealed partial class MDahoud
			{
				/// <summary>
				/// Same numbered layout as the portraits above, but declared inside the second
				/// nested class.
				/// </summary>
				public static readonly string MDAHOUD_00 = "mdahoud_00.png";
				public static readonly string MDAHOUD_01 = "mdahoud_01.png";
				public static readonly string MDAHOUD_02 = "mdahoud_02.png";
				public static readonly string MDAHOUD_03 = "mdahoud_03.png";
				public static readonly string MDAHOUD_04 = "mdahoud_04.png";
				/// <summary>
				/// Index order follows the suffix, so NAMES_ARRAY[4] is "mdahoud_04.png".
				/// </summary>
				public static readonly string[] NAMES_ARRAY = {MDAHOUD_00, MDAHOUD_01, MDAHOUD_02, MDAHOUD_03, MDAHOUD_04};
				
			}
			/// <summary>
			/// Registers its names against the second nested class's bundle name rather than
			/// "generic_players".
			/// </summary>
			public sealed class MGotze
			{
				public static readonly string MGOTZE_00 = "mgotze_00.png";
				public static readonly string MGOTZE_01 = "mgotze_01.png";
				public static readonly string MGOTZE_02 = "mgotze_02.png";
				public static readonly string MGOTZE_03 = "mgotze_03.png";
				public static readonly string MGOTZE_04 = "mgotze_04.png";
				/// <summary>
				/// Holds the five constants in suffix order; this array, not the fields, is what
				/// Init reads.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = {MGOTZE_00, MGOTZE_01, MGOTZE_02, MGOTZE_03, MGOTZE_04};
				
				public MGotze()
				{}
				
				/// <summary>
				/// Each write overwrites any earlier entry for the same name, so running Init twice
				/// leaves the table unchanged.
				/// </summary>
				public static void Init()
				{
					foreach (string name in NAMES_ARRAY)
					{
						// The generic_players table is private to that class and not reachable
						// from here, so this write goes to a different m_AssetToBundleRelation in
						// scope for this class.
						m_AssetToBundleRelation[name] = dortmund_players.AssetBundleName;
					}
				}
			}
			/// <summary>
			/// Same five-image pattern, registered to the second nested class's bundle.
			/// </summary>
			public sealed class MPhilipp
			{
				public static readonly string MPHILIPP_00 = "mphilipp_00.png";
				public static readonly string MPHILIPP_01 = "mphilipp_01.png";
				public static readonly string MPHILIPP_02 = "mphilipp_02.png";
				public static readonly string MPHILIPP_03 = "mphilipp_03.png";
				public static readonly string MPHILIPP_04 = "mphilipp_04.png";
				/// <summary>
				/// Index 0 is the _00 image and index 4 the _04 image.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = {MPHILIPP_00, MPHILIPP_01, MPHILIPP_02, MPHILIPP_03, MPHILIPP_04};
				
				public MPhilipp()
				{}
				
				/// <summary>
				/// Loops over NAMES_ARRAY once, adding one key per name.
				/// </summary>
				public static void Init()
				{
					foreach (string name in NAMES_ARRAY)
					{
						m_AssetToBundleRelation[name] = dortmund_players.AssetBundleName;
					}
				}
			}
			/// <summary>
			/// Another five-image portrait group for the second nested class.
			/// </summary>
			public sealed class MReus
			{
				public static readonly string MREUS_00 = "mreus_00.png";
				public static readonly string MREUS_01 = "mreus_01.png";
				public static readonly string MREUS_02 = "mreus_02.png";
				public static readonly string MREUS_03 = "mreus_03.png";
				public static readonly string MREUS_04 = "mreus_04.png";
				/// <summary>
				/// Adding a sixth image would need both a new constant and an entry here before
				/// Init registers it.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = {MREUS_00, MREUS_01, MREUS_02, MREUS_03, MREUS_04};
				
				public MReus()
				{}
				
				/// <summary>
				/// Registration is keyed case-insensitively, so "MREUS_00.PNG" and "mreus_00.png"
				/// map to one entry.
				/// </summary>
				public static void Init()
				{
					foreach (string name in NAMES_ARRAY)
					{
						m_AssetToBundleRelation[name] = dortmund_players.AssetBundleName;
					}
				}
			}
			/// <summary>
			/// Five numbered portrait names registered to the second nested class's bundle.
			/// </summary>
			public sealed class NSahin
			{
				public static readonly string NSAHIN_00 = "nsahin_00.png";
				public static readonly string NSAHIN_01 = "nsahin_01.png";
				public static readonly string NSAHIN_02 = "nsahin_02.png";
				public static readonly string NSAHIN_03 = "nsahin_03.png";
				public static readonly string NSAHIN_04 = "nsahin_04.png";
				public static readonly string[] NAMES_ARRAY = {NSAHIN_00, NSAHIN_01, NSAHIN_02, NSAHIN_03, NSAHIN_04};
				
				public NSahin()
				{}
				
				/// <summary>
				/// The loop adds every name in NAMES_ARRAY in order; nothing else is changed.
				/// </summary>
				public static void Init()
				{
					foreach (string name in NAMES_ARRAY)
					{
						m_AssetToBundleRelation[name] = dortmund_players.AssetBundleName;
					}
				}
			}
			/// <summary>
			/// Same layout: five constants, an array of them, and an Init that registers the array.
			/// </summary>
			public sealed class NSubotic
			{
				public static readonly string NSUBOTIC_00 = "nsubotic_00.png";
				public static readonly string NSUBOTIC_01 = "nsubotic_01.png";
				public static readonly string NSUBOTIC_02 = "nsubotic_02.png";
				public static readonly string NSUBOTIC_03 = "nsubotic_03.png";
				public static readonly string NSUBOTIC_04 = "nsubotic_04.png";
				/// <summary>
				/// Suffix order again matches array index, so index 2 is "nsubotic_02.png".
				/// </summary>
				public static readonly string[] NAMES_ARRAY = {NSUBOTIC_00, NSUBOTIC_01, NSUBOTIC_02, NSUBOTIC_03, NSUBOTIC_04};
				
				public NSubotic()
				{}
				
				public static void Init()
				{
					foreach (string name in NAMES_ARRAY)
					{
						m_AssetToBundleRelation[name] = dortmund_players.AssetBundleName;
					}
				}
			}
			/// <summary>
			/// Five-image portrait group whose names are registered to the second nested class's
			/// bundle.
			/// </summary>
			public sealed class OToprak
			{
				public static readonly string OTOPRAK_00 = "otoprak_00.png";
				public static readonly string OTOPRAK_01 = "otoprak_01.png";
				public static readonly string OTOPRAK_02 = "otoprak_02.png";
				public static readonly string OTOPRAK_03 = "otoprak_03.png";
				public static readonly string OTOPRAK_04 = "otoprak_04.png";
				public static readonly string[] NAMES_ARRAY = {OTOPRAK_00, OTOPRAK_01, OTOPRAK_02, OTOPRAK_03, OTOPRAK_04};
				
				public OToprak()
				{}
				
				/// <summary>
				/// Writing a key that already exists replaces its value instead of adding a
				/// duplicate.
				/// </summary>
				public static void Init()
				{
					foreach (string name in NAMES_ARRAY)
					{
						m_AssetToBundleRelation[name] = dortmund_players.AssetBundleName;
					}
				}
			}
			/// <summary>
			/// Same five-image pattern for another portrait set.
			/// </summary>
			public sealed class RBurki
			{
				public static readonly string RBURKI_00 = "rburki_00.png";
				public static readonly string RBURKI_01 = "rburki_01.png";
				public static readonly string RBURKI_02 = "rburki_02.png";
				public static readonly string RBURKI_03 = "rburki_03.png";
				public static readonly string RBURKI_04 = "rburki_04.png";
				/// <summary>
				/// Only names listed here are registered; the individual constants alone are not.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = {RBURKI_00, RBURKI_01, RBURKI_02, RBURKI_03, RBURKI_04};
				
				public RBurki()
				{}
				
				public static void Init()
				{
					foreach (string name in NAMES_ARRAY)
					{
						m_AssetToBundleRelation[name] = dortmund_players.AssetBundleName;
					}
				}
			}
			/// <summary>
			/// Five numbered portrait names bound to the second nested class's bundle.
			/// </summary>
			public sealed class RGuerreiro
			{
				public static readonly string RGUERREIRO_00 = "rguerreiro_00.png";
				public static readonly string RGUERREIRO_01 = "rguerreiro_01.png";
				public static readonly string RGUERREIRO_02 = "rguerreiro_02.png";
				public static readonly string RGUERREIRO_03 = "rguerreiro_03.png";
				public static readonly string RGUERREIRO_04 = "rguerreiro_04.png";
				public static readonly string[] NAMES_ARRAY = {RGUERREIRO_00, RGUERREIRO_01, RGUERREIRO_02, RGUERREIRO_03, RGUERREIRO_04};
				
				public RGuerreiro()
				{}
				
				/// <summary>
				/// Walks NAMES_ARRAY and writes one entry per element, as in every portrait Init.
				/// </summary>
				public static void Init()
				{
					foreach (string name in NAMES_ARRAY)
					{
						m_AssetToBundleRelation[name] = dortmund_players.AssetBundleName;
					}
				}
			}
			/// <summary>
			/// Another portrait group following the shared layout.
			/// </summary>
			public sealed class RWeidenfeller
			{
				public static readonly string RWEIDENFELLER_00 = "rweidenfeller_00.png";
				public static readonly string RWEIDENFELLER_01 = "rweidenfeller_01.png";
				public static readonly string RWEIDENFELLER_02 = "rweidenfeller_02.png";
				public static readonly string RWEIDENFELLER_03 = "rweidenfeller_03.png";
				public static readonly string RWEIDENFELLER_04 = "rweidenfeller_04.png";
				/// <summary>
				/// Index order follows the suffix, _00 first and _04 last.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = {RWEIDENFELLER_00, RWEIDENFELLER_01, RWEIDENFELLER_02, RWEIDENFELLER_03, RWEIDENFELLER_04};
				
				public RWeidenfeller()
				{}
				
				public static void Init()
				{
					foreach (string name in NAMES_ARRAY)
					{
						m_AssetToBundleRelation[name] = dortmund_players.AssetBundleName;
					}
				}
			}
			/// <summary>
			/// Same layout of five constants, their array, and a registering Init.
			/// </summary>
			public sealed class Skagawa
			{
				public static readonly string SKAGAWA_00 = "skagawa_00.png";
				public static readonly string SKAGAWA_01 = "skagawa_01.png";
				public static readonly string SKAGAWA_02 = "skagawa_02.png";
				public static readonly string SKAGAWA_03 = "skagawa_03.png";
				public static readonly string SKAGAWA_04 = "skagawa_04.png";
				public static readonly string[] NAMES_ARRAY = {SKAGAWA_00, SKAGAWA_01, SKAGAWA_02, SKAGAWA_03, SKAGAWA_04};
				
				public Skagawa()
				{}
				
				/// <summary>
				/// Calling this again rewrites the same five entries with the same bundle name.
				/// </summary>
				public static void Init()
				{
					foreach (string name in NAMES_ARRAY)
					{
						m_AssetToBundleRelation[name] = dortmund_players.AssetBundleName;
					}
				}
			}
			/// <summary>
			/// Last portrait group here; it registers its five names like the others.
			/// </summary>
			public sealed class SPapastathopoulos
			{
				public static readonly string SPAPASTATHOPOULOS_00 = "spapastathopoulos_00.png";
				public static readonly string SPAPASTATHOPOULOS_01 = "spapastathopoulos_01.png";
				public static readonly string SPAPASTATHOPOULOS_02 = "spapastathopoulos_02.png";
				public static readonly string SPAPASTATHOPOULOS_03 = "spapastathopoulos_03.png";
				public static readonly string SPAPASTATHOPOULOS_04 = "spapastathopoulos_04.png";
				/// <summary>
				/// The longest names in the file, but stored and looked up the same way, as exact
				/// file names with case ignored.
				/// </summary>
				public static readonly string[] NAMES_ARRAY = {SPAPASTATHOPOULOS_00, SPAPASTATHOPOULOS_01, SPAPASTATHOPOULOS_02, SPAPASTATHOPOULOS_03, SPAPASTATHOPOULOS_04};
				
				public SPapastathopoulos()
				{}
				
				public static void Init()
				{
					foreach (string name in NAMES_ARRAY)
					{
						// Each of the five names maps to the second nested class's bundle name
						// after this loop.
						m_AssetToBundleRelation[name] = dortmund_players.AssetBundleName;
					}
				}
			}
		}
	}
}
