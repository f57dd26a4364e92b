/*
 * Records which asset bundle each asset name belongs to, using fixed string tables grouped in
 * nested classes. Each group holds its names both as separate constants and as a NAMES_ARRAY, and
 * its Init copies every array entry into a map as a key, with a bundle name as the value.
 * monaco_players.Init runs its groups' Init methods one after another into one shared
 * StringDictionary. FindBundleForAsset and GetAssetNamesInBundle then read that map. The map only
 * holds what earlier Init calls wrote, so Init has to run before any lookup. Names under
 * monaco_2019_players carry folder prefixes, while the badge and portrait names under
 * monaco_players are bare file names.
 */
using UnityEngine;
using System.Collections.Specialized;
using System.Collections.Generic;

public sealed partial class GameAssetBundles
{
    public sealed partial class monaco_2019_players
    {
        public sealed partial class Monaco
        {
            public sealed partial class UI
            {
                /// <summary>
                /// These strings include their folder, such as badge/ or portraits/ followed by a
                /// subfolder. A key that contains a folder never equals a bare file name of the
                /// same file, so code looking names up must use the exact form that was registered.
                /// </summary>
                public static readonly string BADGE_MONACO_LOGO = "badge/monaco_logo.png";
                /// <summary>
                /// Each portrait subfolder has five constants numbered 00 to 04. The constant name
                /// repeats the folder stem and the file stem, so a constant ending in _03 holds the
                /// path whose file ends in _03.png.
                /// </summary>
                public static readonly string PORTRAITS_ABARRECA_ABARRECA_00 = "portraits/abarreca/abarreca_00.png";
                public static readonly string PORTRAITS_ABARRECA_ABARRECA_01 = "portraits/abarreca/abarreca_01.png";
                public static readonly string PORTRAITS_ABARRECA_ABARRECA_02 = "portraits/abarreca/abarreca_02.png";
                public static readonly string PORTRAITS_ABARRECA_ABARRECA_03 = "portraits/abarreca/abarreca_03.png";
                public static readonly string PORTRAITS_ABARRECA_ABARRECA_04 = "portraits/abarreca/abarreca_04.png";
                public static readonly string PORTRAITS_AGOLOVIN_AGOLOVIN_00 = "portraits/agolovin/agolovin_00.png";
                public static readonly string PORTRAITS_AGOLOVIN_AGOLOVIN_01 = "portraits/agolovin/agolovin_01.png";
                public static readonly string PORTRAITS_AGOLOVIN_AGOLOVIN_02 = "portraits/agolovin/agolovin_02.png";
                public static readonly string PORTRAITS_AGOLOVIN_AGOLOVIN_03 = "portraits/agolovin/agolovin_03.png";
                public static readonly string PORTRAITS_AGOLOVIN_AGOLOVIN_04 = "portraits/agolovin/agolovin_04.png";
                public static readonly string PORTRAITS_ARAGGI_ARAGGI_00 = "portraits/araggi/araggi_00.png";
                public static readonly string PORTRAITS_ARAGGI_ARAGGI_01 = "portraits/araggi/araggi_01.png";
                public static readonly string PORTRAITS_ARAGGI_ARAGGI_02 = "portraits/araggi/araggi_02.png";
                public static readonly string PORTRAITS_ARAGGI_ARAGGI_03 = "portraits/araggi/araggi_03.png";
                public static readonly string PORTRAITS_ARAGGI_ARAGGI_04 = "portraits/araggi/araggi_04.png";
                public static readonly string PORTRAITS_ATOURE_ATOURE_00 = "portraits/atoure/atoure_00.png";
                public static readonly string PORTRAITS_ATOURE_ATOURE_01 = "portraits/atoure/atoure_01.png";
                public static readonly string PORTRAITS_ATOURE_ATOURE_02 = "portraits/atoure/atoure_02.png";
                public static readonly string PORTRAITS_ATOURE_ATOURE_03 = "portraits/atoure/atoure_03.png";
                public static readonly string PORTRAITS_ATOURE_ATOURE_04 = "portraits/atoure/atoure_04.png";
                public static readonly string PORTRAITS_ATRAORE_ATRAORE_00 = "portraits/atraore/atraore_00.png";
                public static readonly string PORTRAITS_ATRAORE_ATRAORE_01 = "portraits/atraore/atraore_01.png";
                public static readonly string PORTRAITS_ATRAORE_ATRAORE_02 = "portraits/atraore/atraore_02.png";
                public static readonly string PORTRAITS_ATRAORE_ATRAORE_03 = "portraits/atraore/atraore_03.png";
                public static readonly string PORTRAITS_ATRAORE_ATRAORE_04 = "portraits/atraore/atraore_04.png";
                public static readonly string PORTRAITS_DBENAGLIO_DBENAGLIO_00 = "portraits/dbenaglio/dbenaglio_00.png";
                public static readonly string PORTRAITS_DBENAGLIO_DBENAGLIO_01 = "portraits/dbenaglio/dbenaglio_01.png";
                public static readonly string PORTRAITS_DBENAGLIO_DBENAGLIO_02 = "portraits/dbenaglio/dbenaglio_02.png";
                public static readonly string PORTRAITS_DBENAGLIO_DBENAGLIO_03 = "portraits/dbenaglio/dbenaglio_03.png";
                public static readonly string PORTRAITS_DBENAGLIO_DBENAGLIO_04 = "portraits/dbenaglio/dbenaglio_04.png";
                public static readonly string PORTRAITS_DSIDIBE_DSIDIBE_00 = "portraits/dsidibe/dsidibe_00.png";
                public static readonly string PORTRAITS_DSIDIBE_DSIDIBE_01 = "portraits/dsidibe/dsidibe_01.png";
                public static readonly string PORTRAITS_DSIDIBE_DSIDIBE_02 = "portraits/dsidibe/dsidibe_02.png";
                public static readonly string PORTRAITS_DSIDIBE_DSIDIBE_03 = "portraits/dsidibe/dsidibe_03.png";
                public static readonly string PORTRAITS_DSIDIBE_DSIDIBE_04 = "portraits/dsidibe/dsidibe_04.png";
                public static readonly string PORTRAITS_DSUBASIC_DSUBASIC_00 = "portraits/dsubasic/dsubasic_00.png";
                public static readonly string PORTRAITS_DSUBASIC_DSUBASIC_01 = "portraits/dsubasic/dsubasic_01.png";
                public static readonly string PORTRAITS_DSUBASIC_DSUBASIC_02 = "portraits/dsubasic/dsubasic_02.png";
                public static readonly string PORTRAITS_DSUBASIC_DSUBASIC_03 = "portraits/dsubasic/dsubasic_03.png";
                public static readonly string PORTRAITS_DSUBASIC_DSUBASIC_04 = "portraits/dsubasic/dsubasic_04.png";
                public static readonly string PORTRAITS_JAHOLOU_JAHOLOU_00 = "portraits/jaholou/jaholou_00.png";
                public static readonly string PORTRAITS_JAHOLOU_JAHOLOU_01 = "portraits/jaholou/jaholou_01.png";
                public static readonly string PORTRAITS_JAHOLOU_JAHOLOU_02 = "portraits/jaholou/jaholou_02.png";
                public static readonly string PORTRAITS_JAHOLOU_JAHOLOU_03 = "portraits/jaholou/jaholou_03.png";
                public static readonly string PORTRAITS_JAHOLOU_JAHOLOU_04 = "portraits/jaholou/jaholou_04.png";
                public static readonly string PORTRAITS_JMBOULA_JMBOULA_00 = "portraits/jmboula/jmboula_00.png";
                public static readonly string PORTRAITS_JMBOULA_JMBOULA_01 = "portraits/jmboula/jmboula_01.png";
                public static readonly string PORTRAITS_JMBOULA_JMBOULA_02 = "portraits/jmboula/jmboula_02.png";
                public static readonly string PORTRAITS_JMBOULA_JMBOULA_03 = "portraits/jmboula/jmboula_03.png";
                public static readonly string PORTRAITS_JMBOULA_JMBOULA_04 = "portraits/jmboula/jmboula_04.png";
                public static readonly string PORTRAITS_JNASCIMENTO_JNASCIMENTO_00 = "portraits/jnascimento/jnascimento_00.png";
                public static readonly string PORTRAITS_JNASCIMENTO_JNASCIMENTO_01 = "portraits/jnascimento/jnascimento_01.png";
                public static readonly string PORTRAITS_JNASCIMENTO_JNASCIMENTO_02 = "portraits/jnascimento/jnascimento_02.png";
                public static readonly string PORTRAITS_JNASCIMENTO_JNASCIMENTO_03 = "portraits/jnascimento/jnascimento_03.png";
                public static readonly string PORTRAITS_JNASCIMENTO_JNASCIMENTO_04 = "portraits/jnascimento/jnascimento_04.png";
                public static readonly string PORTRAITS_KGLIK_KGLIK_00 = "portraits/kglik/kglik_00.png";
                public static readonly string PORTRAITS_KGLIK_KGLIK_01 = "portraits/kglik/kglik_01.png";
                public static readonly string PORTRAITS_KGLIK_KGLIK_02 = "portraits/kglik/kglik_02.png";
                public static readonly string PORTRAITS_KGLIK_KGLIK_03 = "portraits/kglik/kglik_03.png";
                public static readonly string PORTRAITS_KGLIK_KGLIK_04 = "portraits/kglik/kglik_04.png";
                public static readonly string PORTRAITS_NCHADLI_NCHADLI_00 = "portraits/nchadli/nchadli_00.png";
                public static readonly string PORTRAITS_NCHADLI_NCHADLI_01 = "portraits/nchadli/nchadli_01.png";
                public static readonly string PORTRAITS_NCHADLI_NCHADLI_02 = "portraits/nchadli/nchadli_02.png";
                public static readonly string PORTRAITS_NCHADLI_NCHADLI_03 = "portraits/nchadli/nchadli_03.png";
                public static readonly string PORTRAITS_NCHADLI_NCHADLI_04 = "portraits/nchadli/nchadli_04.png";
                public static readonly string PORTRAITS_PELE_PELE_00 = "portraits/pele/pele_00.png";
                public static readonly string PORTRAITS_PELE_PELE_01 = "portraits/pele/pele_01.png";
                public static readonly string PORTRAITS_PELE_PELE_02 = "portraits/pele/pele_02.png";
                public static readonly string PORTRAITS_PELE_PELE_03 = "portraits/pele/pele_03.png";
                public static readonly string PORTRAITS_PELE_PELE_04 = "portraits/pele/pele_04.png";
                /// <summary>
                /// Here the constant name splits a word with an underscore that the folder and file
                /// names do not have. Constant names therefore cannot be turned back into paths by
                /// a simple rule; read the string itself.
                /// </summary>
                public static readonly string PORTRAITS_PIERRE_GABRIEL_PIERRE_GABRIEL_00 = "portraits/pierregabriel/pierregabriel_00.png";
                public static readonly string PORTRAITS_PIERRE_GABRIEL_PIERRE_GABRIEL_01 = "portraits/pierregabriel/pierregabriel_01.png";
                public static readonly string PORTRAITS_PIERRE_GABRIEL_PIERRE_GABRIEL_02 = "portraits/pierregabriel/pierregabriel_02.png";
                public static readonly string PORTRAITS_PIERRE_GABRIEL_PIERRE_GABRIEL_03 = "portraits/pierregabriel/pierregabriel_03.png";
                public static readonly string PORTRAITS_PIERRE_GABRIEL_PIERRE_GABRIEL_04 = "portraits/pierregabriel/pierregabriel_04.png";
                public static readonly string PORTRAITS_RFALCAO_RFALCAO_00 = "portraits/rfalcao/rfalcao_00.png";
                public static readonly string PORTRAITS_RFALCAO_RFALCAO_01 = "portraits/rfalcao/rfalcao_01.png";
                public static readonly string PORTRAITS_RFALCAO_RFALCAO_02 = "portraits/rfalcao/rfalcao_02.png";
                public static readonly string PORTRAITS_RFALCAO_RFALCAO_03 = "portraits/rfalcao/rfalcao_03.png";
                public static readonly string PORTRAITS_RFALCAO_RFALCAO_04 = "portraits/rfalcao/rfalcao_04.png";
                public static readonly string PORTRAITS_RLOPES_RLOPES_00 = "portraits/rlopes/rlopes_00.png";
                public static readonly string PORTRAITS_RLOPES_RLOPES_01 = "portraits/rlopes/rlopes_01.png";
                public static readonly string PORTRAITS_RLOPES_RLOPES_02 = "portraits/rlopes/rlopes_02.png";
                public static readonly string PORTRAITS_RLOPES_RLOPES_03 = "portraits/rlopes/rlopes_03.png";
                public static readonly string PORTRAITS_RLOPES_RLOPES_04 = "portraits/rlopes/rlopes_04.png";
                public static readonly string PORTRAITS_SDIOP_SDIOP_00 = "portraits/sdiop/sdiop_00.png";
                public static readonly string PORTRAITS_SDIOP_SDIOP_01 = "portraits/sdiop/sdiop_01.png";
                public static readonly string PORTRAITS_SDIOP_SDIOP_02 = "portraits/sdiop/sdiop_02.png";
                public static readonly string PORTRAITS_SDIOP_SDIOP_03 = "portraits/sdiop/sdiop_03.png";
                public static readonly string PORTRAITS_SDIOP_SDIOP_04 = "portraits/sdiop/sdiop_04.png";
                public static readonly string PORTRAITS_SJOVETIC_SJOVETIC_00 = "portraits/sjovetic/sjovetic_00.png";
                public static readonly string PORTRAITS_SJOVETIC_SJOVETIC_01 = "portraits/sjovetic/sjovetic_01.png";
                public static readonly string PORTRAITS_SJOVETIC_SJOVETIC_02 = "portraits/sjovetic/sjovetic_02.png";
                public static readonly string PORTRAITS_SJOVETIC_SJOVETIC_03 = "portraits/sjovetic/sjovetic_03.png";
                public static readonly string PORTRAITS_SJOVETIC_SJOVETIC_04 = "portraits/sjovetic/sjovetic_04.png";
                public static readonly string PORTRAITS_WGEUBBELS_WGEUBBELS_00 = "portraits/wgeubbels/wgeubbels_00.png";
                public static readonly string PORTRAITS_WGEUBBELS_WGEUBBELS_01 = "portraits/wgeubbels/wgeubbels_01.png";
                public static readonly string PORTRAITS_WGEUBBELS_WGEUBBELS_02 = "portraits/wgeubbels/wgeubbels_02.png";
                public static readonly string PORTRAITS_WGEUBBELS_WGEUBBELS_03 = "portraits/wgeubbels/wgeubbels_03.png";
                public static readonly string PORTRAITS_WGEUBBELS_WGEUBBELS_04 = "portraits/wgeubbels/wgeubbels_04.png";
                public static readonly string PORTRAITS_YTIELEMANS_YTIELEMANS_00 = "portraits/ytielemans/ytielemans_00.png";
                public static readonly string PORTRAITS_YTIELEMANS_YTIELEMANS_01 = "portraits/ytielemans/ytielemans_01.png";
                public static readonly string PORTRAITS_YTIELEMANS_YTIELEMANS_02 = "portraits/ytielemans/ytielemans_02.png";
                public static readonly string PORTRAITS_YTIELEMANS_YTIELEMANS_03 = "portraits/ytielemans/ytielemans_03.png";
                /// <summary>
                /// A new constant added here must also be appended to NAMES_ARRAY below. Code that
                /// loops over the array never sees a constant that is missing from it.
                /// </summary>
                public static readonly string PORTRAITS_YTIELEMANS_YTIELEMANS_04 = "portraits/ytielemans/ytielemans_04.png";
                
