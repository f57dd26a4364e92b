/// <summary>
/// File which manages all the AssetBundleName string constants,
/// and the relation from AssetName string to AssetBundle string.
/// </summary>
public sealed partial class GameAssetBundles
{
    public sealed partial class psg_2019_players
    {
        public sealed partial class Psg
        {
            public sealed partial class UI
            {
                /// <summary>
                /// Each constant is an asset path relative to the bundle root, with a folder
                /// prefix. The badge sits under "badge/" and each portrait under
                /// "portraits/&lt;folder&gt;/". A lookup key must match the string value, not the
                /// constant name, and the names do not always mirror the strings.
                /// </summary>
                public static readonly string BADGE_PSG = "badge/psg.png";
                /// <summary>
                /// Portrait sets come in five variants numbered 00 to 04, and each set shares one
                /// folder. Adding a variant takes both a new constant here and a matching entry in
                /// NAMES_ARRAY below, or the path is never listed.
                /// </summary>
                public static readonly string PORTRAITS_AAREOLA_AAREOLA_00 = "portraits/aareola/aareola_00.png";
                public static readonly string PORTRAITS_AAREOLA_AAREOLA_01 = "portraits/aareola/aareola_01.png";
                public static readonly string PORTRAITS_AAREOLA_AAREOLA_02 = "portraits/aareola/aareola_02.png";
                public static readonly string PORTRAITS_AAREOLA_AAREOLA_03 = "portraits/aareola/aareola_03.png";
                public static readonly string PORTRAITS_AAREOLA_AAREOLA_04 = "portraits/aareola/aareola_04.png";
                public static readonly string PORTRAITS_ABERNEDE_ABERNEDE_00 = "portraits/abernede/abernede_00.png";
                public static readonly string PORTRAITS_ABERNEDE_ABERNEDE_01 = "portraits/abernede/abernede_01.png";
                public static readonly string PORTRAITS_ABERNEDE_ABERNEDE_02 = "portraits/abernede/abernede_02.png";
                public static readonly string PORTRAITS_ABERNEDE_ABERNEDE_03 = "portraits/abernede/abernede_03.png";
                public static readonly string PORTRAITS_ABERNEDE_ABERNEDE_04 = "portraits/abernede/abernede_04.png";
                /// <summary>
                /// The constant name puts an underscore between two parts that the folder and file
                /// names keep joined. A search by the constant's wording will not find the path
                /// string.
                /// </summary>
                public static readonly string PORTRAITS_ADI_MARIA_ADI_MARIA_00 = "portraits/adimaria/adimaria_00.png";
                public static readonly string PORTRAITS_ADI_MARIA_ADI_MARIA_01 = "portraits/adimaria/adimaria_01.png";
                public static readonly string PORTRAITS_ADI_MARIA_ADI_MARIA_02 = "portraits/adimaria/adimaria_02.png";
                public static readonly string PORTRAITS_ADI_MARIA_ADI_MARIA_03 = "portraits/adimaria/adimaria_03.png";
                public static readonly string PORTRAITS_ADI_MARIA_ADI_MARIA_04 = "portraits/adimaria/adimaria_04.png";
                public static readonly string PORTRAITS_ARABIOT_ARABIOT_00 = "portraits/arabiot/arabiot_00.png";
                public static readonly string PORTRAITS_ARABIOT_ARABIOT_01 = "portraits/arabiot/arabiot_01.png";
                public static readonly string PORTRAITS_ARABIOT_ARABIOT_02 = "portraits/arabiot/arabiot_02.png";
                public static readonly string PORTRAITS_ARABIOT_ARABIOT_03 = "portraits/arabiot/arabiot_03.png";
                public static readonly string PORTRAITS_ARABIOT_ARABIOT_04 = "portraits/arabiot/arabiot_04.png";
                public static readonly string PORTRAITS_BUFFON_BUFFON_00 = "portraits/buffon/buffon_00.png";
                public static readonly string PORTRAITS_BUFFON_BUFFON_01 = "portraits/buffon/buffon_01.png";
                public static readonly string PORTRAITS_BUFFON_BUFFON_02 = "portraits/buffon/buffon_02.png";
                public static readonly string PORTRAITS_BUFFON_BUFFON_03 = "portraits/buffon/buffon_03.png";
                public static readonly string PORTRAITS_BUFFON_BUFFON_04 = "portraits/buffon/buffon_04.png";
                /// <summary>
                /// As with the set above, the folder and file names drop the underscore that the
                /// constant names carry.
                /// </summary>
                public static readonly string PORTRAITS_CHOUPO_MOTING_CHOUPO_MOTING_00 = "portraits/choupomoting/choupomoting_00.png";
                public static readonly string PORTRAITS_CHOUPO_MOTING_CHOUPO_MOTING_01 = "portraits/choupomoting/choupomoting_01.png";
                public static readonly string PORTRAITS_CHOUPO_MOTING_CHOUPO_MOTING_02 = "portraits/choupomoting/choupomoting_02.png";
                public static readonly string PORTRAITS_CHOUPO_MOTING_CHOUPO_MOTING_03 = "portraits/choupomoting/choupomoting_03.png";
                public static readonly string PORTRAITS_CHOUPO_MOTING_CHOUPO_MOTING_04 = "portraits/choupomoting/choupomoting_04.png";
                public static readonly string PORTRAITS_CNKUNKU_CNKUNKU_00 = "portraits/cnkunku/cnkunku_00.png";
                public static readonly string PORTRAITS_CNKUNKU_CNKUNKU_01 = "portraits/cnkunku/cnkunku_01.png";
                public static readonly string PORTRAITS_CNKUNKU_CNKUNKU_02 = "portraits/cnkunku/cnkunku_02.png";
                public static readonly string PORTRAITS_CNKUNKU_CNKUNKU_03 = "portraits/cnkunku/cnkunku_03.png";
                public static readonly string PORTRAITS_CNKUNKU_CNKUNKU_04 = "portraits/cnkunku/cnkunku_04.png";
                public static readonly string PORTRAITS_DALVES_DALVES_00 = "portraits/dalves/dalves_00.png";
                public static readonly string PORTRAITS_DALVES_DALVES_01 = "portraits/dalves/dalves_01.png";
                public static readonly string PORTRAITS_DALVES_DALVES_02 = "portraits/dalves/dalves_02.png";
                public static readonly string PORTRAITS_DALVES_DALVES_03 = "portraits/dalves/dalves_03.png";
                public static readonly string PORTRAITS_DALVES_DALVES_04 = "portraits/dalves/dalves_04.png";
                public static readonly string PORTRAITS_ECAVANI_ECAVANI_00 = "portraits/ecavani/ecavani_00.png";
                public static readonly string PORTRAITS_ECAVANI_ECAVANI_01 = "portraits/ecavani/ecavani_01.png";
                public static readonly string PORTRAITS_ECAVANI_ECAVANI_02 = "portraits/ecavani/ecavani_02.png";
                public static readonly string PORTRAITS_ECAVANI_ECAVANI_03 = "portraits/ecavani/ecavani_03.png";
                public static readonly string PORTRAITS_ECAVANI_ECAVANI_04 = "portraits/ecavani/ecavani_04.png";
                public static readonly string PORTRAITS_JDRAXLER_JDRAXLER_00 = "portraits/jdraxler/jdraxler_00.png";
                public static readonly string PORTRAITS_JDRAXLER_JDRAXLER_01 = "portraits/jdraxler/jdraxler_01.png";
                public static readonly string PORTRAITS_JDRAXLER_JDRAXLER_02 = "portraits/jdraxler/jdraxler_02.png";
                public static readonly string PORTRAITS_JDRAXLER_JDRAXLER_03 = "portraits/jdraxler/jdraxler_03.png";
                public static readonly string PORTRAITS_JDRAXLER_JDRAXLER_04 = "portraits/jdraxler/jdraxler_04.png";
                public static readonly string PORTRAITS_KMBAPPE_KMBAPPE_00 = "portraits/kmbappe/kmbappe_00.png";
                public static readonly string PORTRAITS_KMBAPPE_KMBAPPE_01 = "portraits/kmbappe/kmbappe_01.png";
                public static readonly string PORTRAITS_KMBAPPE_KMBAPPE_02 = "portraits/kmbappe/kmbappe_02.png";
                public static readonly string PORTRAITS_KMBAPPE_KMBAPPE_03 = "portraits/kmbappe/kmbappe_03.png";
                public static readonly string PORTRAITS_KMBAPPE_KMBAPPE_04 = "portraits/kmbappe/kmbappe_04.png";
                public static readonly string PORTRAITS_LDIARRA_LDIARRA_00 = "portraits/ldiarra/ldiarra_00.png";
                public static readonly string PORTRAITS_LDIARRA_LDIARRA_01 = "portraits/ldiarra/ldiarra_01.png";
                public static readonly string PORTRAITS_LDIARRA_LDIARRA_02 = "portraits/ldiarra/ldiarra_02.png";
                public static readonly string PORTRAITS_LDIARRA_LDIARRA_03 = "portraits/ldiarra/ldiarra_03.png";
                public static readonly string PORTRAITS_LDIARRA_LDIARRA_04 = "portraits/ldiarra/ldiarra_04.png";
                public static readonly string PORTRAITS_LKURZAWA_LKURZAWA_00 = "portraits/lkurzawa/lkurzawa_00.png";
                public static readonly string PORTRAITS_LKURZAWA_LKURZAWA_01 = "portraits/lkurzawa/lkurzawa_01.png";
                public static readonly string PORTRAITS_LKURZAWA_LKURZAWA_02 = "portraits/lkurzawa/lkurzawa_02.png";
                public static readonly string PORTRAITS_LKURZAWA_LKURZAWA_03 = "portraits/lkurzawa/lkurzawa_03.png";
                public static readonly string PORTRAITS_LKURZAWA_LKURZAWA_04 = "portraits/lkurzawa/lkurzawa_04.png";
                public static readonly string PORTRAITS_MARQUINHOS_MARQUINHOS_00 = "portraits/marquinhos/marquinhos_00.png";
                public static readonly string PORTRAITS_MARQUINHOS_MARQUINHOS_01 = "portraits/marquinhos/marquinhos_01.png";
                public static readonly string PORTRAITS_MARQUINHOS_MARQUINHOS_02 = "portraits/marquinhos/marquinhos_02.png";
                public static readonly string PORTRAITS_MARQUINHOS_MARQUINHOS_03 = "portraits/marquinhos/marquinhos_03.png";
                public static readonly string PORTRAITS_MARQUINHOS_MARQUINHOS_04 = "portraits/marquinhos/marquinhos_04.png";
                public static readonly string PORTRAITS_MVERRATTI_MVERRATTI_00 = "portraits/mverratti/mverratti_00.png";
                public static readonly string PORTRAITS_MVERRATTI_MVERRATTI_01 = "portraits/mverratti/mverratti_01.png";
                public static readonly string PORTRAITS_MVERRATTI_MVERRATTI_02 = "portraits/mverratti/mverratti_02.png";
                public static readonly string PORTRAITS_MVERRATTI_MVERRATTI_03 = "portraits/mverratti/mverratti_03.png";
                public static readonly string PORTRAITS_MVERRATTI_MVERRATTI_04 = "portraits/mverratti/mverratti_04.png";
                public static readonly string PORTRAITS_NEYMAR_NEYMAR_00 = "portraits/neymar/neymar_00.png";
                public static readonly string PORTRAITS_NEYMAR_NEYMAR_01 = "portraits/neymar/neymar_01.png";
                public static readonly string PORTRAITS_NEYMAR_NEYMAR_02 = "portraits/neymar/neymar_02.png";
                public static readonly string PORTRAITS_NEYMAR_NEYMAR_03 = "portraits/neymar/neymar_03.png";
                public static readonly string PORTRAITS_NEYMAR_NEYMAR_04 = "portraits/neymar/neymar_04.png";
                public static readonly string PORTRAITS_PKIMPEMBE_PKIMPEMBE_00 = "portraits/pkimpembe/pkimpembe_00.png";
                public static readonly string PORTRAITS_PKIMPEMBE_PKIMPEMBE_01 = "portraits/pkimpembe/pkimpembe_01.png";
                public static readonly string PORTRAITS_PKIMPEMBE_PKIMPEMBE_02 = "portraits/pkimpembe/pkimpembe_02.png";
                public static readonly string PORTRAITS_PKIMPEMBE_PKIMPEMBE_03 = "portraits/pkimpembe/pkimpembe_03.png";
                public static readonly string PORTRAITS_PKIMPEMBE_PKIMPEMBE_04 = "portraits/pkimpembe/pkimpembe_04.png";
                public static readonly string PORTRAITS_TKEHRER_TKEHRER_00 = "portraits/tkehrer/tkehrer_00.png";
                public static readonly string PORTRAITS_TKEHRER_TKEHRER_01 = "portraits/tkehrer/tkehrer_01.png";
                public static readonly string PORTRAITS_TKEHRER_TKEHRER_02 = "portraits/tkehrer/tkehrer_02.png";
                public static readonly string PORTRAITS_TKEHRER_TKEHRER_03 = "portraits/tkehrer/tkehrer_03.png";
                public static readonly string PORTRAITS_TKEHRER_TKEHRER_04 = "portraits/tkehrer/tkehrer_04.png";
                public static readonly string PORTRAITS_TMEUNIER_TMEUNIER_00 = "portraits/tmeunier/tmeunier_00.png";
                public static readonly string PORTRAITS_TMEUNIER_TMEUNIER_01 = "portraits/tmeunier/tmeunier_01.png";
                public static readonly string PORTRAITS_TMEUNIER_TMEUNIER_02 = "portraits/tmeunier/tmeunier_02.png";
                public static readonly string PORTRAITS_TMEUNIER_TMEUNIER_03 = "portraits/tmeunier/tmeunier_03.png";
                public static readonly string PORTRAITS_TMEUNIER_TMEUNIER_04 = "portraits/tmeunier/tmeunier_04.png";
                public static readonly string PORTRAITS_TSILVA_TSILVA_00 = "portraits/tsilva/tsilva_00.png";
                public static readonly string PORTRAITS_TSILVA_TSILVA_01 = "portraits/tsilva/tsilva_01.png";
                public static readonly string PORTRAITS_TSILVA_TSILVA_02 = "portraits/tsilva/tsilva_02.png";
                public static readonly string PORTRAITS_TSILVA_TSILVA_03 = "portraits/tsilva/tsilva_03.png";
                public static readonly string PORTRAITS_TSILVA_TSILVA_04 = "portraits/tsilva/tsilva_04.png";
                public static readonly string PORTRAITS_TWEAH_TWEAH_00 = "portraits/tweah/tweah_00.png";
                public static readonly string PORTRAITS_TWEAH_TWEAH_01 = "portraits/tweah/tweah_01.png";
                public static readonly string PORTRAITS_TWEAH_TWEAH_02 = "portraits/tweah/tweah_02.png";
                public static readonly string PORTRAITS_TWEAH_TWEAH_03 = "portraits/tweah/tweah_03.png";
                public static readonly string PORTRAITS_TWEAH_TWEAH_04 = "portraits/tweah/tweah_04.png";

