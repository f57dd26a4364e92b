public sealed partial class GameAssetBundles
{
    public sealed partial class porto_players
    {
        public sealed partial class Portraits
        {
            public sealed partial class ICasillas
            {
                /// <summary>
                /// Portrait file names for this player, numbered 00 through 04. Each is also listed
                /// in NAMES_ARRAY, which is the only thing registration code reads.
                /// </summary>
                public static readonly string ICASILLAS_00 = "icasillas_00.png";
                public static readonly string ICASILLAS_01 = "icasillas_01.png";
                public static readonly string ICASILLAS_02 = "icasillas_02.png";
                public static readonly string ICASILLAS_03 = "icasillas_03.png";
                public static readonly string ICASILLAS_04 = "icasillas_04.png";
                /// <summary>
                /// Static field initializers run in textual order, so this array must stay after
                /// the five fields it lists; if it were moved above them it would capture five
                /// nulls. readonly fixes only the array reference, so its elements can still be
                /// replaced at run time.
                /// </summary>
                public static readonly string[] NAMES_ARRAY = new string[] { ICASILLAS_00, ICASILLAS_01, ICASILLAS_02, ICASILLAS_03, ICASILLAS_04 };
            }
            /// <summary>
            /// Each player class pairs five portrait names with an Init that records them in the
            /// asset-to-bundle map. None of these classes has instance fields, so creating one
            /// through the public constructor gives an object with no state.
            /// </summary>
            public sealed class IMarcano
            {
                public IMarcano() { }
                /// <summary>
                /// Registers every name in NAMES_ARRAY under AssetBundleName. NAMES_ARRAY is
                /// declared further down, but every static field initializer runs before the first
                /// static method call, so the array is already filled when this loop starts.
                /// </summary>
                public static void Init()
                {
                    // NAMES_ARRAY, m_AssetToBundleRelation and AssetBundleName are not declared in
                    // this class, so C# name lookup goes outward and uses the nearest enclosing
                    // declaration of each name. Here NAMES_ARRAY is the field below, and the other
                    // two come from an enclosing class.
                    string[] __assets = NAMES_ARRAY;
                    foreach(string __asset in __assets) 
                    {
                        // Indexer assignment adds a missing key or overwrites an existing one.
                        // Calling Init twice therefore leaves the same five entries, and if two
                        // classes register the same name, whichever Init runs last decides its
                        // bundle. StringDictionary stores keys lowercased; these names are already
                        // lowercase.
                        m_AssetToBundleRelation[__asset] = AssetBundleName;
                    }
                }
                public static readonly string IMARCANO_00 = "imarcano_00.png";
                public static readonly string IMARCANO_01 = "imarcano_01.png";
                public static readonly string IMARCANO_02 = "imarcano_02.png";
                public static readonly string IMARCANO_03 = "imarcano_03.png";
                public static readonly string IMARCANO_04 = "imarcano_04.png";
                /// <summary>
                /// Init walks only this array, so a portrait field left out of it is never
                /// registered, and FindBundleForAsset returns null for that name.
                /// </summary>
                public static readonly string[] NAMES_ARRAY = new string[] { IMARCANO_00, IMARCANO_01, IMARCANO_02, IMARCANO_03, IMARCANO_04 };
            }
            public sealed class JCorona
            {
                public JCorona() { }
                /// <summary>
                /// Same registration as the other players. For JCorona it adds five entries,
                /// jcorona_00.png through jcorona_04.png, all mapped to the same bundle name.
                /// </summary>
                public static void Init()
                {
                    string[] __assets = NAMES_ARRAY;
                    foreach(string __asset in __assets) 
                    {
                        m_AssetToBundleRelation[__asset] = AssetBundleName;
                    }
                }
                public static readonly string JCORONA_00 = "jcorona_00.png";
                public static readonly string JCORONA_01 = "jcorona_01.png";
                public static readonly string JCORONA_02 = "jcorona_02.png";
                public static readonly string JCORONA_03 = "jcorona_03.png";
                public static readonly string JCORONA_04 = "jcorona_04.png";
                /// <summary>
                /// The order here only fixes the order in which Init inserts the names.
                /// StringDictionary does not keep insertion order, so GetAssetNamesInBundle can
                /// list these names in any order.
                /// </summary>
                public static readonly string[] NAMES_ARRAY = new string[] { JCORONA_00, JCORONA_01, JCORONA_02, JCORONA_03, JCORONA_04 };
            }
            public sealed class JSa
            {
                public JSa() { }
                public static void Init()
                {
                    string[] __assets = NAMES_ARRAY;
                    foreach(string __asset in __assets) 
                    {
                        m_AssetToBundleRelation[__asset] = AssetBundleName;
                    }
                }
                public static readonly string JSA_00 = "jsa_00.png";
                public static readonly string JSA_01 = "jsa_01.png";
                public static readonly string JSA_02 = "jsa_02.png";
                public static readonly string JSA_03 = "jsa_03.png";
                public static readonly string JSA_04 = "jsa_04.png";
                public static readonly string[] NAMES_ARRAY = new string[] { JSA_00, JSA_01, JSA_02, JSA_03, JSA_04 };
            }
            public sealed class MLayun
            {
                public MLayun() { }
                public static void Init()
                {
                    string[] __assets = NAMES_ARRAY;
                    foreach(string __asset in __assets) 
                    {
                        m_AssetToBundleRelation[__asset] = AssetBundleName;
                    }
                }
                public static readonly string MLAYUN_00 = "mlayun_00.png";
                public static readonly string MLAYUN_01 = "mlayun_01.png";
                public static readonly string MLAYUN_02 = "mlayun_02.png";
                public static readonly string MLAYUN_03 = "mlayun_03.png";
                public static readonly string MLAYUN_04 = "mlayun_04.png";
                public static readonly string[] NAMES_ARRAY = new string[] { MLAYUN_00, MLAYUN_01, MLAYUN_02, MLAYUN_03, MLAYUN_04 };
            }
            public sealed class MMarega
            {
                public MMarega() { }
                public static void Init()
                {
                    string[] __assets = NAMES_ARRAY;
                    foreach(string __asset in __assets) 
                    {
                        m_AssetToBundleRelation[__asset] = AssetBundleName;
                    }
                }
                public static readonly string MMAREGA_00 = "mmarega_00.png";
                public static readonly string MMAREGA_01 = "mmarega_01.png";
                public static readonly string MMAREGA_02 = "mmarega_02.png";
                public static readonly string MMAREGA_03 = "mmarega_03.png";
                public static readonly string MMAREGA_04 = "mmarega_04.png";
                public static readonly string[] NAMES_ARRAY = new string[] { MMAREGA_00, MMAREGA_01, MMAREGA_02, MMAREGA_03, MMAREGA_04 };
            }
            public sealed class MPereira
            {
                public MPereira() { }
                public static void Init()
                {
                    string[] __assets = NAMES_ARRAY;
                    foreach(string __asset in __assets) 
                    {
                        m_AssetToBundleRelation[__asset] = AssetBundleName;
                    }
                }
                public static readonly string MPEREIRA_00 = "mpereira_00.png";
                public static readonly string MPEREIRA_01 = "mpereira_01.png";
                public static readonly string MPEREIRA_02 = "mpereira_02.png";
                public static readonly string MPEREIRA_03 = "mpereira_03.png";
                public static readonly string MPEREIRA_04 = "mpereira_04.png";
                public static readonly string[] NAMES_ARRAY = new string[] { MPEREIRA_00, MPEREIRA_01, MPEREIRA_02, MPEREIRA_03, MPEREIRA_04 };
            }
            public sealed class ODaSilvaMonteiro
            {
                public ODaSilvaMonteiro() { }
                public static void Init()
                {
                    string[] __assets = NAMES_ARRAY;
                    foreach(string __asset in __assets) 
                    {
                        m_AssetToBundleRelation[__asset] = AssetBundleName;
                    }
                }
                /// <summary>
                /// The field names split the words, but each file name is one run of lowercase
                /// letters. The string value is what becomes the map key, so lookups must use
                /// "odasilvamonteiro_00.png", not the field name.
                /// </summary>
                public static readonly string ODA_SILVA_MONTEIRO_00 = "odasilvamonteiro_00.png";
                public static readonly string ODA_SILVA_MONTEIRO_01 = "odasilvamonteiro_01.png";
                public static readonly string ODA_SILVA_MONTEIRO_02 = "odasilvamonteiro_02.png";
                public static readonly string ODA_SILVA_MONTEIRO_03 = "odasilvamonteiro_03.png";
                public static readonly string ODA_SILVA_MONTEIRO_04 = "odasilvamonteiro_04.png";
                public static readonly string[] NAMES_ARRAY = new string[] { ODA_SILVA_MONTEIRO_00, ODA_SILVA_MONTEIRO_01, ODA_SILVA_MONTEIRO_02, ODA_SILVA_MONTEIRO_03, ODA_SILVA_MONTEIRO_04 };
            }
            public sealed class OTorres
            {
                public OTorres() { }
                /// <summary>
                /// Only the keys are ever read back by name. Registering the same five strings from
                /// another class would silently move them to that class's bundle.
                /// </summary>
                public static void Init()
                {
                    string[] __assets = NAMES_ARRAY;
                    foreach(string __asset in __assets) 
                    {
                        m_AssetToBundleRelation[__asset] = AssetBundleName;
                    }
                }
                public static readonly string OTORRES_00 = "otorres_00.png";
                public static readonly string OTORRES_01 = "otorres_01.png";
                public static readonly string OTORRES_02 = "otorres_02.png";
                public static readonly string OTORRES_03 = "otorres_03.png";
                public static readonly string OTORRES_04 = "otorres_04.png";
                public static readonly string[] NAMES_ARRAY = new string[] { OTORRES_00, OTORRES_01, OTORRES_02, OTORRES_03, OTORRES_04 };
            }
            public sealed class Reyes
            {
                public Reyes() { }
                public static void Init()
                {
                    string[] __assets = NAMES_ARRAY;
                    foreach(string __asset in __assets) 
                    {
                        m_AssetToBundleRelation[__asset] = AssetBundleName;
                    }
                }
                public static readonly string REYES_00 = "reyes_00.png";
                public static readonly string REYES_01 = "reyes_01.png";
                public static readonly string REYES_02 = "reyes_02.png";
                public static readonly string REYES_03 = "reyes_03.png";
                public static readonly string REYES_04 = "reyes_04.png";
                public static readonly string[] NAMES_ARRAY = new string[] { REYES_00, REYES_01, REYES_02, REYES_03, REYES_04 };
            }
            public sealed class RPereira
            {
                public RPereira() { }
                public static void Init()
                {
                    string[] __assets = NAMES_ARRAY;
                    foreach(string __asset in __assets) 
                    {
                        m_AssetToBundleRelation[__asset] = AssetBundleName;
                    }
                }
                public static readonly string RPEREIRA_00 = "rpereira_00.png";
                public static readonly string RPEREIRA_01 = "rpereira_01.png";
                public static readonly string RPEREIRA_02 = "rpereira_02.png";
                public static readonly string RPEREIRA_03 = "rpereira_03.png";
                public static readonly string RPEREIRA_04 = "rpereira_04.png";
                public static readonly string[] NAMES_ARRAY = new string[] { RPEREIRA_00, RPEREIRA_01, RPEREIRA_02, RPEREIRA_03, RPEREIRA_04 };
            }
            public sealed class SOliveira
            {
                public SOliveira() { }
                public static void Init()
                {
                    string[] __assets = NAMES_ARRAY;
                    foreach(string __asset in __assets) 
                    {
                        m_AssetToBundleRelation[__asset] = AssetBundleName;
                    }
                }
                public static readonly string SOLIVEIRA_00 = "soliveira_00.png";
                public static readonly string SOLIVEIRA_01 = "soliveira_01.png";
                public static readonly string SOLIVEIRA_02 = "soliveira_02.png";
                public static readonly string SOLIVEIRA_03 = "soliveira_03.png";
                public static readonly string SOLIVEIRA_04 = "soliveira_04.png";
                public static readonly string[] NAMES_ARRAY = new string[] { SOLIVEIRA_00, SOLIVEIRA_01, SOLIVEIRA_02, SOLIVEIRA_03, SOLIVEIRA_04 };
            }
            public sealed class TSoares
            {
                public TSoares() { }
                public static void Init()
                {
                    string[] __assets = NAMES_ARRAY;
                    foreach(string __asset in __assets) 
                    {
                        m_AssetToBundleRelation[__asset] = AssetBundleName;
                    }
                }
                public static readonly string TSOARES_00 = "tsoares_00.png";
                public static readonly string TSOARES_01 = "tsoares_01.png";
                public static readonly string TSOARES_02 = "tsoares_02.png";
                public static readonly string TSOARES_03 = "tsoares_03.png";
                public static readonly string TSOARES_04 = "tsoares_04.png";
                public static readonly string[] NAMES_ARRAY = new string[] { TSOARES_00, TSOARES_01, TSOARES_02, TSOARES_03, TSOARES_04 };
            }
            public sealed class VAboubakar
            {
                public VAboubakar() { }
                public static void Init()
                {
                    string[] __assets = NAMES_ARRAY;
                    foreach(string __asset in __assets) 
                    {
                        m_AssetToBundleRelation[__asset] = AssetBundleName;
                    }
                }
                public static readonly string VABOUBAKAR_00 = "vaboubakar_00.png";
                public static readonly string VABOUBAKAR_01 = "vaboubakar_01.png";
                public static readonly string VABOUBAKAR_02 = "vaboubakar_02.png";
                public static readonly string VABOUBAKAR_03 = "vaboubakar_03.png";
                public static readonly string VABOUBAKAR_04 = "vaboubakar_04.png";
                public static readonly string[] NAMES_ARRAY = new string[] { VABOUBAKAR_00, VABOUBAKAR_01, VABOUBAKAR_02, VABOUBAKAR_03, VABOUBAKAR_04 };
            }
            public sealed class YBrahimi
            {
                public YBrahimi() { }
                public static void Init()
                {
                    string[] __assets = NAMES_ARRAY;
                    foreach(string __asset in __assets) 
                    {
                        m_AssetToBundleRelation[__asset] = AssetBundleName;
                    }
                }
                public static readonly string YBRAHIMI_00 = "ybrahimi_00.png";
                public static readonly string YBRAHIMI_01 = "ybrahimi_01.png";
                public static readonly string YBRAHIMI_02 = "ybrahimi_02.png";
                public static readonly string YBRAHIMI_03 = "ybrahimi_03.png";
                public static readonly string YBRAHIMI_04 = "ybrahimi_04.png";
                public static readonly string[] NAMES_ARRAY = new string[] { YBRAHIMI_00, YBRAHIMI_01, YBRAHIMI_02, YBRAHIMI_03, YBRAHIMI_04 };
            }
        }
    }
    public sealed partial class psg_2019_players
    {
        /// <summary>
        /// Bundle name reported for this class's assets. GetAssetNamesInBundle compares against it
        /// with string.Equals, which is ordinal and case-sensitive, so "PSG_2019_players" gets null
        /// even though the map's keys are matched case-insensitively.
        /// </summary>
        public static readonly string AssetBundleName = "psg_2019_players";
        public psg_2019_players() { }
        /// <summary>
        /// Looks the name up in the shared map. The StringDictionary indexer returns null for an
        /// unknown key instead of throwing, and it throws ArgumentNullException for a null key.
        /// Matching ignores case, so "Icon.PNG" finds the same entry as "icon.png". Before Init has
        /// run, every lookup returns null.
        /// </summary>
        public static string FindBundleForAsset(string lAssetName)
        {
            return m_AssetToBundleRelation[lAssetName];
        }
        /// <summary>
        /// Returns a new array holding every key currently in the map, whatever bundle each key
        /// maps to. Keys come back lowercased and in no fixed order. The result is an empty array
        /// before Init, and null for any other bundle name, including a null argument, because
        /// Equals with null is false.
        /// </summary>
        public static string[] GetAssetNamesInBundle(string lBundleName)
        {
            if (AssetBundleName.Equals(lBundleName))
            {
                // The array is sized from Count just before the copy, so it fits exactly. Callers
                // get their own array, and changing it does not touch the map.
                string[] lResult = new string[m_AssetToBundleRelation.Count];
                m_AssetToBundleRelation.Keys.CopyTo(lResult, 0);
                return lResult;
            }
            return null;
        }
        /// <summary>
        /// Static map from asset name to bundle name, shared by this class and the nested classes
        /// whose Init writes to it. Nested classes may reach it even though it is private, because
        /// C# grants nested types access to the private members of their enclosing type. It starts
        /// empty and is only filled by the Init calls.
        /// </summary>
        private static System.Collections.Specialized.StringDictionary m_AssetToBundleRelation = new System.Collections.Specialized.StringDictionary();
        /// <summary>
        /// Fills the map: Psg.UI first, then Kit.UI. A later assignment overwrites an earlier one,
        /// so a name present in both lists ends up mapped to whatever Kit.UI writes. Init must run
        /// before FindBundleForAsset or GetAssetNamesInBundle can see any entries.
        /// </summary>
        public static void Init()
        {
            Psg.UI.Init();
            Kit.UI.Init();
        }
        public sealed partial class Psg
        {
            public Psg() { }
            public sealed partial class UI
            {
                public UI() { }
                /// <summary>
                /// Same loop as the player classes. NAMES_ARRAY and AssetBundleName resolve to the
                /// nearest enclosing declaration, so the value stored for each name is
                /// "psg_2019_players" unless UI or Psg declares its own AssetBundleName.
                /// </summary>
                public static void Init()
                {
                    string[] __assets = NAMES_ARRAY;
                    foreach(string __asset in __assets) 
                    {
                        // Assigning through the indexer means a second Init call rewrites the same
                        // keys rather than adding duplicates. A null entry in NAMES_ARRAY would
                        // make this assignment throw ArgumentNullException partway through the
                        // loop, leaving the earlier names registered.
                        m_AssetToBundleRelation[__asset] = AssetBundleName;
                    }
                }
            }
        }
    }
}
