/*
 * Fills a loot item's name label, league label and background sprite from a BoosterPack and
 * returns the pack's tier string unchanged. Starter and tutorial upgrade packs get their own
 * names. Other packs are named from the PackTier text, and any unmatched tier leaves the name
 * empty.
 */
using UnityEngine;

public static class UILootItemUtils {

    public static string SetupUILootItemComponents(BoosterPack lPack, UILabel lLabel, UISprite lBackground, UISprite lIcon, UILabel lLeagueLabel)
    {
        string lPackValueType = lPack.PackTier;

        if ( lPack is StarterPack )
        {
            lLabel.text = LocalisationManager.Instance.GetLocalisation(LocalisationEnum.StarterPack);
        }
        else if (lPack is TutorialUpgradePack)
        {
            lLabel.text = LocalisationManager.Instance.GetLocalisation(LocalisationEnum.UpgradePack);
        }
        else
        {
            // The case labels must match PackTier exactly, so any other spelling or casing gives
            // an empty name.
            switch (lPack.PackTier)
            {
                case "Bronze":
                    lLabel.text = LocalisationManager.Instance.GetLocalisation(LocalisationEnum.StoreItem_BronzePack);
                    break;
                case "Silver":
                    lLabel.text = LocalisationManager.Instance.GetLocalisation(LocalisationEnum.StoreItem_SilverPack);
                    break;
                case "Gold":
                    lLabel.text = LocalisationManager.Instance.GetLocalisation(LocalisationEnum.StoreItem_GoldPack);
                    break;
                default:
                    lLabel.text = string.Empty;
                    break;
            }
        }

        lLeagueLabel.text = LeagueConfigUtility.GetLeagueNameFromPackId(lPack.DatabaseId);

        UI.Instance.SetSprite(lBackground, UITierValueUtility.CardPackBadge.GetForPack(lPack));

        return lPackValueType;
    }

}