                /// <summary>
                /// NAMES_ARRAY lists all 106 paths: the badge first, then 21 portrait sets of five,
                /// in declaration order. It must stay after the constants it lists. Static readonly
                /// fields in one class declaration initialize in textual order, so placed above
                /// them it would capture null for every entry.
                /// </summary>
                public static readonly string[] NAMES_ARRAY = new string[]
                {
                    BADGE_PSG,
                    PORTRAITS_AAREOLA_AAREOLA_00,
                    PORTRAITS_AAREOLA_AAREOLA_01,
                    PORTRAITS_AAREOLA_AAREOLA_02,
                    PORTRAITS_AAREOLA_AAREOLA_03,
                    PORTRAITS_AAREOLA_AAREOLA_04,
                    PORTRAITS_ABERNEDE_ABERNEDE_00,
                    PORTRAITS_ABERNEDE_ABERNEDE_01,
                    PORTRAITS_ABERNEDE_ABERNEDE_02,
                    PORTRAITS_ABERNEDE_ABERNEDE_03,
                    PORTRAITS_ABERNEDE_ABERNEDE_04,
                    PORTRAITS_ADI_MARIA_ADI_MARIA_00,
                    PORTRAITS_ADI_MARIA_ADI_MARIA_01,
                    PORTRAITS_ADI_MARIA_ADI_MARIA_02,
                    PORTRAITS_ADI_MARIA_ADI_MARIA_03,
                    PORTRAITS_ADI_MARIA_ADI_MARIA_04,
                    PORTRAITS_ARABIOT_ARABIOT_00,
                    PORTRAITS_ARABIOT_ARABIOT_01,
                    PORTRAITS_ARABIOT_ARABIOT_02,
                    PORTRAITS_ARABIOT_ARABIOT_03,
                    PORTRAITS_ARABIOT_ARABIOT_04,
                    PORTRAITS_BUFFON_BUFFON_00,
                    PORTRAITS_BUFFON_BUFFON_01,
                    PORTRAITS_BUFFON_BUFFON_02,
                    PORTRAITS_BUFFON_BUFFON_03,
                    PORTRAITS_BUFFON_BUFFON_04,
                    PORTRAITS_CHOUPO_MOTING_CHOUPO_MOTING_00,
                    PORTRAITS_CHOUPO_MOTING_CHOUPO_MOTING_01,
                    PORTRAITS_CHOUPO_MOTING_CHOUPO_MOTING_02,
                    PORTRAITS_CHOUPO_MOTING_CHOUPO_MOTING_03,
                    PORTRAITS_CHOUPO_MOTING_CHOUPO_MOTING_04,
                    PORTRAITS_CNKUNKU_CNKUNKU_00,
                    PORTRAITS_CNKUNKU_CNKUNKU_01,
                    PORTRAITS_CNKUNKU_CNKUNKU_02,
                    PORTRAITS_CNKUNKU_CNKUNKU_03,
                    PORTRAITS_CNKUNKU_CNKUNKU_04,
                    PORTRAITS_DALVES_DALVES_00,
                    PORTRAITS_DALVES_DALVES_01,
                    PORTRAITS_DALVES_DALVES_02,
                    PORTRAITS_DALVES_DALVES_03,
                    PORTRAITS_DALVES_DALVES_04,
                    PORTRAITS_ECAVANI_ECAVANI_00,
                    PORTRAITS_ECAVANI_ECAVANI_01,
                    PORTRAITS_ECAVANI_ECAVANI_02,
                    PORTRAITS_ECAVANI_ECAVANI_03,
                    PORTRAITS_ECAVANI_ECAVANI_04,
                    PORTRAITS_JDRAXLER_JDRAXLER_00,
                    PORTRAITS_JDRAXLER_JDRAXLER_01,
                    PORTRAITS_JDRAXLER_JDRAXLER_02,
                    PORTRAITS_JDRAXLER_JDRAXLER_03,
                    PORTRAITS_JDRAXLER_JDRAXLER_04,
                    PORTRAITS_KMBAPPE_KMBAPPE_00,
                    PORTRAITS_KMBAPPE_KMBAPPE_01,
                    PORTRAITS_KMBAPPE_KMBAPPE_02,
                    PORTRAITS_KMBAPPE_KMBAPPE_03,
                    PORTRAITS_KMBAPPE_KMBAPPE_04,
                    PORTRAITS_LDIARRA_LDIARRA_00,
                    PORTRAITS_LDIARRA_LDIARRA_01,
                    PORTRAITS_LDIARRA_LDIARRA_02,
                    PORTRAITS_LDIARRA_LDIARRA_03,
                    PORTRAITS_LDIARRA_LDIARRA_04,
                    PORTRAITS_LKURZAWA_LKURZAWA_00,
                    PORTRAITS_LKURZAWA_LKURZAWA_01,
                    PORTRAITS_LKURZAWA_LKURZAWA_02,
                    PORTRAITS_LKURZAWA_LKURZAWA_03,
                    PORTRAITS_LKURZAWA_LKURZAWA_04,
                    PORTRAITS_MARQUINHOS_MARQUINHOS_00,
                    PORTRAITS_MARQUINHOS_MARQUINHOS_01,
                    PORTRAITS_MARQUINHOS_MARQUINHOS_02,
                    PORTRAITS_MARQUINHOS_MARQUINHOS_03,
                    PORTRAITS_MARQUINHOS_MARQUINHOS_04,
                    PORTRAITS_MVERRATTI_MVERRATTI_00,
                    PORTRAITS_MVERRATTI_MVERRATTI_01,
                    PORTRAITS_MVERRATTI_MVERRATTI_02,
                    PORTRAITS_MVERRATTI_MVERRATTI_03,
                    PORTRAITS_MVERRATTI_MVERRATTI_04,
                    PORTRAITS_NEYMAR_NEYMAR_00,
                    PORTRAITS_NEYMAR_NEYMAR_01,
                    PORTRAITS_NEYMAR_NEYMAR_02,
                    PORTRAITS_NEYMAR_NEYMAR_03,
                    PORTRAITS_NEYMAR_NEYMAR_04,
                    PORTRAITS_PKIMPEMBE_PKIMPEMBE_00,
                    PORTRAITS_PKIMPEMBE_PKIMPEMBE_01,
                    PORTRAITS_PKIMPEMBE_PKIMPEMBE_02,
                    PORTRAITS_PKIMPEMBE_PKIMPEMBE_03,
                    PORTRAITS_PKIMPEMBE_PKIMPEMBE_04,
                    PORTRAITS_TKEHRER_TKEHRER_00,
                    PORTRAITS_TKEHRER_TKEHRER_01,
                    PORTRAITS_TKEHRER_TKEHRER_02,
                    PORTRAITS_TKEHRER_TKEHRER_03,
                    PORTRAITS_TKEHRER_TKEHRER_04,
                    PORTRAITS_TMEUNIER_TMEUNIER_00,
                    PORTRAITS_TMEUNIER_TMEUNIER_01,
                    PORTRAITS_TMEUNIER_TMEUNIER_02,
                    PORTRAITS_TMEUNIER_TMEUNIER_03,
                    PORTRAITS_TMEUNIER_TMEUNIER_04,
                    PORTRAITS_TSILVA_TSILVA_00,
                    PORTRAITS_TSILVA_TSILVA_01,
                    PORTRAITS_TSILVA_TSILVA_02,
                    PORTRAITS_TSILVA_TSILVA_03,
                    PORTRAITS_TSILVA_TSILVA_04,
                    PORTRAITS_TWEAH_TWEAH_00,
                    PORTRAITS_TWEAH_TWEAH_01,
                    PORTRAITS_TWEAH_TWEAH_02,
                    PORTRAITS_TWEAH_TWEAH_03,
                    PORTRAITS_TWEAH_TWEAH_04
                };
            }
        }

