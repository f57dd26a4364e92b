/*
 * Sets up one loot-reward tile as either a consumable item or a soft or premium currency amount,
 * filling in the item or currency sprite, the name label, the duplicate-bar label and the badge
 * gradient colour. Both init paths end with SetSummaryMode(false), which hides the name and
 * loot-count labels until a caller turns summary mode on. The consumable path also resets the
 * "ShineAnimation" tween group and then schedules PlayShineTween by name after m_ShineTimer
 * seconds. DisplayAsNew, InitAsCard and SetLootCountDisplay have empty bodies here.
 */
using System.IO;
using UnityEngine;

public class UILootDisplayConsumable : MonoBehaviour, ILootDisplay
{
	[Header("- Player Info -")]
	[Tooltip("Display for player name.")]
	[SerializeField] private UILabel			m_NameLabel				= null;
	[Tooltip("Progress bar for players duplciate progress.")]
	[SerializeField] private UIProgressBar		m_DuplicateBar			= null;
	[Tooltip("Used for level appropriate sprite setting.")]
	[SerializeField] private UISprite 			m_DuplicateBarFillSprite= null;
	[Tooltip("Label display for the players duplicate count.")]
	[SerializeField] private UILabel			m_DuplicateLabel		= null;
	[Tooltip("Main Badge sprite, required to swap between bronze, silver, gold based on player level.")]
	[SerializeField] private UISprite			m_BadgeSprite			= null;
	[SerializeField] private UILabel			m_LootCount				= null;
	
	[SerializeField] private TweenGroupController m_TweenGroupController = null;
	/// <summary>
	/// Delay in seconds that ResetShineTween passes to Invoke before the shine tween plays.
	/// </summary>
	[SerializeField] private float				m_ShineTimer			= 0.0f;

	[Header("Content Sprites")]
	[Tooltip("Sprite used to display the item type.")]
	[SerializeField] private UISprite			m_ItemSprite			  = null;
	[Tooltip("Sprite used to display as soft currency")]
	[SerializeField] private GameObject					m_SoftCurrencySprite	  = null;
	[Tooltip("Sprite used to display as hard currency")]
	[SerializeField] private GameObject					m_HardCurrencySprite	  = null;

	private int m_Amount = 0;
    /// <summary>
    /// Only InitAsCurrency assigns this, so after InitAsConsumable it still holds whatever an
    /// earlier currency init stored, or the enum default.
    /// </summary>
    private CurrencyData.eType m_CurrencyType;

    public CurrencyData.eType GetCurrencyType()
    {
        return m_CurrencyType;
    }

    public void InitAsConsumable(LootItem lItem, int lAmount)
	{
		ConsumableData itemData = lItem.ItemData as ConsumableData;
		m_Amount = lAmount;

		m_SoftCurrencySprite.SetActive(false);
		m_HardCurrencySprite.SetActive(false);
		m_ItemSprite.gameObject.SetActive(true);
		// Only the bare file name is used as the sprite name, so "Icons/Boost.png" becomes
		// "Boost".
		string lSpriteName = Path.GetFileNameWithoutExtension(itemData.SpriteAssetName);
		UI.Instance.SetSpriteWithAspect(m_ItemSprite, lSpriteName, UI.eSpriteAspectMode.PreserveHeight);


		m_NameLabel.text = MenuFunctionalCommon.GetConsumableLocalisedName(itemData);
		if(m_DuplicateBar != null)
		{
			m_DuplicateBar.value = 0f;
			UI.Instance.SetSprite(m_DuplicateBarFillSprite,"GreenBar");
			// Types not listed below leave the duplicate label showing whatever text it already
			// had.
			switch(itemData.Type)
			{
				case ConsumableData.eType.CONTRACT:
					// With a Duration of 3, the label reads "+3 " followed by the localised
					// contract text.
					m_DuplicateLabel.text = string.Format("+{0} {1}", itemData.Duration, LocalisationManager.Instance.GetLocalisation(LocalisationEnum.ContractMultiple));
					break;
				case ConsumableData.eType.MEDIC_BOOST:
					m_DuplicateLabel.text = string.Empty;
					break;
				case ConsumableData.eType.TRAINING_BOOST:
				case ConsumableData.eType.STAMINA_BOOST:
					// Both boost types show Duration as a percentage, so a Duration of 10 reads
					// "+10%".
					m_DuplicateLabel.text = string.Format("+{0}%", itemData.Duration);
					break;
			}
		}

		// The badge's bottom gradient colour comes from the palette entry for the level, and any
		// other level falls back to "COMMON".
		switch(itemData.Level)
		{
			case ConsumableData.eLevel.BRONZE:
			m_BadgeSprite.gradientBottom = UI.Instance.GeneralPalette.GetColour("Bronze");
			break;
			case ConsumableData.eLevel.SILVER:
			m_BadgeSprite.gradientBottom = UI.Instance.GeneralPalette.GetColour("Silver");
			break;
			case ConsumableData.eLevel.GOLD:
			m_BadgeSprite.gradientBottom = UI.Instance.GeneralPalette.GetColour("Gold");
			break;
			default:
			m_BadgeSprite.gradientBottom = UI.Instance.GeneralPalette.GetColour("COMMON");
			break;
		}

		ResetShineTween();
		SetSummaryMode(false);
	}