                /// <summary>
                /// Lists every constant above in declaration order: 1 badge path, then 21 folders
                /// of 5 portraits each, 106 entries in all. Static fields are initialized in
                /// textual order, so this array must stay below the constants it reads. If it were
                /// moved above them, every element would be null.
                /// </summary>
                public static readonly string[] NAMES_ARRAY = new string[] {
                    BADGE_MONACO_LOGO,
                    PORTRAITS_ABARRECA_ABARRECA_00,
                    PORTRAITS_ABARRECA_ABARRECA_01,
                    PORTRAITS_ABARRECA_ABARRECA_02,
                    PORTRAITS_ABARRECA_ABARRECA_03,
                    PORTRAITS_ABARRECA_ABARRECA_04,
                    PORTRAITS_AGOLOVIN_AGOLOVIN_00,
                    PORTRAITS_AGOLOVIN_AGOLOVIN_01,
                    PORTRAITS_AGOLOVIN_AGOLOVIN_02,
                    PORTRAITS_AGOLOVIN_AGOLOVIN_03,
                    PORTRAITS_AGOLOVIN_AGOLOVIN_04,
                    PORTRAITS_ARAGGI_ARAGGI_00,
                    PORTRAITS_ARAGGI_ARAGGI_01,
                    PORTRAITS_ARAGGI_ARAGGI_02,
                    PORTRAITS_ARAGGI_ARAGGI_03,
                    PORTRAITS_ARAGGI_ARAGGI_04,
                    PORTRAITS_ATOURE_ATOURE_00,
                    PORTRAITS_ATOURE_ATOURE_01,
                    PORTRAITS_ATOURE_ATOURE_02,
                    PORTRAITS_ATOURE_ATOURE_03,
                    PORTRAITS_ATOURE_ATOURE_04,
                    PORTRAITS_ATRAORE_ATRAORE_00,
                    PORTRAITS_ATRAORE_ATRAORE_01,
                    PORTRAITS_ATRAORE_ATRAORE_02,
                    PORTRAITS_ATRAORE_ATRAORE_03,
                    PORTRAITS_ATRAORE_ATRAORE_04,
                    PORTRAITS_DBENAGLIO_DBENAGLIO_00,
                    PORTRAITS_DBENAGLIO_DBENAGLIO_01,
                    PORTRAITS_DBENAGLIO_DBENAGLIO_02,
                    PORTRAITS_DBENAGLIO_DBENAGLIO_03,
                    PORTRAITS_DBENAGLIO_DBENAGLIO_04,
                    PORTRAITS_DSIDIBE_DSIDIBE_00,
                    PORTRAITS_DSIDIBE_DSIDIBE_01,
                    PORTRAITS_DSIDIBE_DSIDIBE_02,
                    PORTRAITS_DSIDIBE_DSIDIBE_03,
                    PORTRAITS_DSIDIBE_DSIDIBE_04,
                    PORTRAITS_DSUBASIC_DSUBASIC_00,
                    PORTRAITS_DSUBASIC_DSUBASIC_01,
                    PORTRAITS_DSUBASIC_DSUBASIC_02,
                    PORTRAITS_DSUBASIC_DSUBASIC_03,
                    PORTRAITS_DSUBASIC_DSUBASIC_04,
                    PORTRAITS_JAHOLOU_JAHOLOU_00,
                    PORTRAITS_JAHOLOU_JAHOLOU_01,
                    PORTRAITS_JAHOLOU_JAHOLOU_02,
                    PORTRAITS_JAHOLOU_JAHOLOU_03,
                    PORTRAITS_JAHOLOU_JAHOLOU_04,
                    PORTRAITS_JMBOULA_JMBOULA_00,
                    PORTRAITS_JMBOULA_JMBOULA_01,
                    PORTRAITS_JMBOULA_JMBOULA_02,
                    PORTRAITS_JMBOULA_JMBOULA_03,
                    PORTRAITS_JMBOULA_JMBOULA_04,
                    PORTRAITS_JNASCIMENTO_JNASCIMENTO_00,
                    PORTRAITS_JNASCIMENTO_JNASCIMENTO_01,
                    PORTRAITS_JNASCIMENTO_JNASCIMENTO_02,
                    PORTRAITS_JNASCIMENTO_JNASCIMENTO_03,
                    PORTRAITS_JNASCIMENTO_JNASCIMENTO_04,
                    PORTRAITS_KGLIK_KGLIK_00,
                    PORTRAITS_KGLIK_KGLIK_01,
                    PORTRAITS_KGLIK_KGLIK_02,
                    PORTRAITS_KGLIK_KGLIK_03,
                    PORTRAITS_KGLIK_KGLIK_04,
                    PORTRAITS_NCHADLI_NCHADLI_00,
                    PORTRAITS_NCHADLI_NCHADLI_01,
                    PORTRAITS_NCHADLI_NCHADLI_02,
                    PORTRAITS_NCHADLI_NCHADLI_03,
                    PORTRAITS_NCHADLI_NCHADLI_04,
                    PORTRAITS_PELE_PELE_00,
                    PORTRAITS_PELE_PELE_01,
                    PORTRAITS_PELE_PELE_02,
                    PORTRAITS_PELE_PELE_03,
                    PORTRAITS_PELE_PELE_04,
                    PORTRAITS_PIERRE_GABRIEL_PIERRE_GABRIEL_00,
                    PORTRAITS_PIERRE_GABRIEL_PIERRE_GABRIEL_01,
                    PORTRAITS_PIERRE_GABRIEL_PIERRE_GABRIEL_02,
                    PORTRAITS_PIERRE_GABRIEL_PIERRE_GABRIEL_03,
                    PORTRAITS_PIERRE_GABRIEL_PIERRE_GABRIEL_04,
                    PORTRAITS_RFALCAO_RFALCAO_00,
                    PORTRAITS_RFALCAO_RFALCAO_01,
                    PORTRAITS_RFALCAO_RFALCAO_02,
                    PORTRAITS_RFALCAO_RFALCAO_03,
                    PORTRAITS_RFALCAO_RFALCAO_04,
                    PORTRAITS_RLOPES_RLOPES_00,
                    PORTRAITS_RLOPES_RLOPES_01,
                    PORTRAITS_RLOPES_RLOPES_02,
                    PORTRAITS_RLOPES_RLOPES_03,
                    PORTRAITS_RLOPES_RLOPES_04,
                    PORTRAITS_SDIOP_SDIOP_00,
                    PORTRAITS_SDIOP_SDIOP_01,
                    PORTRAITS_SDIOP_SDIOP_02,
                    PORTRAITS_SDIOP_SDIOP_03,
                    PORTRAITS_SDIOP_SDIOP_04,
                    PORTRAITS_SJOVETIC_SJOVETIC_00,
                    PORTRAITS_SJOVETIC_SJOVETIC_01,
                    PORTRAITS_SJOVETIC_SJOVETIC_02,
                    PORTRAITS_SJOVETIC_SJOVETIC_03,
                    PORTRAITS_SJOVETIC_SJOVETIC_04,
                    PORTRAITS_WGEUBBELS_WGEUBBELS_00,
                    PORTRAITS_WGEUBBELS_WGEUBBELS_01,
                    PORTRAITS_WGEUBBELS_WGEUBBELS_02,
                    PORTRAITS_WGEUBBELS_WGEUBBELS_03,
                    PORTRAITS_WGEUBBELS_WGEUBBELS_04,
                    PORTRAITS_YTIELEMANS_YTIELEMANS_00,
                    PORTRAITS_YTIELEMANS_YTIELEMANS_01,
                    PORTRAITS_YTIELEMANS_YTIELEMANS_02,
                    PORTRAITS_YTIELEMANS_YTIELEMANS_03,
                    PORTRAITS_YTIELEMANS_YTIELEMANS_04
                };
            }
        }
        