        /// <summary>
        /// Kit groups two kit texture paths. Its UI.Init registers them in the asset-to-bundle map
        /// of psg_2019_players.
        /// </summary>
        public sealed class Kit
        {
            /// <summary>
            /// The constructor is empty and every member is static, so an instance holds no state.
            /// Callers reach the members through the type name.
            /// </summary>
            public Kit()
            {
            }

            /// <summary>
            /// UI pairs the kit path constants with the array that Init walks. These strings carry
            /// one folder level more than the kit paths registered by psg_players.Kit.UI, so the
            /// two classes use different keys for textures of the same shape.
            /// </summary>
            public sealed class UI
            {
                /// <summary>
                /// Empty, since nothing in UI depends on an instance.
                /// </summary>
                public UI()
                {
                }
                /// <summary>
                /// Init stores each kit path as a key mapped to psg_2019_players.AssetBundleName.
                /// Reading NAMES_ARRAY first runs UI's static initializers, so the array is already
                /// filled when the loop reads it.
                /// </summary>
                public static void Init()
                {
                    // Both entries go to the same bundle name, so the order of the loop has no
                    // effect on the result.
                    foreach(string lName in NAMES_ARRAY)
                    {
                       // Each key gets the bundle name of psg_2019_players, not of psg_players,
                       // even though psg_players registers kit paths that end the same way.
                       GameAssetBundles.psg_2019_players.m_AssetToBundleRelation[lName] = GameAssetBundles.psg_2019_players.AssetBundleName;
                    }
                }
                /// <summary>
                /// The goalkeeper home texture, as a path relative to the bundle root.
                /// </summary>
                public static readonly string PSG_KITS_KIT_GOAL_KEEPER_TEXTURES_KIT_HOME_GOALKEEPER = "psg/kits/kit_goalkeeper/textures/kit_home_goalkeeper.png";
                /// <summary>
                /// The outfield home texture. This path and the goalkeeper path are the only two
                /// entries in NAMES_ARRAY.
                /// </summary>
                public static readonly string PSG_KITS_KIT_PLAYER_TEXTURES_KIT_HOME = "psg/kits/kit_player/textures/kit_home.png";