	public void DisplayAsNew(bool lIsNew)
    {
    }

    public void InitAsCard(LootItem lItem, int lAmount, Card.eTier lCardTier)
    {
    }

    public void InitAsCurrency(CurrencyData.eType lType, int lAmount, UITierValueUtility.eTier lPackTier)
	{
		if(m_DuplicateBar != null)
		{
			m_DuplicateBar.value = 0f;
			// m_Amount is set by each init, so GetAmount returns the amount last passed.
			m_DuplicateLabel.text = string.Format("+ {0}", lAmount);
		}

		m_CurrencyType = lType;
		m_Amount = lAmount;
		m_ItemSprite.gameObject.SetActive(false);

		// Only PREMIUM and SOFT are handled, so any other type leaves both currency sprites and
		// the name label as an earlier init left them.
		switch(lType)
		{
			case CurrencyData.eType.PREMIUM:
			m_SoftCurrencySprite.SetActive(false);
			m_HardCurrencySprite.SetActive(true);
			m_NameLabel.text = LocalisationManager.Instance.GetLocalisation(LocalisationEnum.Cash);
			break;
			case CurrencyData.eType.SOFT:
			m_SoftCurrencySprite.SetActive(true);
			m_HardCurrencySprite.SetActive(false);
			m_NameLabel.text = LocalisationManager.Instance.GetLocalisation(LocalisationEnum.Coins);
			break;
		}

		// Currency tiles always use the COMMON badge colour, whereas consumable tiles pick the
		// colour from their level.
		m_BadgeSprite.gradientBottom = UI.Instance.GeneralPalette.GetColour("COMMON");

		SetSummaryMode(false);
	}

	public string GetName()
	{
		return m_NameLabel.text;
	}

	public int GetAmount()
	{
		return m_Amount;
	}

	public void SetLootCountDisplay(int lValue)
	{
	}

	public void SetSummaryMode(bool lSummary)
	{
		if(m_LootCount != null)
		{
			m_LootCount.gameObject.SetActive(lSummary);
		}
		if(m_NameLabel != null)
		{
			m_NameLabel.gameObject.SetActive(lSummary);
		}
	}

	public GameObject GetGameObject()
	{
		return gameObject;
	}

	public void PlayShineTween()
	{
		// ResetShineTween reaches this method through Invoke using its name as a string, so
		// renaming it would stop the delayed shine from playing.
		if(m_TweenGroupController.DoesGroupExist("ShineAnimation"))
		{
			m_TweenGroupController.PlayTweenGroupForward("ShineAnimation", false, true);
		}
	}

	public void ResetShineTween()
	{
		if(m_TweenGroupController != null)
		{
			if(m_TweenGroupController.DoesGroupExist("ShineAnimation"))
			{
				// Resetting first makes every init restart the shine from its beginning state
				// before the delayed play.
				m_TweenGroupController.Reset("ShineAnimation");
				Invoke("PlayShineTween", m_ShineTimer);
			}
		}
	}
}