        /// <summary>
        /// Holds no state of its own. Its nested class carries the names and the registration
        /// method.
        /// </summary>
        public sealed class Kit
        {     
            /// <summary>
            /// The constructor is empty. Every member used for registration and lookup is static,
            /// so no instance is needed.
            /// </summary>
            public Kit() {}
        
            public sealed class UI
            {
                public UI(){}

                /// <summary>
                /// Writes each of this class's 2 kit paths as a key, with
                /// monaco_2019_players.AssetBundleName as its value. The target is the
                /// m_AssetToBundleRelation that name lookup finds from this nesting level.
                /// </summary>
                public static void Init()
                {
                    // NAMES_ARRAY here binds to this class's own 2-entry array, not to the
                    // 106-entry array in Monaco.UI. C# name lookup takes the nearest enclosing
                    // declaration.
                    foreach(string lVal in NAMES_ARRAY)
                    {
                        // Every key gets the same value, the bundle name. The map therefore
                        // records only which bundle a path belongs to, not which group wrote it.
                        m_AssetToBundleRelation[lVal] = GameAssetBundles.monaco_2019_players.AssetBundleName;
                    }
                }
                
                /// <summary>
                /// Both kit paths start with a monaco/kits/ prefix. They differ from the kits/
                /// paths registered under monaco_players, so the two sets never share a key.
                /// </summary>
                public static readonly string MONACO_KITS_KIT_GOAL_KEEPER_TEXTURES_KIT_HOME_GOALKEEPER = "monaco/kits/kit_goalkeeper/textures/kit_home_goalkeeper.png";
                public static readonly string MONACO_KITS_KIT_PLAYER_TEXTURES_KIT_HOME = "monaco/kits/kit_player/textures/kit_home.png";
                
