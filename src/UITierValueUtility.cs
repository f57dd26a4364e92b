/*
 * Maps player levels, card tiers and booster packs to tier values, and maps tiers to sprite names
 * built from a base name. Each static SpriteGroup holds one base name; the pack groups override
 * how a pack picks its tier and which names tiers above Gold get. GetSpriteGroup picks a group
 * from eSpriteGroup, and GetParticleMaterial loads and caches one material per tier.
 */
using UnityEngine;
using System.Collections.Generic;

public static class UITierValueUtility {

    /// <summary>
    /// Values here must match the UITierColourStructure on colours.
    /// </summary>
    public enum eTier {
        /// <summary>
        /// Order matters: the pack groups cast a pack type index straight to this enum, so index 3
        /// becomes Champion and 4 becomes KingOne.
        /// </summary>
        Bronze = 0,     // Any bronze elements
        Silver,         // Any silver elements
        Gold,           // Any gold elements
        Champion,       // Highest end tier
        KingOne,
        KingTwo,
        KingThree,
        Starter,        // Starter packs and items
        Upgrade,        // Upgrade Icons
    }

    public enum eSpriteGroup {
        None = 0,
        PlayerBadge,
        CardPackBadge,
        CardIcon,
        Arrow,
        UpgradeBar,
        Stars,
        HexBar
    }

    /// <summary>
    /// Shared instances, one per eSpriteGroup value except None, which GetSpriteGroup returns.
    /// </summary>
    public static SpriteGroup PlayerBadge = new SpriteGroup("PlayerCard");
    public static SpriteGroup CardPackBadge = new CardPackShieldSpriteGroup();
    public static SpriteGroup CardPackIcon = new CardPackIconSpriteGroup();
    public static SpriteGroup UpgradeArrow = new SpriteGroup("Arrow");
    public static SpriteGroup UpgradeBar = new SpriteGroup("UpgradeBar");
    public static SpriteGroup Stars = new SpriteGroup("Stars");
    public static SpriteGroup HexBar = new SpriteGroup("BarTexture");

    /// <summary>
    /// Filled lazily by GetParticleMaterial, keyed by tier.
    /// </summary>
    private static Dictionary<eTier, Material> m_ParticleMaterials = new Dictionary<eTier, Material>();

    /// <summary>
    /// Gets the appropriate tier level for the given player
    /// </summary>
    public static eTier GetTierForPlayerLevel(int lLevel) {
        // Levels above 10 are Gold, 6 to 10 Silver, and 5 or less, including zero and negatives,
        // Bronze; e.g. 10 gives Silver and 11 gives Gold.
        if (lLevel > 10) {
            return eTier.Gold;
        }

        if (lLevel > 5) {
            return eTier.Silver;
        }

        return eTier.Bronze;
    }

    public class SpriteGroup {
        private Dictionary<string, string> m_ColourLookup;

        public SpriteGroup(string lBase) {
            Base = lBase;
            // Names are the tier word plus the base, e.g. base Arrow gives BronzeArrow,
            // SilverArrow, GoldArrow, DiamondArrow and PrismArrow.
            Bronze = "Bronze" + Base;
            Silver = "Silver" + Base;
            Gold = "Gold" + Base;
            Diamond = "Diamond" + Base;
            Prism = "Prism" + Base;
        }

        public string Bronze { get; protected set; }
        public string Silver { get; protected set; }
        public string Gold { get; protected set; }
        public string Prism { get; protected set; }
        public string Diamond { get; protected set; }

        public string Base { get; protected set; }

        public string GetForCardTier(Card.eTier lCardTier) {
            switch( lCardTier ) {
            // COMMON and any unlisted tier use the Bronze name; EPIC uses Diamond and LEGENDARY
            // uses Prism.
            case Card.eTier.COMMON:
            default:
                return Bronze;
            case Card.eTier.UNCOMMON:
                return Silver;
            case Card.eTier.RARE:
                return Gold;
            case Card.eTier.EPIC:
                return Diamond;
            case Card.eTier.LEGENDARY:
                return Prism;
            }
        }

        public virtual eTier GetTierForBoosterPack( BoosterPack lData ) {

            // The match ignores case, so gold or GOLD both match; any pack type other than Gold or
            // Silver gives Bronze, so this base version never returns a tier above Gold.
            if( lData.PackType.Equals( "Gold", System.StringComparison.OrdinalIgnoreCase ) ) {
                return eTier.Gold;
            }

            if( lData.PackType.Equals( "Silver", System.StringComparison.OrdinalIgnoreCase ) ) {
                return eTier.Silver;
            }

            return eTier.Bronze;
        }

