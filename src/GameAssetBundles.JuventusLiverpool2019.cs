/*
 * Registers portrait image file names and maps each one to an asset bundle name in a shared
 * dictionary, then answers lookups from that dictionary. Each player class holds five numbered PNG
 * names collected in NAMES_ARRAY, and its Init copies every entry into m_AssetToBundleRelation
 * with AssetBundleName as the value. For liverpool_2019_players, the outer Init runs
 * Liverpool.UI.Init and then Kit.UI.Init. FindBundleForAsset and GetAssetNamesInBundle only see
 * entries registered by the time they are called, so Init has to run first; before that they
 * return null for a single asset and an empty array for the bundle.
 */
using System;

public sealed partial class GameAssetBundles
{
    public sealed partial class juventus_players
    {
        public sealed partial class Portraits
        {
            public sealed partial class GChiellini
            {
                /// <summary>
                /// Every player class follows the same pattern: five PNG file names with suffixes
                /// _00 to _04, which NAMES_ARRAY gathers in that order for Init to register.
                /// </summary>
                public static readonly string GCHIELLINI_00 = @"gchiellini_00.png";
                public static readonly string GCHIELLINI_01 = @"gchiellini_01.png";
                public static readonly string GCHIELLINI_02 = @"gchiellini_02.png";
                public static readonly string GCHIELLINI_03 = @"gchiellini_03.png";
                public static readonly string GCHIELLINI_04 = @"gchiellini_04.png";
                /// <summary>
                /// Static field initializers run in textual order, so the five fields above are
                /// already set when this array is built; moving the array above them would fill it
                /// with nulls and Init would then write null keys.
                /// </summary>
                public static readonly string[] NAMES_ARRAY = { GCHIELLINI_00, GCHIELLINI_01, GCHIELLINI_02, GCHIELLINI_03, GCHIELLINI_04 };
#pragma warning disable 109          
                
                /// <summary>
                /// Writes each name as a key with AssetBundleName as its value. Indexer assignment
                /// overwrites an existing key, so a second call changes nothing, and a name
                /// registered by another class keeps whichever bundle was written last.
                /// </summary>
                public static void Init() { 
                    // The loop goes through NAMES_ARRAY as it is when Init runs, so a name added
                    // to the class but left out of the array is never registered.
                    foreach (var lAssetName in NAMES_ARRAY) { 
                        m_AssetToBundleRelation[lAssetName] = AssetBundleName; 
                    } 
                } 
#pragma warning restore 109
            }

            /// <summary>
            /// Unlike GChiellini, this class is declared without partial, so all of its members are
            /// in this block.
            /// </summary>
            public sealed class GHiguin
            {
                public static readonly string GHIGUIN_00 = @"ghiguin_00.png";
                public static readonly string GHIGUIN_01 = @"ghiguin_01.png";
                public static readonly string GHIGUIN_02 = @"ghiguin_02.png";
                public static readonly string GHIGUIN_03 = @"ghiguin_03.png";
                public static readonly string GHIGUIN_04 = @"ghiguin_04.png";
                /// <summary>
                /// Index matches the file suffix, for example NAMES_ARRAY[3] is "ghiguin_03.png".
                /// </summary>
                public static readonly string[] NAMES_ARRAY = { GHIGUIN_00, GHIGUIN_01, GHIGUIN_02, GHIGUIN_03, GHIGUIN_04 };
#pragma warning disable 109          
                
                public static void Init() { 
                    foreach (var lAssetName in NAMES_ARRAY) { 
                        m_AssetToBundleRelation[lAssetName] = AssetBundleName; 
                    } 
                } 
#pragma warning restore 109
            }

            /// <summary>
            /// Same layout as the classes above: five names, one array, one Init that registers the
            /// array.
            /// </summary>
            public sealed class JCuadrado
            {
                public static readonly string JCUADRADO_00 = @"jcuadrado_00.png";
                public static readonly string JCUADRADO_01 = @"jcuadrado_01.png";
                public static readonly string JCUADRADO_02 = @"jcuadrado_02.png";
                public static readonly string JCUADRADO_03 = @"jcuadrado_03.png";
                public static readonly string JCUADRADO_04 = @"jcuadrado_04.png";
                public static readonly string[] NAMES_ARRAY = { JCUADRADO_00, JCUADRADO_01, JCUADRADO_02, JCUADRADO_03, JCUADRADO_04 };
#pragma warning disable 109          
                
                public static void Init() { 
                    foreach (var lAssetName in NAMES_ARRAY) { 
                        m_AssetToBundleRelation[lAssetName] = AssetBundleName; 
                    } 
                } 
#pragma warning restore 109
            }