                /// <summary>
                /// Declared after the two constants so that textual-order static initialization
                /// fills it with their strings and not with nulls.
                /// </summary>
                public static readonly string[] NAMES_ARRAY = new string[] {
                    MONACO_KITS_KIT_GOAL_KEEPER_TEXTURES_KIT_HOME_GOALKEEPER,
                    MONACO_KITS_KIT_PLAYER_TEXTURES_KIT_HOME
                };
            }
        }
        
    }




    public sealed partial class monaco_players
    {
        /// <summary>
        /// Every key written by this class gets this string as its value, and GetAssetNamesInBundle
        /// compares its argument against it. Changing this string changes what FindBundleForAsset
        /// returns for every asset registered here.
        /// </summary>
        public static readonly string AssetBundleName = "monaco_players";

        /// <summary>
        /// Every nested Init below writes into this one map, and both lookup methods read it.
        /// StringDictionary compares keys without regard to case and stores them in lower case, so
        /// "ARAGGI_00.PNG" and "araggi_00.png" reach the same entry. The map starts empty and grows
        /// only as Init methods run.
        /// </summary>
        private static StringDictionary m_AssetToBundleRelation = new StringDictionary();
        /// <summary>
        /// Groups the single logo name. Its only content is the nested class with the name table
        /// and Init.
        /// </summary>
        public sealed class Badge
        {     
            /// <summary>
            /// The constructor is empty, and no instance is needed. Callers use the nested class's
            /// static members directly.
            /// </summary>
            public Badge() {}
        