                /// <summary>
                /// Must follow both constants. Textual order sets the order of static
                /// initialization, so an earlier array would hold two nulls and Init would pass
                /// null keys.
                /// </summary>
                public static readonly string[] NAMES_ARRAY = new string[]
                {
                    PSG_KITS_KIT_GOAL_KEEPER_TEXTURES_KIT_HOME_GOALKEEPER,
                    PSG_KITS_KIT_PLAYER_TEXTURES_KIT_HOME
                };
            }
        }
    }

    public sealed partial class psg_players
    {
        /// <summary>
        /// psg_players has only static members, so this empty constructor creates an object with
        /// nothing of its own.
        /// </summary>
        public psg_players()
        {
        }

        /// <summary>
        /// FindBundleForAsset reports which bundle holds an asset by looking up the exact key that
        /// one of the Init methods registered. It depends on Init having run first, since before
        /// that the dictionary is empty and every lookup comes back null.
        /// </summary>
        public static string FindBundleForAsset(string lAssetName)
        {
            // StringDictionary returns null for a key it does not hold, so an unregistered name
            // such as "missing.png" yields null. A null argument throws ArgumentNullException.
            // Keys compare case-insensitively, so "KITS/KIT_PLAYER/TEXTURES/KIT_HOME.PNG" finds
            // the kit texture entry.
            return m_AssetToBundleRelation[lAssetName];
        }