            /// <summary>
            /// Each class in this group has its own Init, so registering only some players leaves
            /// the others out of the dictionary.
            /// </summary>
            public sealed class KAsamoah
            {
                public static readonly string KASAMOAH_00 = @"kasamoah_00.png";
                public static readonly string KASAMOAH_01 = @"kasamoah_01.png";
                public static readonly string KASAMOAH_02 = @"kasamoah_02.png";
                public static readonly string KASAMOAH_03 = @"kasamoah_03.png";
                public static readonly string KASAMOAH_04 = @"kasamoah_04.png";
                public static readonly string[] NAMES_ARRAY = { KASAMOAH_00, KASAMOAH_01, KASAMOAH_02, KASAMOAH_03, KASAMOAH_04 };
#pragma warning disable 109          
                
                public static void Init() { 
                    foreach (var lAssetName in NAMES_ARRAY) { 
                        m_AssetToBundleRelation[lAssetName] = AssetBundleName; 
                    } 
                } 
#pragma warning restore 109
            }

            /// <summary>
            /// File names are lowercase, and the same lowercase string is what a later lookup has
            /// to pass.
            /// </summary>
            public sealed class MBenatia
            {
                public static readonly string MBENATIA_00 = @"mbenatia_00.png";
                public static readonly string MBENATIA_01 = @"mbenatia_01.png";
                public static readonly string MBENATIA_02 = @"mbenatia_02.png";
                public static readonly string MBENATIA_03 = @"mbenatia_03.png";
                public static readonly string MBENATIA_04 = @"mbenatia_04.png";
                public static readonly string[] NAMES_ARRAY = { MBENATIA_00, MBENATIA_01, MBENATIA_02, MBENATIA_03, MBENATIA_04 };
#pragma warning disable 109          
                
                public static void Init() { 
                    foreach (var lAssetName in NAMES_ARRAY) { 
                        m_AssetToBundleRelation[lAssetName] = AssetBundleName; 
                    } 
                } 
#pragma warning restore 109
            }

            public sealed class MDeSciglio
            {
                /// <summary>
                /// Field names here read MDE_SCIGLIO, but the stored file names are
                /// "mdesciglio_0N.png" with no underscore; lookups use the string value, not the
                /// field name.
                /// </summary>
                public static readonly string MDE_SCIGLIO_00 = @"mdesciglio_00.png";
                public static readonly string MDE_SCIGLIO_01 = @"mdesciglio_01.png";
                public static readonly string MDE_SCIGLIO_02 = @"mdesciglio_02.png";
                public static readonly string MDE_SCIGLIO_03 = @"mdesciglio_03.png";
                public static readonly string MDE_SCIGLIO_04 = @"mdesciglio_04.png";
                public static readonly string[] NAMES_ARRAY = { MDE_SCIGLIO_00, MDE_SCIGLIO_01, MDE_SCIGLIO_02, MDE_SCIGLIO_03, MDE_SCIGLIO_04 };
#pragma warning disable 109          
                
                public static void Init() { 
                    foreach (var lAssetName in NAMES_ARRAY) { 
                        m_AssetToBundleRelation[lAssetName] = AssetBundleName; 
                    } 
                } 
#pragma warning restore 109
            }

            /// <summary>
            /// Five entries again, so this class's Init adds at most five keys.
            /// </summary>
            public sealed class MMandzukic
            {
                public static readonly string MMANDZUKIC_00 = @"mmandzukic_00.png";
                public static readonly string MMANDZUKIC_01 = @"mmandzukic_01.png";
                public static readonly string MMANDZUKIC_02 = @"mmandzukic_02.png";
                public static readonly string MMANDZUKIC_03 = @"mmandzukic_03.png";
                public static readonly string MMANDZUKIC_04 = @"mmandzukic_04.png";
                public static readonly string[] NAMES_ARRAY = { MMANDZUKIC_00, MMANDZUKIC_01, MMANDZUKIC_02, MMANDZUKIC_03, MMANDZUKIC_04 };
#pragma warning disable 109          
                
                public static void Init() { 
                    foreach (var lAssetName in NAMES_ARRAY) { 
                        m_AssetToBundleRelation[lAssetName] = AssetBundleName; 
                    } 
                } 
#pragma warning restore 109
            }

            /// <summary>
            /// MPjaca and the next class, MPjanic, differ by one letter, so their keys
            /// ("mpjaca_00.png" and "mpjanic_00.png") stay distinct and do not overwrite each
            /// other.
            /// </summary>
            public sealed class MPjaca
            {
                public static readonly string MPJACA_00 = @"mpjaca_00.png";
                public static readonly string MPJACA_01 = @"mpjaca_01.png";
                public static readonly string MPJACA_02 = @"mpjaca_02.png";
                public static readonly string MPJACA_03 = @"mpjaca_03.png";
                public static readonly string MPJACA_04 = @"mpjaca_04.png";
                public static readonly string[] NAMES_ARRAY = { MPJACA_00, MPJACA_01, MPJACA_02, MPJACA_03, MPJACA_04 };
#pragma warning disable 109          
                