            public sealed class UI
            {
                public UI(){}

                /// <summary>
                /// Adds the single logo name to the shared map. Running it again sets the same key
                /// to the same value, so the entry count does not change.
                /// </summary>
                public static void Init()
                {
                    foreach(string lVal in NAMES_ARRAY)
                    {
                        // Name lookup finds m_AssetToBundleRelation in monaco_players, two levels
                        // up. Badge, Kit and every portrait group in this class therefore share
                        // one map.
                        m_AssetToBundleRelation[lVal] = GameAssetBundles.monaco_players.AssetBundleName;
                    }
                }
                
                /// <summary>
                /// A bare file name with no folder. Its text matches only the end of the badge path
                /// in monaco_2019_players, and the map keys on the whole string, so the two stay
                /// separate entries.
                /// </summary>
                public static readonly string MONACO_LOGO = "monaco_logo.png";
                
                /// <summary>
                /// Has one element. Like every NAMES_ARRAY in this code, it comes after the
                /// constants it copies.
                /// </summary>
                public static readonly string[] NAMES_ARRAY = new string[] {
                    MONACO_LOGO
                };
            }
        }
        
        /// <summary>
        /// The same layout as Badge. Only its nested class has content.
        /// </summary>
        public sealed class Kit
        {     
            public Kit() {}
        