        /// <summary>
        /// GetAssetNamesInBundle returns every registered asset name when asked for this class's
        /// own bundle, and null for any other bundle name. The dictionary only ever receives
        /// AssetBundleName as a value, so all of its keys belong to that one bundle.
        /// </summary>
        public static string[] GetAssetNamesInBundle(string lBundleName)
        {
            // String.Equals here is ordinal and case-sensitive, unlike the dictionary's keys. So
            // "PSG_PLAYERS" gets null even though FindBundleForAsset ignores case. A null
            // lBundleName compares unequal and returns null without throwing.
            if(AssetBundleName.Equals(lBundleName))
            {
                // The array is sized from Count so that CopyTo fills it exactly. If Init has not
                // run, Count is 0 and an empty array comes back, not null.
                string[] lArray = new string[m_AssetToBundleRelation.Count];
                // StringDictionary stores keys in lower case and defines no key order, so callers
                // cannot expect declaration order. Every name registered in this class is already
                // lower case, so the names come back as written.
                m_AssetToBundleRelation.Keys.CopyTo(lArray, 0);
                // A new array is built on each call, so a caller can change it without touching
                // the dictionary.
                return lArray;
            }
            else
            {
                // Null, not an empty array, marks a bundle name this class does not serve, and
                // callers must check for it before using the result.
                return null;
            }

        }

        /// <summary>
        /// The one bundle name that every Init in psg_players writes as the value.
        /// GetAssetNamesInBundle compares its argument against it.
        /// </summary>
        public static readonly string AssetBundleName = "psg_players";
        /// <summary>
        /// The shared map from asset name to bundle name. It is private, so only code inside
        /// psg_players, here the nested Init methods, can fill it. It starts empty and stays empty
        /// until Init runs.
        /// </summary>
        private static System.Collections.Specialized.StringDictionary m_AssetToBundleRelation = new System.Collections.Specialized.StringDictionary();