        public string GetForPack(BoosterPack lPack) {
            // Both steps are virtual, so the subclasses change this result without overriding it.
            return GetForTier(GetTierForBoosterPack(lPack));
        }

        public virtual string GetForTier( eTier lTier ) {
            // Tiers above Gold reach the default and get the Bronze name here; the Diamond and
            // Prism names are reached only through GetForCardTier.
            switch( lTier ) {
            case eTier.Bronze:
            default:
                return Bronze;
            case eTier.Silver:
                return Silver;
            case eTier.Gold:
                return Gold;
            }
        }
    }

    public class CardPackIconSpriteGroup : UITierValueUtility.SpriteGroup {
        public CardPackIconSpriteGroup() : base("CardIcon") {
        }

        public override UITierValueUtility.eTier GetTierForBoosterPack( BoosterPack lData ) {
            // The pack type's index is cast directly to eTier, which is why the enum order
            // matters.
            int lIndex = CardPackDefines.IndexOfPackType(lData.PackType);

            return (UITierValueUtility.eTier)lIndex;
        }

        public override string GetForTier( UITierValueUtility.eTier lTier ) {
            // Champion and the three King tiers reuse the Gold name; Starter, Upgrade and any
            // unnamed value, such as a negative index, fall back to Bronze.
            switch( lTier ) {
            case eTier.Bronze:
            default:
                return Bronze;
            case eTier.Silver:
                return Silver;
            case eTier.Gold:
            case eTier.Champion:
            case eTier.KingOne:
            case eTier.KingTwo:
            case eTier.KingThree:
                return Gold;
            }
        }
    }

    public sealed class CardPackShieldSpriteGroup : SpriteGroup {
        public CardPackShieldSpriteGroup() : base("Shield") {
            // Tiers above Gold use these fixed names rather than a prefixed base, e.g. KingTwo
            // gives King2Shield.
            ChampionPack = "SpecialCard";
            KingOnePack = "King1Shield";
            KingTwoPack = "King2Shield";
            KingThreePack = "King3Shield";
        }

        public string ChampionPack { get; private set; }
        public string KingOnePack { get; private set; }
        public string KingTwoPack { get; private set; }
        public string KingThreePack { get; private set; }

        public override eTier GetTierForBoosterPack(BoosterPack lData) {

            int lIndex = CardPackDefines.IndexOfPackType(lData.PackType);

            return (UITierValueUtility.eTier)lIndex;
        }

        public override string GetForTier(eTier lTier) {
            switch (lTier) {
            case eTier.Bronze:
            default:
                return Bronze;
            case eTier.Silver:
                return Silver;
            case eTier.Gold:
                return Gold;
            case eTier.Champion:
                return ChampionPack;
            case eTier.KingOne:
                return KingOnePack;
            case eTier.KingTwo:
                return KingTwoPack;
            case eTier.KingThree:
                return KingThreePack;
            }
        }
    }

    public static UITierValueUtility.SpriteGroup GetSpriteGroup(UITierValueUtility.eSpriteGroup lGroup) {
        switch (lGroup) {
        case eSpriteGroup.Arrow:
            return UpgradeArrow;
        case eSpriteGroup.HexBar:
            return HexBar;
        case eSpriteGroup.CardIcon:
            return CardPackIcon;
        case eSpriteGroup.PlayerBadge:
            return PlayerBadge;
        case eSpriteGroup.CardPackBadge:
            return CardPackBadge;
        case eSpriteGroup.Stars:
            return Stars;
        case eSpriteGroup.UpgradeBar:
            return UpgradeBar;
        default:
            // None and unknown values yield null, so callers must handle a missing group.
            return null;
        }
    }

    public static Material GetParticleMaterial(eTier lTier) {
        // Loads ParticleMaterials/ plus the tier name, e.g. ParticleMaterials/Gold, on first
        // request; a material that is not found is stored as null and not looked up again.
        if (!m_ParticleMaterials.ContainsKey(lTier)) {
            m_ParticleMaterials.Add(lTier, Resources.Load<Material>("ParticleMaterials/" + lTier.ToString()));
        }

        return m_ParticleMaterials[lTier];
    }
}