            public sealed class UI
            {
                public UI(){}

                /// <summary>
                /// Registers 2 kit paths. Unlike the badge and portrait names in this class, they
                /// keep their kits/ folder prefix, so a lookup has to pass that path form to find
                /// them.
                /// </summary>
                public static void Init()
                {
                    foreach(string lVal in NAMES_ARRAY)
                    {
                        m_AssetToBundleRelation[lVal] = GameAssetBundles.monaco_players.AssetBundleName;
                    }
                }
                
                /// <summary>
                /// The folder name here is kit_goalkeeper without a middle underscore, although the
                /// constant says GOAL_KEEPER. Copy the string exactly when looking this asset up.
                /// </summary>
                public static readonly string KITS_KIT_GOAL_KEEPER_TEXTURES_KIT_HOME_GOALKEEPER = "kits/kit_goalkeeper/textures/kit_home_goalkeeper.png";
                public static readonly string KITS_KIT_PLAYER_TEXTURES_KIT_HOME = "kits/kit_player/textures/kit_home.png";
                
                /// <summary>
                /// Two entries, placed after the constants so that static initialization has
                /// already set their values.
                /// </summary>
                public static readonly string[] NAMES_ARRAY = new string[] {
                    KITS_KIT_GOAL_KEEPER_TEXTURES_KIT_HOME_GOALKEEPER,
                    KITS_KIT_PLAYER_TEXTURES_KIT_HOME
                };
            }
        }
        
        public sealed partial class Portraits
        {     
            /// <summary>
            /// The constructor is empty. Each portrait group below is used only through its static
            /// Init and its constants.
            /// </summary>
            public Portraits() {}
        
            /// <summary>
            /// The portrait groups below all follow one pattern. Each has five numbered file names
            /// from 00 to 04, an array of them in that order, and an Init that registers all five
            /// under this class's bundle name.
            /// </summary>
            public sealed class ADiakhaby
            {
                public ADiakhaby(){}

                /// <summary>
                /// Adds 5 keys with the value "monaco_players". FindBundleForAsset returns that
                /// value for any of them, but only after this method has run. Before that it
                /// returns null.
                /// </summary>
                public static void Init()
                {
                    foreach(string lVal in NAMES_ARRAY)
                    {
                        m_AssetToBundleRelation[lVal] = GameAssetBundles.monaco_players.AssetBundleName;
                    }
                }
                
                /// <summary>
                /// Bare file names with no folder, in the same form as the logo and unlike the kit
                /// paths.
                /// </summary>
                public static readonly string ADIAKHABY_00 = "adiakhaby_00.png";
                public static readonly string ADIAKHABY_01 = "adiakhaby_01.png";
                public static readonly string ADIAKHABY_02 = "adiakhaby_02.png";
                public static readonly string ADIAKHABY_03 = "adiakhaby_03.png";
                public static readonly string ADIAKHABY_04 = "adiakhaby_04.png";
                
                /// <summary>
                /// Five entries, in the same order as the constants above.
                /// </summary>
                public static readonly string[] NAMES_ARRAY = new string[] {
                    ADIAKHABY_00,
                    ADIAKHABY_01,
                    ADIAKHABY_02,
                    ADIAKHABY_03,
                    ADIAKHABY_04
                };
            }
        
            /// <summary>
            /// Its file names equal the file parts of one portrait folder in monaco_2019_players,
            /// but without the portraits/ folder prefix, so the two sets never share a key.
            /// </summary>
            public sealed class ARaggi
            {
                public ARaggi(){}

                /// <summary>
                /// This Init only covers this group's own five names. Calling it does not register
                /// any other group.
                /// </summary>
                public static void Init()
                {
                    foreach(string lVal in NAMES_ARRAY)
                    {
                        m_AssetToBundleRelation[lVal] = GameAssetBundles.monaco_players.AssetBundleName;
                    }
                }
                
                public static readonly string ARAGGI_00 = "araggi_00.png";
                public static readonly string ARAGGI_01 = "araggi_01.png";
                public static readonly string ARAGGI_02 = "araggi_02.png";
                public static readonly string ARAGGI_03 = "araggi_03.png";
                public static readonly string ARAGGI_04 = "araggi_04.png";
                