                public static void Init() { 
                    foreach (var lAssetName in NAMES_ARRAY) { 
                        m_AssetToBundleRelation[lAssetName] = AssetBundleName; 
                    } 
                } 
#pragma warning restore 109
            }

            public sealed class MPjanic
            {
                public static readonly string MPJANIC_00 = @"mpjanic_00.png";
                public static readonly string MPJANIC_01 = @"mpjanic_01.png";
                public static readonly string MPJANIC_02 = @"mpjanic_02.png";
                public static readonly string MPJANIC_03 = @"mpjanic_03.png";
                public static readonly string MPJANIC_04 = @"mpjanic_04.png";
                public static readonly string[] NAMES_ARRAY = { MPJANIC_00, MPJANIC_01, MPJANIC_02, MPJANIC_03, MPJANIC_04 };
#pragma warning disable 109          
                
                public static void Init() { 
                    foreach (var lAssetName in NAMES_ARRAY) { 
                        m_AssetToBundleRelation[lAssetName] = AssetBundleName; 
                    } 
                } 
#pragma warning restore 109
            }

            /// <summary>
            /// Init here registers "pdybala_00.png" through "pdybala_04.png", in array order.
            /// </summary>
            public sealed class PDybala
            {
                public static readonly string PDYBALA_00 = @"pdybala_00.png";
                public static readonly string PDYBALA_01 = @"pdybala_01.png";
                public static readonly string PDYBALA_02 = @"pdybala_02.png";
                public static readonly string PDYBALA_03 = @"pdybala_03.png";
                public static readonly string PDYBALA_04 = @"pdybala_04.png";
                public static readonly string[] NAMES_ARRAY = { PDYBALA_00, PDYBALA_01, PDYBALA_02, PDYBALA_03, PDYBALA_04 };
#pragma warning disable 109          
                
                public static void Init() { 
                    foreach (var lAssetName in NAMES_ARRAY) { 
                        m_AssetToBundleRelation[lAssetName] = AssetBundleName; 
                    } 
                } 
#pragma warning restore 109
            }

            /// <summary>
            /// Follows the same five-name pattern; changing the count only requires keeping
            /// NAMES_ARRAY in step with the fields.
            /// </summary>
            public sealed class SKhedia
            {
                public static readonly string SKHEDIA_00 = @"skhedia_00.png";
                public static readonly string SKHEDIA_01 = @"skhedia_01.png";
                public static readonly string SKHEDIA_02 = @"skhedia_02.png";
                public static readonly string SKHEDIA_03 = @"skhedia_03.png";
                public static readonly string SKHEDIA_04 = @"skhedia_04.png";
                public static readonly string[] NAMES_ARRAY = { SKHEDIA_00, SKHEDIA_01, SKHEDIA_02, SKHEDIA_03, SKHEDIA_04 };
#pragma warning disable 109          
                
                public static void Init() { 
                    foreach (var lAssetName in NAMES_ARRAY) { 
                        m_AssetToBundleRelation[lAssetName] = AssetBundleName; 
                    } 
                } 
#pragma warning restore 109
            }

            /// <summary>
            /// The longest names in this group, but stored and looked up the same way as the rest.
            /// </summary>
            public sealed class SLichtsteiner
            {
                public static readonly string SLICHTSTEINER_00 = @"slichtsteiner_00.png";
                public static readonly string SLICHTSTEINER_01 = @"slichtsteiner_01.png";
                public static readonly string SLICHTSTEINER_02 = @"slichtsteiner_02.png";
                public static readonly string SLICHTSTEINER_03 = @"slichtsteiner_03.png";
                public static readonly string SLICHTSTEINER_04 = @"slichtsteiner_04.png";
                public static readonly string[] NAMES_ARRAY = { SLICHTSTEINER_00, SLICHTSTEINER_01, SLICHTSTEINER_02, SLICHTSTEINER_03, SLICHTSTEINER_04 };
#pragma warning disable 109          
                
                public static void Init() { 
                    foreach (var lAssetName in NAMES_ARRAY) { 
                        m_AssetToBundleRelation[lAssetName] = AssetBundleName; 
                    } 
                } 
#pragma warning restore 109
            }