        /// <summary>
        /// Init registers the assets of this bundle by calling each nested group's Init in turn. It
        /// must run before FindBundleForAsset or GetAssetNamesInBundle can find anything. Calling
        /// it again rewrites the same keys with the same value, so repeated calls leave the
        /// dictionary as it was.
        /// </summary>
        public static void Init()
        {
// The badge key is a bare file name. The badge path under psg_2019_players carries a "badge/"
// folder.
GameAssetBundles.psg_players.Badge.UI.Init();
// Adds the two kit texture paths, each keyed with its "kits/..." folder path.
GameAssetBundles.psg_players.Kit.UI.Init();
// The portrait groups follow, each adding five file names without any folder. Call order does not
// matter, because every key maps to the same bundle name, so a later write of a repeated key
// stores an equal value.
GameAssetBundles.psg_players.Portraits.AAreola.Init();
GameAssetBundles.psg_players.Portraits.ADiMaria.Init();
GameAssetBundles.psg_players.Portraits.ARabiot.Init();
GameAssetBundles.psg_players.Portraits.CNkunku.Init();
GameAssetBundles.psg_players.Portraits.DAlves.Init();
GameAssetBundles.psg_players.Portraits.ECavani.Init();
GameAssetBundles.psg_players.Portraits.JDraxler.Init();
// Like its neighbours, this group adds its own five names. The dictionary only grows, since
// nothing in psg_players removes keys.
GameAssetBundles.psg_players.Portraits.JPastore.Init();
GameAssetBundles.psg_players.Portraits.KMbappe.Init();
GameAssetBundles.psg_players.Portraits.KTrapp.Init();
GameAssetBundles.psg_players.Portraits.LCelso.Init();
GameAssetBundles.psg_players.Portraits.LKurzawa.Init();
GameAssetBundles.psg_players.Portraits.LMoura.Init();
GameAssetBundles.psg_players.Portraits.Marquinhos.Init();
GameAssetBundles.psg_players.Portraits.MVeratti.Init();
GameAssetBundles.psg_players.Portraits.NeymarJr.Init();
GameAssetBundles.psg_players.Portraits.PKimpembe.Init();
GameAssetBundles.psg_players.Portraits.TMeunier.Init();
GameAssetBundles.psg_players.Portraits.TMotta.Init();
GameAssetBundles.psg_players.Portraits.TSilva.Init();
// After this last call the dictionary holds the keys of every group called above. A group left out
// of this list stays unregistered, and its names look up as null.
GameAssetBundles.psg_players.Portraits.YBerchiche.Init();
        }

        /// <summary>
        /// Badge groups the single badge file name. Its Init adds that name to the map of
        /// psg_players.
        /// </summary>
        public sealed class Badge
        {
            /// <summary>
            /// Empty, because the class is used only through its static members.
            /// </summary>
            public Badge()
            {
            }

            /// <summary>
            /// UI holds the badge name constant and the one-element array that Init walks.
            /// </summary>
            public sealed class UI
            {
                public UI()
                {
                }
                /// <summary>
                /// Init first touches NAMES_ARRAY, which runs the class's static initializers. It
                /// then writes each name as a key mapped to psg_players.AssetBundleName.
                /// </summary>
                public static void Init()
                {
                    // One pass over a one-element array, so this Init adds exactly one key.
                    foreach(string lName in NAMES_ARRAY)
                    {
                       // The StringDictionary indexer adds a missing key or replaces an existing
                       // one, so calling Init twice does not throw on duplicate keys. A null entry
                       // in NAMES_ARRAY would throw ArgumentNullException.
                       GameAssetBundles.psg_players.m_AssetToBundleRelation[lName] = GameAssetBundles.psg_players.AssetBundleName;
                    }
                }
                /// <summary>
                /// A bare file name with no folder. All groups share one case-insensitive
                /// dictionary, so a string that differs from another group's only by case would
                /// become a single entry.
                /// </summary>
                public static readonly string PSG = "psg.png";

                /// <summary>
                /// Declared after PSG, because static initialization follows textual order. Placed
                /// earlier, the array would hold null instead of the file name.
                /// </summary>
                public static readonly string[] NAMES_ARRAY = new string[]
                {
                    PSG
                };
            }
        }

        /// <summary>
        /// Kit groups the goalkeeper and outfield home textures, each keyed by its path under
        /// "kits/".
        /// </summary>
        public sealed class Kit
        {
            /// <summary>
            /// Empty; the class has no instance state.
            /// </summary>
            public Kit()
            {
            }

            /// <summary>
            /// UI pairs the two path constants with the array that its Init registers.
            /// </summary>
            public sealed class UI
            {
                public UI()
                {
                }
                /// <summary>
                /// Same registration pattern as the other groups: each entry of NAMES_ARRAY becomes
                /// a key mapped to the single bundle name.
                /// </summary>
                public static void Init()
                {
                    // Two iterations, one per texture path.
                    foreach(string lName in NAMES_ARRAY)
                    {
                       // Both paths go to the map of psg_players, not to psg_2019_players, so a
                       // lookup in one class never sees keys from the other.
                       GameAssetBundles.psg_players.m_AssetToBundleRelation[lName] = GameAssetBundles.psg_players.AssetBundleName;
                    }
                }
                /// <summary>
                /// The path starts at "kits/", without the extra leading folder used by the
                /// matching constant in psg_2019_players.Kit.UI.
                /// </summary>
                public static readonly string KITS_KIT_GOAL_KEEPER_TEXTURES_KIT_HOME_GOALKEEPER = "kits/kit_goalkeeper/textures/kit_home_goalkeeper.png";
                /// <summary>
                /// The outfield texture, in the same folder layout as the goalkeeper path above.
                /// </summary>
                public static readonly string KITS_KIT_PLAYER_TEXTURES_KIT_HOME = "kits/kit_player/textures/kit_home.png";