                /// <summary>
                /// Static initialization fills this array from the five constants, which sit above
                /// it in the text.
                /// </summary>
                public static readonly string[] NAMES_ARRAY = new string[] {
                    ARAGGI_00,
                    ARAGGI_01,
                    ARAGGI_02,
                    ARAGGI_03,
                    ARAGGI_04
                };
            }
        
            public sealed class AToure
            {
                public AToure(){}

                /// <summary>
                /// Registering the same name from two groups would cause no conflict, because every
                /// group writes the same value. The keys in these groups are distinct anyway.
                /// </summary>
                public static void Init()
                {
                    foreach(string lVal in NAMES_ARRAY)
                    {
                        m_AssetToBundleRelation[lVal] = GameAssetBundles.monaco_players.AssetBundleName;
                    }
                }
                
                public static readonly string ATOURE_00 = "atoure_00.png";
                public static readonly string ATOURE_01 = "atoure_01.png";
                public static readonly string ATOURE_02 = "atoure_02.png";
                public static readonly string ATOURE_03 = "atoure_03.png";
                public static readonly string ATOURE_04 = "atoure_04.png";
                
                public static readonly string[] NAMES_ARRAY = new string[] {
                    ATOURE_00,
                    ATOURE_01,
                    ATOURE_02,
                    ATOURE_03,
                    ATOURE_04
                };
            }
        
            /// <summary>
            /// Its names differ by one letter from the previous group's names. They are separate
            /// keys, and each is reached only by its own group's Init.
            /// </summary>
            public sealed class ATraore
            {
                public ATraore(){}

                /// <summary>
                /// Each group's Init adds 5 to the map's Count. GetAssetNamesInBundle later sizes
                /// its result from that Count.
                /// </summary>
                public static void Init()
                {
                    foreach(string lVal in NAMES_ARRAY)
                    {
                        m_AssetToBundleRelation[lVal] = GameAssetBundles.monaco_players.AssetBundleName;
                    }
                }
                
                public static readonly string ATRAORE_00 = "atraore_00.png";
                public static readonly string ATRAORE_01 = "atraore_01.png";
                public static readonly string ATRAORE_02 = "atraore_02.png";
                public static readonly string ATRAORE_03 = "atraore_03.png";
                public static readonly string ATRAORE_04 = "atraore_04.png";
                
                public static readonly string[] NAMES_ARRAY = new string[] {
                    ATRAORE_00,
                    ATRAORE_01,
                    ATRAORE_02,
                    ATRAORE_03,
                    ATRAORE_04
                };
            }
        
            public sealed class DSidibe
            {
                public DSidibe(){}

                /// <summary>
                /// Uses the same loop as the other groups. It sets each name from NAMES_ARRAY as a
                /// key in the shared map, with AssetBundleName as its value.
                /// </summary>
                public static void Init()
                {
                    foreach(string lVal in NAMES_ARRAY)
                    {
                        m_AssetToBundleRelation[lVal] = GameAssetBundles.monaco_players.AssetBundleName;
                    }
                }
                
                public static readonly string DSIDIBE_00 = "dsidibe_00.png";
                public static readonly string DSIDIBE_01 = "dsidibe_01.png";
                public static readonly string DSIDIBE_02 = "dsidibe_02.png";
                public static readonly string DSIDIBE_03 = "dsidibe_03.png";
                public static readonly string DSIDIBE_04 = "dsidibe_04.png";
                
                /// <summary>
                /// The element order here has no effect on the map. Key order comes from the
                /// StringDictionary, not from this array.
                /// </summary>
                public static readonly string[] NAMES_ARRAY = new string[] {
                    DSIDIBE_00,
                    DSIDIBE_01,
                    DSIDIBE_02,
                    DSIDIBE_03,
                    DSIDIBE_04
                };
            }
        
            public sealed class DSubasic
            {
                public DSubasic(){}

                /// <summary>
                /// Running this group after another one, or before it, leaves the same final map,
                /// because no key overlaps and every value is equal.
                /// </summary>
                public static void Init()
                {
                    foreach(string lVal in NAMES_ARRAY)
                    {
                        m_AssetToBundleRelation[lVal] = GameAssetBundles.monaco_players.AssetBundleName;
                    }
                }
                
                public static readonly string DSUBASIC_00 = "dsubasic_00.png";
                public static readonly string DSUBASIC_01 = "dsubasic_01.png";
                public static readonly string DSUBASIC_02 = "dsubasic_02.png";
                public static readonly string DSUBASIC_03 = "dsubasic_03.png";
                public static readonly string DSUBASIC_04 = "dsubasic_04.png";
                
                public static readonly string[] NAMES_ARRAY = new string[] {
                    DSUBASIC_00,
                    DSUBASIC_01,
                    DSUBASIC_02,
                    DSUBASIC_03,
                    DSUBASIC_04
                };
            }
        
            public sealed class FHenrique
            {
                public FHenrique(){}

                /// <summary>
                /// The names are lower-case already, so the lower-casing StringDictionary stores
                /// them unchanged. GetAssetNamesInBundle returns exactly these strings.
                /// </summary>
                public static void Init()
                {
                    foreach(string lVal in NAMES_ARRAY)
                    {
                        m_AssetToBundleRelation[lVal] = GameAssetBundles.monaco_players.AssetBundleName;
                    }
                }
                
