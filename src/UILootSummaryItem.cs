using UnityEngine;

/// <summary>
/// Fills one row of a loot summary, either with a card or consumable and its amount or with a
/// currency reward and its amount. Each init switches on the texture or the sprite view and writes
/// the count as "x" followed by the amount.
/// </summary>
public class UILootSummaryItem : MonoBehaviour {
    const string SOFT_CURRENCY_SPRITE = "Icon_Graphic_Earn";
    const string HARD_CURRENCY_SPRITE = "Icon_Graphic_Earn";

    [SerializeField] private UISprite m_Badge;

    [SerializeField] private UISprite m_ItemSprite;
    [SerializeField] private UISprite m_ItemTexture;
    [SerializeField] private UILabel m_CountLabel;

    [SerializeField] private UILabel m_NameLabel;
    [SerializeField] private UILabel m_AdditionalLabel;


    /// <summary>
    /// Cards show their portrait in the texture view with a white badge, name and position.
    /// Consumables use the sprite view with a level tint and a localised name. Any other item type
    /// sets only the count, so the other views keep what they showed before.
    /// </summary>
    public void InitAsItem(LootItem lItem, int lAmount)
    {
        if (lItem.ItemData is CardData)
        {
            CardData lData = lItem.ItemData as CardData;
            m_ItemTexture.gameObject.SetActive(true);
            m_ItemSprite.gameObject.SetActive(false);

            m_Badge.color = Color.white;
            UI.Instance.SetSpriteWithAspect(m_ItemTexture, lData.PortraitSpriteAssetName, UI.eSpriteAspectMode.PreserveHeight);

            m_NameLabel.text = lData.DisplayName;
            m_AdditionalLabel.text = lData.Position;
        }
        else if (lItem.ItemData is ConsumableData)
        {
            ConsumableData lData = lItem.ItemData as ConsumableData;
            m_ItemTexture.gameObject.SetActive(false);
            m_ItemSprite.gameObject.SetActive(true);
            m_ItemSprite.color = Color.white;
            UI.Instance.SetSpriteWithAspect(m_ItemSprite, lData.SpriteAssetName, UI.eSpriteAspectMode.PreserveHeight);

            // Medic boosts clear the extra label. Stamina and training boosts show the duration as
            // a percentage, so a Duration of 20 gives "+20%". Any other type leaves the label
            // unchanged.
            switch (lData.Type)
            {
                case ConsumableData.eType.MEDIC_BOOST:
                    m_AdditionalLabel.text = string.Empty;
                    break;
                case ConsumableData.eType.STAMINA_BOOST:
                case ConsumableData.eType.TRAINING_BOOST:
                    m_AdditionalLabel.text = string.Format("+{0}%", lData.Duration);
                    m_AdditionalLabel.text = string.Format("+{0}%", lData.Duration);
                    break;
            }

            // Bronze, silver and gold tint both the sprite and the badge from the general palette.
            // Other levels keep the white sprite and leave the badge colour as it was.
            switch (lData.Level)
            {
                case (ConsumableData.eLevel.BRONZE):
                    m_ItemSprite.color = UI.Instance.GeneralPalette.GetColour("Bronze");
                    m_Badge.color = UI.Instance.GeneralPalette.GetColour("Bronze");
                    break;
                case (ConsumableData.eLevel.SILVER):
                    m_ItemSprite.color = UI.Instance.GeneralPalette.GetColour("Silver");
                    m_Badge.color = UI.Instance.GeneralPalette.GetColour("Silver");
                    break;
                case (ConsumableData.eLevel.GOLD):
                    m_ItemSprite.color = UI.Instance.GeneralPalette.GetColour("Gold");
                    m_Badge.color = UI.Instance.GeneralPalette.GetColour("Gold");
                    break;
                default:
                    break;
            }

            m_NameLabel.text = MenuFunctionalCommon.GetConsumableLocalisedName(lItem.ItemData as ConsumableData);
        }

        m_CountLabel.text = string.Format("x{0}", lAmount);
    }

    /// <summary>
    /// Clears the extra label and whitens the badge first. Premium currency is tinted green and
    /// named Cash, and soft currency stays white and is named Coins. Any other currency type keeps
    /// the previous sprite and name.
    /// </summary>
    public void InitAsCurrency(CurrencyData.eType lType, int lAmount)
    {
        m_ItemTexture.gameObject.SetActive(false);
        m_ItemSprite.gameObject.SetActive(true);
        m_AdditionalLabel.text = string.Empty;
        m_Badge.color = Color.white;

        switch (lType)
        {
            case CurrencyData.eType.PREMIUM:
                UI.Instance.SetSpriteWithAspect(m_ItemSprite, HARD_CURRENCY_SPRITE, UI.eSpriteAspectMode.PreserveHeight);
                m_ItemSprite.color = Color.green;
                m_NameLabel.text = LocalisationManager.Instance.GetLocalisation(LocalisationEnum.Cash);
                break;
            case CurrencyData.eType.SOFT:
                UI.Instance.SetSpriteWithAspect(m_ItemSprite, SOFT_CURRENCY_SPRITE, UI.eSpriteAspectMode.PreserveHeight);
                m_ItemSprite.color = Color.white;
                m_NameLabel.text = LocalisationManager.Instance.GetLocalisation(LocalisationEnum.Coins);
                break;
        }

        m_CountLabel.text = string.Format("x{0}", lAmount);
    }
}