                /// <summary>
                /// Two entries in declaration order. GetAssetNamesInBundle does not keep this
                /// order, because it reads the dictionary's keys.
                /// </summary>
                public static readonly string[] NAMES_ARRAY = new string[]
                {
                    KITS_KIT_GOAL_KEEPER_TEXTURES_KIT_HOME_GOALKEEPER,
                    KITS_KIT_PLAYER_TEXTURES_KIT_HOME
                };
            }
        }

        public sealed partial class Portraits
        {
            /// <summary>
            /// Portraits only nests the per-set classes, and the empty constructor gives an
            /// instance no state.
            /// </summary>
            public Portraits()
            {
            }

            /// <summary>
            /// Each portrait class follows one pattern: five file names numbered 00 to 04, an array
            /// listing them, and an Init that registers them.
            /// </summary>
            public sealed class AAreola
            {
                /// <summary>
                /// Empty; callers use only the static members.
                /// </summary>
                public AAreola()
                {
                }
                /// <summary>
                /// Reading NAMES_ARRAY first runs this class's static initializers, so the five
                /// strings exist before the loop writes them as keys.
                /// </summary>
                public static void Init()
                {
                    // Five iterations, one per variant. Order has no effect because all values are
                    // equal.
                    foreach(string lName in NAMES_ARRAY)
                    {
                       // Each name maps to psg_players.AssetBundleName. Rewriting an existing key
                       // replaces it with the same value.
                       GameAssetBundles.psg_players.m_AssetToBundleRelation[lName] = GameAssetBundles.psg_players.AssetBundleName;
                    }
                }
                public static readonly string AAREOLA_00 = "aareola_00.png";
                public static readonly string AAREOLA_01 = "aareola_01.png";
                public static readonly string AAREOLA_02 = "aareola_02.png";
                public static readonly string AAREOLA_03 = "aareola_03.png";
                public static readonly string AAREOLA_04 = "aareola_04.png";

                /// <summary>
                /// Must stay below the five constants. Listed above them, static initialization in
                /// textual order would leave every entry null, and Init would throw on the null
                /// key.
                /// </summary>
                public static readonly string[] NAMES_ARRAY = new string[]
                {
                    AAREOLA_00,
                    AAREOLA_01,
                    AAREOLA_02,
                    AAREOLA_03,
                    AAREOLA_04
                };
            }

            /// <summary>
            /// Same layout as the class above. The constant names split words with an underscore
            /// that the file names lack, so match keys by the string values.
            /// </summary>
            public sealed class ADiMaria
            {
                public ADiMaria()
                {
                }
                /// <summary>
                /// Registers the five names below into the shared map with the same loop as every
                /// other portrait group.
                /// </summary>
                public static void Init()
                {
                    foreach(string lName in NAMES_ARRAY)
                    {
                       GameAssetBundles.psg_players.m_AssetToBundleRelation[lName] = GameAssetBundles.psg_players.AssetBundleName;
                    }
                }
                public static readonly string ADI_MARIA_00 = "adimaria_00.png";
                public static readonly string ADI_MARIA_01 = "adimaria_01.png";
                public static readonly string ADI_MARIA_02 = "adimaria_02.png";
                public static readonly string ADI_MARIA_03 = "adimaria_03.png";
                public static readonly string ADI_MARIA_04 = "adimaria_04.png";

                /// <summary>
                /// Lists the constants in variant order. Any constant left out of this array is
                /// never registered, even though it exists.
                /// </summary>
                public static readonly string[] NAMES_ARRAY = new string[]
                {
                    ADI_MARIA_00,
                    ADI_MARIA_01,
                    ADI_MARIA_02,
                    ADI_MARIA_03,
                    ADI_MARIA_04
                };
            }

            /// <summary>
            /// Five portrait file names that its Init adds to the shared map.
            /// </summary>
            public sealed class ARabiot
            {
                public ARabiot()
                {
                }
                /// <summary>
                /// Like the other groups, this reaches the private map through the enclosing type,
                /// which a nested class is allowed to do.
                /// </summary>
                public static void Init()
                {
                    foreach(string lName in NAMES_ARRAY)
                    {
                       GameAssetBundles.psg_players.m_AssetToBundleRelation[lName] = GameAssetBundles.psg_players.AssetBundleName;
                    }
                }
                public static readonly string ARABIOT_00 = "arabiot_00.png";
                public static readonly string ARABIOT_01 = "arabiot_01.png";
                public static readonly string ARABIOT_02 = "arabiot_02.png";
                public static readonly string ARABIOT_03 = "arabiot_03.png";
                public static readonly string ARABIOT_04 = "arabiot_04.png";

                public static readonly string[] NAMES_ARRAY = new string[]
                {
                    ARABIOT_00,
                    ARABIOT_01,
                    ARABIOT_02,
                    ARABIOT_03,
                    ARABIOT_04
                };
            }

            /// <summary>
            /// Another five-variant portrait set with the same Init pattern.
            /// </summary>
            public sealed class CNkunku
            {
                public CNkunku()
                {
                }
                /// <summary>
                /// Writes five keys. Since keys are case-insensitive, a name that differs only by
                /// case from one already stored would replace that entry rather than add a new one.
                /// </summary>
                public static void Init()
                {
                    foreach(string lName in NAMES_ARRAY)
                    {
                       GameAssetBundles.psg_players.m_AssetToBundleRelation[lName] = GameAssetBundles.psg_players.AssetBundleName;
                    }
                }
                public static readonly string CNKUNKU_00 = "cnkunku_00.png";
                public static readonly string CNKUNKU_01 = "cnkunku_01.png";
                public static readonly string CNKUNKU_02 = "cnkunku_02.png";
                public static readonly string CNKUNKU_03 = "cnkunku_03.png";
                public static readonly string CNKUNKU_04 = "cnkunku_04.png";