                public static readonly string FHENRIQUE_00 = "fhenrique_00.png";
                public static readonly string FHENRIQUE_01 = "fhenrique_01.png";
                public static readonly string FHENRIQUE_02 = "fhenrique_02.png";
                public static readonly string FHENRIQUE_03 = "fhenrique_03.png";
                public static readonly string FHENRIQUE_04 = "fhenrique_04.png";
                
                public static readonly string[] NAMES_ARRAY = new string[] {
                    FHENRIQUE_00,
                    FHENRIQUE_01,
                    FHENRIQUE_02,
                    FHENRIQUE_03,
                    FHENRIQUE_04
                };
            }
        
            public sealed class GBoschilia
            {
                public GBoschilia(){}

                /// <summary>
                /// This is the last of the five-name groups whose body is written out here. The
                /// next group declares only a constructor.
                /// </summary>
                public static void Init()
                {
                    foreach(string lVal in NAMES_ARRAY)
                    {
                        m_AssetToBundleRelation[lVal] = GameAssetBundles.monaco_players.AssetBundleName;
                    }
                }
                
                public static readonly string GBOSCHILIA_00 = "gboschilia_00.png";
                public static readonly string GBOSCHILIA_01 = "gboschilia_01.png";
                public static readonly string GBOSCHILIA_02 = "gboschilia_02.png";
                public static readonly string GBOSCHILIA_03 = "gboschilia_03.png";
                public static readonly string GBOSCHILIA_04 = "gboschilia_04.png";
                
                public static readonly string[] NAMES_ARRAY = new string[] {
                    GBOSCHILIA_00,
                    GBOSCHILIA_01,
                    GBOSCHILIA_02,
                    GBOSCHILIA_03,
                    GBOSCHILIA_04
                };
            }
        
            public sealed partial class GCarrillo
            {
                /// <summary>
                /// The constructor is empty, like those of the other portrait groups.
                /// </summary>
                public GCarrillo(){}
            }
        }
        /// <summary>
        /// Reads the shared map with the asset name as the key.
        /// </summary>
        public static string FindBundleForAsset(string lAssetName)
        {
            // StringDictionary returns null for a key it does not hold, so an unregistered name,
            // or a call made before Init, yields null instead of throwing. A null lAssetName
            // throws ArgumentNullException. Case does not matter: after Badge.UI.Init,
            // "Monaco_Logo.PNG" returns "monaco_players".
            return m_AssetToBundleRelation[lAssetName];
        }
        
        /// <summary>
        /// Returns every name registered so far when lBundleName is this class's bundle name. For
        /// any other value it returns null.
        /// </summary>
        public static string[] GetAssetNamesInBundle(string lBundleName)
        {
            // string.Equals here is ordinal and case-sensitive, unlike the map's keys.
            // "monaco_players" matches, "Monaco_Players" does not and so yields null. A null
            // argument also compares false.
            if(AssetBundleName.Equals(lBundleName))
            {
                // The array is sized from Count at the moment of the call. It is a snapshot, and
                // later Init calls do not change it. With nothing registered, the result is an
                // empty array, not null.
                string[] rAssets = new string[m_AssetToBundleRelation.Count];
                // Keys come back lower-cased and in hash-table order, not in registration order.
                // Callers should not rely on the position of any name.
                m_AssetToBundleRelation.Keys.CopyTo(rAssets, 0);
                return rAssets;
            }
            // Returning null lets a caller tell a foreign bundle name apart from this bundle with
            // no registrations, which gives an empty array instead.
            return null;
        }
        
        /// <summary>
        /// The constructor is empty. All of the class's data and both lookups are static.
        /// </summary>
        public monaco_players()
        {
        
        }
        
        /// <summary>
        /// Fills the shared map by running each group's Init in turn. Until this runs,
        /// FindBundleForAsset returns null and GetAssetNamesInBundle returns an empty array. The
        /// Badge, Kit and portrait Init methods above all write the same AssetBundleName value, so
        /// their relative order does not change the final map.
        /// </summary>
        public static void Init()
        {
            // Adds 1 key. After this call and the next, the map holds 1 + 2 = 3 entries.
            Badge.UI.Init();
            // Registers the two kit paths with their folder prefix. This Kit is the one nested in
            // monaco_players, not the one in monaco_2019_players, so their values come from this
            // class's AssetBundleName.
            Kit.UI.Init();
            // Each portrait group written out above adds 5 names. After this first one the map
            // holds 3 + 5 = 8 entries, and after the next 13.
            Portraits.ADiakhaby.Init();
            Portraits.ARaggi.Init();
            Portraits.AToure.Init();
            Portraits.ATraore.Init();
            Portraits.DSidibe.Init();
            Portraits.DSubasic.Init();
            Portraits.FHenrique.Init();
            // After Badge, Kit and the eight portrait groups written out above, the map holds 3 +
            // 8 × 5 = 43 names, provided it was empty when this method began.
            Portraits.GBoschilia.Init();
            Portraits.GCarrillo.Init();
            Portraits.JMoutinho.Init();
            Portraits.JNascimento.Init();
            Portraits.Jorge.Init();
            Portraits.KBalde.Init();
            Portraits.KGlik.Init();
            Portraits.RFalcao.Init();
            Portraits.RGhezzall.Init();
            Portraits.RLopes.Init();
            Portraits.SJovetic.Init();
            Portraits.TKongolo.Init();
            Portraits.TLemar.Init();
            // This is the last registration in the sequence. A call to GetAssetNamesInBundle after
            // it returns the full set written by this method.
            Portraits.YTielemans.Init();
        }
    
        
    }
}