            /// <summary>
            /// Registration order inside Init does not affect the result, since each key is written
            /// once per call.
            /// </summary>
            public sealed class SSturaro
            {
                public static readonly string SSTURARO_00 = @"ssturaro_00.png";
                public static readonly string SSTURARO_01 = @"ssturaro_01.png";
                public static readonly string SSTURARO_02 = @"ssturaro_02.png";
                public static readonly string SSTURARO_03 = @"ssturaro_03.png";
                public static readonly string SSTURARO_04 = @"ssturaro_04.png";
                public static readonly string[] NAMES_ARRAY = { SSTURARO_00, SSTURARO_01, SSTURARO_02, SSTURARO_03, SSTURARO_04 };
#pragma warning disable 109          
                
                public static void Init() { 
                    foreach (var lAssetName in NAMES_ARRAY) { 
                        m_AssetToBundleRelation[lAssetName] = AssetBundleName; 
                    } 
                } 
#pragma warning restore 109
            }

            /// <summary>
            /// Last player class in this group; its Init works like the others.
            /// </summary>
            public sealed class WSzczesny
            {
                public static readonly string WSZCZESNY_00 = @"wszczesny_00.png";
                public static readonly string WSZCZESNY_01 = @"wszczesny_01.png";
                public static readonly string WSZCZESNY_02 = @"wszczesny_02.png";
                public static readonly string WSZCZESNY_03 = @"wszczesny_03.png";
                public static readonly string WSZCZESNY_04 = @"wszczesny_04.png";
                public static readonly string[] NAMES_ARRAY = { WSZCZESNY_00, WSZCZESNY_01, WSZCZESNY_02, WSZCZESNY_03, WSZCZESNY_04 };
#pragma warning disable 109          
                
                public static void Init() { 
                    foreach (var lAssetName in NAMES_ARRAY) { 
                        m_AssetToBundleRelation[lAssetName] = AssetBundleName; 
                    } 
                } 
#pragma warning restore 109
            }
        }
    }

    public sealed partial class liverpool_2019_players
    {
        /// <summary>
        /// This is the value Init stores for assets in this class tree, and the exact string
        /// GetAssetNamesInBundle compares its argument against.
        /// </summary>
        public static readonly string AssetBundleName = "liverpool_2019_players";

        public sealed partial class Liverpool
        {
            public sealed partial class UI
            {
#pragma warning disable 109          
                
                /// <summary>
                /// Inside liverpool_2019_players, AssetBundleName and m_AssetToBundleRelation
                /// resolve to the outer class's members, so each entry of NAMES_ARRAY maps to
                /// "liverpool_2019_players".
                /// </summary>
                public static void Init() { 
                    foreach (var lAssetName in NAMES_ARRAY) { 
                        m_AssetToBundleRelation[lAssetName] = AssetBundleName; 
                    } 
                } 
#pragma warning restore 109
            }
        }

        /// <summary>
        /// StringDictionary keys are case-insensitive and are stored lowercased. Its indexer
        /// returns null for an absent key and throws ArgumentNullException for a null key, so
        /// FindBundleForAsset(null) throws rather than returning null. Because the field is private
        /// static, every nested class here shares this one map.
        /// </summary>
        private static System.Collections.Specialized.StringDictionary m_AssetToBundleRelation = new System.Collections.Specialized.StringDictionary();
        
        // Finds the relative bundle wherein a specific asset is contained. Returns null if not found.
        public static string FindBundleForAsset(string lAssetName) { return m_AssetToBundleRelation[lAssetName]; }

        // Returns an array of the names of all the assets inside a specific bundle. Returns null if no bundle matches the name given.
        public static string[] GetAssetNamesInBundle(string lBundleName)
        {
            // String.Equals is ordinal and case-sensitive, so "Liverpool_2019_players" gets null
            // even though the dictionary keys ignore case; a null lBundleName also gets null,
            // because Equals(null) is false.
            if (AssetBundleName.Equals(lBundleName) == true)
            {
                // The array is sized from Count and filled with every key in the dictionary,
                // whatever value it maps to. Keys come back lowercased and in no guaranteed order.
                // For example, after an Init that registers five names, the result has length
                // five.
                string[] lAssetNames = new string[m_AssetToBundleRelation.Count];
                m_AssetToBundleRelation.Keys.CopyTo(lAssetNames, 0);
                return lAssetNames;
            }
            // Null marks an unknown bundle name, while a matching name with nothing registered yet
            // gives an empty array, so callers can tell the two cases apart.
            return null;
        }

        /// <summary>
        /// Runs both registrations in a fixed order. If both write the same key into the shared
        /// dictionary, the value from Kit.UI.Init is the one that remains.
        /// </summary>
        public static void Init()
        {
            Liverpool.UI.Init();
            Kit.UI.Init();
        }
    }
}