                public static readonly string[] NAMES_ARRAY = new string[]
                {
                    CNKUNKU_00,
                    CNKUNKU_01,
                    CNKUNKU_02,
                    CNKUNKU_03,
                    CNKUNKU_04
                };
            }

            /// <summary>
            /// Five numbered portraits, registered the same way.
            /// </summary>
            public sealed class DAlves
            {
                public DAlves()
                {
                }
                /// <summary>
                /// Safe to call more than once in the sense that a second call stores the same
                /// key-value pairs again.
                /// </summary>
                public static void Init()
                {
                    foreach(string lName in NAMES_ARRAY)
                    {
                       GameAssetBundles.psg_players.m_AssetToBundleRelation[lName] = GameAssetBundles.psg_players.AssetBundleName;
                    }
                }
                public static readonly string DALVES_00 = "dalves_00.png";
                public static readonly string DALVES_01 = "dalves_01.png";
                public static readonly string DALVES_02 = "dalves_02.png";
                public static readonly string DALVES_03 = "dalves_03.png";
                public static readonly string DALVES_04 = "dalves_04.png";

                public static readonly string[] NAMES_ARRAY = new string[]
                {
                    DALVES_00,
                    DALVES_01,
                    DALVES_02,
                    DALVES_03,
                    DALVES_04
                };
            }

            /// <summary>
            /// Portrait set with variants 00 to 04, keyed by bare file name.
            /// </summary>
            public sealed class ECavani
            {
                public ECavani()
                {
                }
                public static void Init()
                {
                    foreach(string lName in NAMES_ARRAY)
                    {
                       GameAssetBundles.psg_players.m_AssetToBundleRelation[lName] = GameAssetBundles.psg_players.AssetBundleName;
                    }
                }
                public static readonly string ECAVANI_00 = "ecavani_00.png";
                public static readonly string ECAVANI_01 = "ecavani_01.png";
                public static readonly string ECAVANI_02 = "ecavani_02.png";
                public static readonly string ECAVANI_03 = "ecavani_03.png";
                public static readonly string ECAVANI_04 = "ecavani_04.png";

                public static readonly string[] NAMES_ARRAY = new string[]
                {
                    ECAVANI_00,
                    ECAVANI_01,
                    ECAVANI_02,
                    ECAVANI_03,
                    ECAVANI_04
                };
            }

            /// <summary>
            /// Same pattern: five constants, an array in the same order, and an Init over that
            /// array.
            /// </summary>
            public sealed class JDraxler
            {
                public JDraxler()
                {
                }
                /// <summary>
                /// Each file name becomes a dictionary key whose value is the single bundle name.
                /// </summary>
                public static void Init()
                {
                    foreach(string lName in NAMES_ARRAY)
                    {
                       GameAssetBundles.psg_players.m_AssetToBundleRelation[lName] = GameAssetBundles.psg_players.AssetBundleName;
                    }
                }
                public static readonly string JDRAXLER_00 = "jdraxler_00.png";
                public static readonly string JDRAXLER_01 = "jdraxler_01.png";
                public static readonly string JDRAXLER_02 = "jdraxler_02.png";
                public static readonly string JDRAXLER_03 = "jdraxler_03.png";
                public static readonly string JDRAXLER_04 = "jdraxler_04.png";

                public static readonly string[] NAMES_ARRAY = new string[]
                {
                    JDRAXLER_00,
                    JDRAXLER_01,
                    JDRAXLER_02,
                    JDRAXLER_03,
                    JDRAXLER_04
                };
            }

            /// <summary>
            /// Another portrait set whose Init psg_players.Init calls.
            /// </summary>
            public sealed class JPastore
            {
                public JPastore()
                {
                }
                /// <summary>
                /// Until psg_players.Init or this method runs, these five names look up as null.
                /// </summary>
                public static void Init()
                {
                    foreach(string lName in NAMES_ARRAY)
                    {
                       GameAssetBundles.psg_players.m_AssetToBundleRelation[lName] = GameAssetBundles.psg_players.AssetBundleName;
                    }
                }
                public static readonly string JPASTORE_00 = "jpastore_00.png";
                public static readonly string JPASTORE_01 = "jpastore_01.png";
                public static readonly string JPASTORE_02 = "jpastore_02.png";
                public static readonly string JPASTORE_03 = "jpastore_03.png";
                public static readonly string JPASTORE_04 = "jpastore_04.png";

                /// <summary>
                /// The array order matches the variant numbers, but the dictionary keeps no order.
                /// </summary>
                public static readonly string[] NAMES_ARRAY = new string[]
                {
                    JPASTORE_00,
                    JPASTORE_01,
                    JPASTORE_02,
                    JPASTORE_03,
                    JPASTORE_04
                };
            }

            public sealed partial class KMbappe
            {
                /// <summary>
                /// Empty like the other portrait constructors; the class works only through static
                /// members.
                /// </summary>
                public KMbappe()
                {
                }
                /// <summary>
                /// Init walks this class's NAMES_ARRAY and registers each name, as in the other
                /// portrait classes. psg_players.Init calls it between the neighbouring groups.
                /// </summary>
                public static void Init()
                {
                    // The loop depends on NAMES_ARRAY holding strings, not nulls, when it runs. A
                    // null entry would make the indexer throw.
                    foreach(string lName in NAMES_ARRAY)
                    {
                       // Each name maps to psg_players.AssetBundleName, and writing a key that
                       // already exists replaces its value.
                       GameAssetBundles.psg_players.m_AssetToBundleRelation[lName] = GameAssetBundles.psg_players.AssetBundleName;
                    }
                }
            }
        }
    }
}
