/*
 * Runs the 3D detail screen for one player card. It shows stamina, four stat bars with next-level
 * previews, star level and duplicate progress, and it runs the injury-heal, stamina-boost and
 * upgrade flows. ShowMenu(UIPlayerCardClean) binds the card, subscribes to its healed event and
 * fills every widget through FillCardDetails, which chains RefreshPlayerStats, UpdateInjuryText
 * and RefreshButtons. A free heal goes straight to ApplyHealResponse, and a paid heal goes through
 * a server event whose reply lands in ProcessHealResponse; both end in CompleteHeal. A successful
 * upgrade leaves the star at the previous level for StartStarFill to animate forward. HideMenu
 * finishes any running heal, stops coroutines and unsubscribes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BriviRix;
using ZenveVio;
using BrivaRo;
using BrivaRo.Metrics;
using IxmeZa;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

public class CardInfoScreen : UIScreen
{
	protected override string m_ScreenName
    {
        get{ return "CardInfoScreen3DInner"; }
    }
	
    /// <summary>
    /// Ids passed to m_TweenGroupController. Each names a group of tweens (intro, upgrade effect,
    /// upgrade, medic panel, stamina drawer) that is played or reset as a unit.
    /// </summary>
    private const int INTRO_TWEEN_GROUP = 5;
    private const int UPGRADE_EFFECT_TWEEN_GROUP = 7;
    private const int UPGRADE_TWEEN_GROUP = 8;
    private const int MEDIC_TWEEN_GROUP = 10;
    private const int STAMINA_DRAWER_TWEEN_GROUP = 11;
    /// <summary>
    /// Star fill per card level: level 3 gives 0.6, and level 5 fills the star display to 1.0.
    /// </summary>
    private const float STAR_INCREMENT = 0.2f;
    /// <summary>
    /// Lowest fill any stat bar shows, so a card at minimum stats still shows a sliver.
    /// CalculateStatProgress adds up to 0.92 on top, so a maxed stat reaches exactly 1.
    /// </summary>
    private const float STATCIRCLE_STARTVALUE = 0.08f;
    private const float STATCIRCLE_EXPONENTIALFACTOR = 2f;
	
	[SerializeField]
	private UILabel m_PlayerNameLabel = null;
	[SerializeField]
	private LinearStatBar m_StaminaBar = null;
	[SerializeField]
	private UILabel m_StaminaBarLabel = null;
	/// <summary>
	/// Seconds spent in the Default_Idle animator state. LateUpdate counts it and wraps it back to
	/// zero every m_IDLE_BLEND_TIMER seconds.
	/// </summary>
	private float m_IdleCounter;

	[SerializeField]
	private GameObject m_StaminaList = null;
	[SerializeField]
	private GameObject m_MedicSection = null;
	
	[Header("- Card Stats -")][Space]
	
	[SerializeField]
	private UISprite m_ShotPowerBar = null;
	[SerializeField]
	private UILabel m_ShotPowerLabel = null;
	[SerializeField]
	private UILabel m_ShotPowerBoostLabel = null;
	[SerializeField]
	private UISprite m_ShotPowerBoostSprite = null;
	[SerializeField]
	private ParticleSystem m_ShotPowerUpgradeBurst;
	[Space]
	[SerializeField]
	private UISprite m_NudgePowerBar = null;
	[SerializeField]
	private UILabel m_NudgePowerLabel = null;
	[SerializeField]
	private UILabel m_NudgePowerBoostLabel = null;
	[SerializeField]
	private UISprite m_NudgePowerBoostSprite = null;
	[SerializeField]
	private ParticleSystem m_NudgePowerUpgradeBurst;
	[Space]
	[SerializeField]
	private UISprite m_DefenceBar = null;  
	[SerializeField]
	private UILabel m_DefenceLabel = null;
	[SerializeField]
	private UILabel m_DefenceBoostLabel = null;
	[SerializeField]
	private UISprite m_DefenceBoostSprite = null;
	[SerializeField]
	private ParticleSystem m_DefenceUpgradeBurst;
	[Space]
	[SerializeField]
	private UISprite m_FitnessBar = null;
	[SerializeField]
	private UILabel m_FitnessLabel = null;
	[SerializeField]
	private UILabel m_FitnessBoostLabel = null;
	[SerializeField]
	private UISprite m_FitnessBoostSprite = null;
	[SerializeField]
	private ParticleSystem m_FitnessUpgradeBurst;

	[Space]
	[Header("- Medic Tab -")]
	[SerializeField]
	private GameObject m_InjuredObject = null;
	[SerializeField]
	private GameObject m_InjuredTimer = null;
	[SerializeField]
	private UILabel m_InjuryLabel = null;
	[SerializeField]
	private UISprite m_InjuryTimer = null;
	[SerializeField]
	private UILabel m_InjuryTimerLabel = null;
	[SerializeField]
	private GameObject m_ParticleObj = null;
	[SerializeField]
	private ParticleSystem m_PlayerParticleSystem = null;
	[SerializeField]
	private ParticleSystem m_SmokeHealParticleSytem = null;
	[SerializeField]
	private GameObject m_InjuredWaitingMessage = null;
	[SerializeField]
	private GameObject m_InjuredButton = null;
	[SerializeField]
    private FTUXRequest m_FTUXRequest_Heal = null;
     [SerializeField]
    private FTUXRequest m_FTUXRequest_HealComplete = null;
	[SerializeField]
	private UILabel m_HealCost = null;
	
	[Header("- Consumables -")]
	[SerializeField]
	private UIConsumableCard m_BronzeStaminaBoost = null;
	[SerializeField]
	private UIConsumableCard m_SilverStaminaBoost = null;
	[SerializeField]
	private UIConsumableCard m_GoldStaminaBoost = null;
	 [SerializeField]
 	private FTUXRequest m_FTUXRequest_Stamina = null;
     [SerializeField]
    private FTUXRequest m_FTUXRequest_StaminaComplete = null;
	
	[Header("- Upgrade / Duplicate -")]
	[SerializeField]
	private GameObject m_UpgradeButton = null;
	[SerializeField]
	private UILabel m_UpgradeCost = null;
	[SerializeField]
	private UISprite m_UpgradeCoinSprite = null;
	[SerializeField]
	private UIButtonScale m_UpgradeButtonScale = null;
	[SerializeField]
	private UIWidget m_UpgradeTweenContainer = null;
	[SerializeField]
	private UISprite m_ButtonBackForeground = null;
	[SerializeField]
	private UISprite m_StarDisplay = null;
	[SerializeField]
	private UISprite m_StarDisplayUpgrade = null;
	[SerializeField]
	private TweenPosition m_StarTween = null;
	[SerializeField]
	private ParticleSystem m_StarFillParticles = null;
	[SerializeField]
	private float m_StarFillDuration;
	[SerializeField]
	private float m_StarFillDelay;
	[SerializeField]
	private UnityEngine.ParticleSystem m_UpgradeParticleFX = null;
	[SerializeField]
	private GameObject m_UpgradeWaitingMessage = null;
	[SerializeField]
	private UILabel m_CardCountLabel = null;
	[SerializeField]
	private UISprite m_CardCountBar = null;
	[SerializeField]
	private UISprite m_CardCountBarFull = null;
	
	[Header("- Audio -")]
	[SerializeField]
	private IxmeZa.FFSoundMarker m_ConfirmButtonSound = null;
	[SerializeField]
	private IxmeZa.FFSoundMarker m_CancelButtonSound = null;
	[SerializeField]
	private IxmeZa.FFSoundMarker m_ConsumableUpdateSound = null;
	[SerializeField]
	private IxmeZa.FFSoundMarker m_HealNowSound = null;
	[SerializeField]
	private IxmeZa.FFSoundMarker m_NoUpgradeButtonSFX = null;
	[SerializeField]
	private IxmeZa.FFSoundMarker m_UpgradeSound = null;
	
	[Header("- Miscellaneous -")]
	[SerializeField]
	private TweenGroupController m_TweenGroupController = null;
	[SerializeField]
	private GameObject m_BackButton = null;
	[SerializeField]
	private UI3DCharacter m_UI3DCharacter = null;

	[Tooltip("Required to play card info specific animations when healing/upgrading/injured")]
	[SerializeField]
	private RuntimeAnimatorController m_CardInfoAnimatorController = null;
	
	/// <summary>
	/// Destroyed and cleared at the start of each PopulateConsumableLists call.
	/// </summary>
	private List<UIConsumableCard> m_ConsumableObjects = new List<UIConsumableCard>();
	private UIPlayerCardClean m_ActiveUICard;
	/// <summary>
	/// Stats for the card's position and tier, fetched again by FillCardDetails and after a
	/// successful upgrade.
	/// </summary>
	private StatsManager m_PositionStats;
	private LevelStats m_CardLevelStats;
	private LevelStats m_CardUpgradeStats;
	
	/// <summary>
	/// Stamina bar animation started by UpdateConsumables; HideMenu stops it if it is still
	/// running.
	/// </summary>
	private Coroutine m_FillBarCoroutine;
	/// <summary>
	/// Star tween from/to x, recorded on each ShowMenu before StartStarFill rewrites them.
	/// </summary>
	private Vector2 m_InitialTweenRange;
	private Color m_BackColour = new Color(0, 0, 0, 0.58f);
	
	/// <summary>
	/// Localised injury name cached by ShowMedicSection. CompleteHeal and ApplyHealResponse match
	/// it against fixed strings to choose the heal blend, and HideMenu clears it.
	/// </summary>
	private string m_PlayerInjury;
	
	public Card SelectedCard{ get; set; }
	
	/// <summary>
	/// Kit name used when the card's data has none.
	/// </summary>
	private readonly string LOCAL_TEAM_KIT_DEFINITION_NAME = "Stripped";
	
	/// <summary>
	/// Soft currency still missing for the next upgrade; zero or negative means the wallet covers
	/// it.
	/// </summary>
	private int m_ShortCurrency;
	
	/// <summary>
	/// When true, HideMenu returns at once and the screen stays open.
	/// </summary>
	private bool m_HideDisabled;
	
	/// <summary>
	/// Duplicate requirement is met; ButtonEvent_UpgradePressed checks this before any currency
	/// check.
	/// </summary>
	private bool m_CanAffordDuplicates;
	/// <summary>
	/// True while the card is injured or while an upgrade or heal is in flight; it blocks
	/// ButtonEvent_UpgradePressed.
	/// </summary>
	private bool m_UpgradeButtonDisabled;
	/// <summary>
	/// Enough soft currency as well as duplicates. It decides between sending the upgrade and
	/// opening the coin purchase popup.
	/// </summary>
	private bool m_CanUpgrade;
	
	// Injury Healing
	private bool m_IsHealing;
	/// <summary>
	/// Stamina refill started by ApplyHealResponse. Non-null means a heal is animating; HideMenu
	/// then stops it and completes the heal at once. m_IsHealing, declared just above, keeps
	/// LateUpdate from rewriting the injury text during that animation.
	/// </summary>
	private Coroutine m_HealCoroutine;
	
	/// <summary>
	/// Latest result of Card.CanUpgrade. Several methods rebuild or refresh it before reading type,
	/// duplicatesNeeded or softCurrencyNeeded.
	/// </summary>
	private Card.UpgradeStatus m_Upgrade;
	
	// Profile Display
	private UIProfileDisplay m_ProfileDisplay;
	/// <summary>
	/// Animator of the 3D character built in ShowMenu. It is null when there is no m_UI3DCharacter,
	/// and every animation trigger is then skipped.
	/// </summary>
	private Animator m_CharacterMeshAnimator = null;
	
	private LevelStats m_MaxUpgradedCardStats;
	private const float m_IDLE_BLEND_TIMER = 5.0f;
	
	/// <summary>
	/// Guards the drawer buttons so each tween direction plays only from the opposite state.
	/// ShowMenu resets it to closed.
	/// </summary>
	private bool m_StaminaDrawerOpen = false;
	
	////////////////////////////////////////
	
	public void LateUpdate ()
	{
		// While the card is injured and the medic section shows, the countdown text refreshes
		// every frame. The exception is a heal in progress, when the stamina animation owns the
		// display.
		if(SelectedCard != null && SelectedCard.Injury != null)
		{
			if(m_MedicSection.gameObject.activeInHierarchy && !m_IsHealing)
			{
				UpdateInjuryText();
			}
		}
		else if(SelectedCard != null && m_MedicSection.gameObject.activeInHierarchy)
		{
			// The injury was cleared elsewhere while the medic panel is still up. The panel is
			// closed without replaying the heal animation or sound.
			CompleteHeal(false, true);
		}

		// Idle timing runs only for an uninjured card that has a character animator.
		if(m_CharacterMeshAnimator != null && SelectedCard != null && SelectedCard.Injury == null)
		{
			if(m_CharacterMeshAnimator.GetCurrentAnimatorStateInfo(0).IsName("Default_Idle"))
			{
				m_IdleCounter += Time.deltaTime;
				if(m_IdleCounter >= m_IDLE_BLEND_TIMER)
				{
					m_IdleCounter = 0;
				}
			}
		}
	}
	
	////////////////////////////////////////
	////////////////////////////////////////
	
	#region Functionality
	
	public void ShowMenu(UIPlayerCardClean lUICard)
	{
		// Points the camera at the card info anchor before the screen builds its content.
		SingletonMonoBehaviour<BriviRix.CameraController>.Instance.BeginUse("CardInfoAnchor");
		m_ActiveUICard = lUICard;
		
		if(m_ActiveUICard != null)
		{
			SelectedCard = m_ActiveUICard.GetCard;
			// Removing before adding keeps a single subscription, even when the same card is shown
			// twice without HideMenu in between.
			SelectedCard.OnUpdateHealedFromInjury -= Event_OnCardUpdateHealFromInjury;
			SelectedCard.OnUpdateHealedFromInjury += Event_OnCardUpdateHealFromInjury;
			
			FillCardDetails();
			
			// The injury marker and timer show only for an injured card.
			m_InjuredObject.SetActive(m_ActiveUICard.GetCard.Injury != null ? true : false);
			m_InjuredTimer.SetActive(m_ActiveUICard.GetCard.Injury != null ? true : false);
		}
		
		string kitName = string.Empty;
		
		// An empty or missing kit name falls back to LOCAL_TEAM_KIT_DEFINITION_NAME.
		if(string.IsNullOrEmpty(SelectedCard.Data.KitName))
		{
			kitName = LOCAL_TEAM_KIT_DEFINITION_NAME;
		}
		else
		{
			kitName = SelectedCard.Data.KitName;
		}
		
		if(m_UI3DCharacter != null)
		{
			// Spawns the 3D player with the card-info animator controller. The returned animator
			// receives later injury, heal and upgrade triggers.
			m_CharacterMeshAnimator = m_UI3DCharacter.CreateCharacterMeshObject(m_CardInfoAnimatorController, lUICard.GetCard);
		}
		
		// All three boost slots are emptied first, so a tier with no stock in the inventory shows
		// empty after PopulateConsumableLists fills the others.
		m_BronzeStaminaBoost.SetConsumableEmpty(ConsumableData.eType.STAMINA_BOOST, ConsumableData.eLevel.BRONZE);
		m_SilverStaminaBoost.SetConsumableEmpty(ConsumableData.eType.STAMINA_BOOST, ConsumableData.eLevel.SILVER);
		m_GoldStaminaBoost.SetConsumableEmpty(ConsumableData.eType.STAMINA_BOOST, ConsumableData.eLevel.GOLD);
		
		PopulateConsumableLists();
		
		m_UpgradeWaitingMessage.SetActive(false);
		// The medic section is prepared before the intro runs, so the injury name and heal cost
		// are ready when the panel slides in.
		if(SelectedCard.Injury != null)
		{
			ShowMedicSection();
		}
		// Hands over to the parameterless overload, which plays the intro tweens and hides the
		// main menu.
		ShowMenu();
	}
	
	public override void ShowMenu()
	{
		m_InitialTweenRange = new Vector2(m_StarTween.from.x, m_StarTween.to.x);
		
		// SelectedCard is null when this overload is called directly after HideMenu cleared it.
		// The card is then taken from the last active UI card.
		if(SelectedCard == null)
		{
			SelectedCard = m_ActiveUICard.GetCard;
			m_Upgrade = new Card.UpgradeStatus();
			SelectedCard.CanUpgrade(ref m_Upgrade);
			
			FillCardDetails();
		}
		
		if(m_ProfileDisplay == null)
		{
			// The profile display is found once under the UI root and reused. PushNewParent moves
			// it onto this screen until HideMenu pops it.
			m_ProfileDisplay = SingletonMonoBehaviour<UI>.Instance.Root.GetComponentInChildren<UIProfileDisplay>();
		}
		
		if(m_ProfileDisplay != null)
		{
			m_ProfileDisplay.PushNewParent(transform);
		}
		
		PlayHealthParticleEffects(false);
				
		base.ShowMenu();
		
		m_StaminaDrawerOpen = false;
		
		// Drawer tweens are reset to closed, matching m_StaminaDrawerOpen.
		m_TweenGroupController.Reset(STAMINA_DRAWER_TWEEN_GROUP);
		
		// The medic panel slides in only for an injured card.
		if(SelectedCard.Injury != null)
			m_TweenGroupController.PlayTweenGroupForward(MEDIC_TWEEN_GROUP, false, true);
		
		m_TweenGroupController.Reset(UPGRADE_TWEEN_GROUP);
		m_TweenGroupController.PlayTweenGroupForward(INTRO_TWEEN_GROUP,false,true);
		
		m_IdleCounter = 0;
		
		// The main menu is hidden while this screen shows; HideMenu displays it again.
		SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>().DisplayMenu(false);
		
	}
	
	public override void HideMenu()
	{
		if(m_HideDisabled)
			return;
		
		if(m_ProfileDisplay != null && m_ProfileDisplay.transform.parent == transform)
		{
			m_ProfileDisplay.PopParent();
		}
		
		// A heal that is still animating is stopped and finished immediately, so the card does not
		// stay injured when the screen closes.
		if(m_HealCoroutine != null)
		{
			int healCost = 0;
			int.TryParse(m_HealCost.text, out healCost);
			if(healCost < 0) healCost = 0;
			StopCoroutine(m_HealCoroutine);
			CompleteHeal(true);
		}
		
		m_PlayerInjury = string.Empty;
		
		//Play button sound
		m_CancelButtonSound.Play();
		
		//Refresh Card UI
		m_ActiveUICard.RefreshDisplay();
		
		if(SelectedCard != null)
		{
			SelectedCard.OnUpdateHealedFromInjury -= Event_OnCardUpdateHealFromInjury;
			SelectedCard = null;
		}
		
		if(m_FillBarCoroutine != null)
			StopCoroutine(m_FillBarCoroutine);
		
		MainMenu mainMenu = SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>();
		
		// Clears the selection in the team panel only if the main menu and its panel exist.
		if(mainMenu != null && mainMenu.TeamPanel != null)
		{
			mainMenu.TeamPanel.DeselectCard();
		}
		
		if(m_UI3DCharacter != null)
		{
			m_UI3DCharacter.DestroyCharacterMeshObject();
		}
		
		// Stops any remaining stat bar, star fill or delay coroutines, so their callbacks cannot
		// run after SelectedCard has been cleared.
		StopAllCoroutines();
		
		//This needs to be at the end of the HideMenu. all other GameObjects need to be active before this is called!!!!
		
		base.HideMenu();
		
		SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>().DisplayMenu(true);
	}
	
	/// <summary>
	/// Rebuilds every widget from SelectedCard. The upgrade status must be computed before
	/// UpdateCardCount and the upgrade labels read it, and RefreshButtons recomputes it once more
	/// at the end.
	/// </summary>
	public void FillCardDetails()
	{
		//Set Labels
		m_PlayerNameLabel.text = SelectedCard.DisplayName;
		
		//Update Bars
		m_PositionStats = SingletonMonoBehaviour<TeamManagementController>.Instance.GetPositionalStatsManager(SelectedCard.Position, SelectedCard.Tier);
		// Stats at the current level and at StatsManager.MAX_LEVEL.
		m_CardLevelStats = m_PositionStats.RetrievePuckStats(SelectedCard.Level);
		
		m_MaxUpgradedCardStats = m_PositionStats.RetrievePuckStats(StatsManager.MAX_LEVEL);
		
		UpdateStaminaBar();
		
		// Level 3 shows 0.6 of the star; the preview star below shows the next level on top of it.
		m_StarDisplay.fillAmount = SelectedCard.Level * STAR_INCREMENT;
		
		m_Upgrade = new Card.UpgradeStatus();
		SelectedCard.CanUpgrade(ref m_Upgrade);
		
		UpdateCardCount();
		
		if(m_Upgrade.type == Card.eUpgradeStatusType.CAN_UPGRADE)
		{
			// The preview star shows the next level, clamped so a card at level 5 or above cannot
			// push the fill past 1.
			m_StarDisplayUpgrade.fillAmount = Mathf.Clamp01((SelectedCard.Level + 1) * STAR_INCREMENT);
			m_CardUpgradeStats = m_PositionStats.RetrievePuckStats(SelectedCard.Level + 1);
			ToggleUpgradeLabels(true);
		}
		else
		{
			m_StarDisplayUpgrade.fillAmount = 0;
			ToggleUpgradeLabels(false);
		}
		
		RefreshPlayerStats(false);
		UpdateInjuryText();
		RefreshButtons();
		
	}
	
	/// <summary>
	/// With enough duplicates, only the full bar shows. Otherwise the partial bar is filled with
	/// count over needed (3 of 4 gives 0.75). At max level the label becomes the localised
	/// max-level text and the bar is full.
	/// </summary>
	private void UpdateCardCount()
	{
		if(m_Upgrade.type == Card.eUpgradeStatusType.CAN_UPGRADE)
		{
			m_CardCountLabel.text = string.Format("{0} / {1}", SelectedCard.DuplicateCount, m_Upgrade.duplicatesNeeded);
			
			m_CardCountBar.gameObject.SetActive(false);
			m_CardCountBarFull.gameObject.SetActive(true);
		}
		else
		{
			if(m_Upgrade.type == Card.eUpgradeStatusType.MAX_LEVEL)
			{
				m_CardCountLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.MaxLevel);
				m_CardCountBar.fillAmount = 1;
			}
			else
			{
				m_CardCountLabel.text = string.Format("{0} / {1}", SelectedCard.DuplicateCount, m_Upgrade.duplicatesNeeded);
				m_CardCountBar.fillAmount = Mathf.Clamp01(1f/(float)m_Upgrade.duplicatesNeeded * SelectedCard.DuplicateCount);
			}
			
			m_CardCountBar.gameObject.SetActive(true);
			m_CardCountBarFull.gameObject.SetActive(false);
		}
	}
	
	private void UpdateStaminaBar()
	{
		// The bar takes the stamina ratio (45 of 60 gives 0.75), and the label rounds both numbers
		// to whole values.
		m_StaminaBar.SetProgress(SelectedCard.CurrentStamina / SelectedCard.MaxStamina, false);
		m_StaminaBarLabel.text = string.Format("{0} / {1}", Mathf.RoundToInt(SelectedCard.CurrentStamina), Mathf.RoundToInt(SelectedCard.MaxStamina));
	}
	
	/// <summary>
	/// Sets the four stat bars from the tier's stat table, where level 1 is the minimum and
	/// StatsManager.MAX_LEVEL the maximum, then the four boost bars from the next level. With
	/// lFillCoroutine true, the main bars animate over staggered times of 0.75, 1.25, 1.0 and 0.75
	/// seconds and burst their particle effect on arrival; otherwise they are set at once.
	/// </summary>
	public void RefreshPlayerStats(bool lFillCoroutine)
	{
		BriviRix.PositionStats lPositionalStats = ZenveVio.Singleton<BriviRix.PositionStatCollection>.Instance[SelectedCard.Position];
		
		CardTierData lCardTierData = lPositionalStats[(int)SelectedCard.Tier];
		
		FootballerStats lMinCardStats = lCardTierData[1];
		
        FootballerStats lCurrentCardStats = lCardTierData[SelectedCard.Level];
        
        FootballerStats lMaximumCardStats = lCardTierData[StatsManager.MAX_LEVEL];

		BriviRix.PuckStats lMinCardData = lMinCardStats.PuckStats;
		
        BriviRix.PuckStats lCurrentCardData = lCurrentCardStats.PuckStats;
        
        BriviRix.PuckStats lMaxCardData = lMaximumCardStats.PuckStats;
		
		// Defence shows a rescaled radius rather than the raw radius value.
		float lCurrentFriendlyRadiusValue = CalculateFriendlyRadiusValue((float)lCurrentCardData.Radius);
		
		float val = CalculateStatProgress((float)lMinCardData.ShotPower, (float)lCurrentCardData.ShotPower, (float)lMaxCardData.ShotPower);
		UpdateStatBar(m_ShotPowerBar, m_ShotPowerLabel, val, (float)lCurrentCardData.ShotPower, lFillCoroutine ? 0.75f : -1.0f, m_ShotPowerUpgradeBurst);
		
		val = CalculateStatProgress((float)lMinCardData.NudgePower, (float)lCurrentCardData.NudgePower, (float)lMaxCardData.NudgePower);
		UpdateStatBar(m_NudgePowerBar, m_NudgePowerLabel, val, (float)lCurrentCardData.NudgePower, lFillCoroutine ? 1.25f : -1.0f, m_NudgePowerUpgradeBurst);
		
		val = CalculateStatProgress((float)lMinCardData.Radius, (float)lCurrentCardData.Radius, (float)lMaxCardData.Radius);
		UpdateStatBar(m_DefenceBar, m_DefenceLabel, val, lCurrentFriendlyRadiusValue, lFillCoroutine ? 1.0f : -1.0f, m_DefenceUpgradeBurst);
		
		val = CalculateStatProgress((float)lMinCardData.MaxStamina, (float)lCurrentCardData.MaxStamina, (float)lMaxCardData.MaxStamina);
		UpdateStatBar(m_FitnessBar, m_FitnessLabel, val, (float)lCurrentCardData.MaxStamina, lFillCoroutine ? 0.75f : -1.0f, m_FitnessUpgradeBurst);
		
		
		// The next level is capped at MAX_LEVEL, so a maxed card previews its own stats and every
		// boost delta is zero.
		int lUpgradedCardLevel = Mathf.Min(SelectedCard.Level + 1, StatsManager.MAX_LEVEL);
		
		FootballerStats lUpgradedCardStats = lCardTierData[lUpgradedCardLevel];
        
        BriviRix.PuckStats lUpgradedCardData = lUpgradedCardStats.PuckStats;
        
        // By how much did the radius value change based on the players levels?
		float lChangeInRadiusValue = CalculateFriendlyRadiusValue((float)lUpgradedCardData.Radius) - lCurrentFriendlyRadiusValue;
        
        val = CalculateStatProgress((float)lMinCardData.ShotPower, (float)lUpgradedCardData.ShotPower, (float)lMaxCardData.ShotPower);
		// Boost labels show the difference to the next level, not the absolute value.
		UpdateStatBar(m_ShotPowerBoostSprite, m_ShotPowerBoostLabel, val, (float)(lUpgradedCardData.ShotPower - lCurrentCardData.ShotPower));
		
		val = CalculateStatProgress((float)lMinCardData.NudgePower, (float)lUpgradedCardData.NudgePower, (float)lMaxCardData.NudgePower);
		UpdateStatBar(m_NudgePowerBoostSprite, m_NudgePowerBoostLabel, val, (float)(lUpgradedCardData.NudgePower - lCurrentCardData.NudgePower));
		
		val = CalculateStatProgress((float)lMinCardData.Radius, (float)lUpgradedCardData.Radius, (float)lMaxCardData.Radius);
		UpdateStatBar(m_DefenceBoostSprite, m_DefenceBoostLabel, val, lChangeInRadiusValue);
		
        val = CalculateStatProgress((float)lMinCardData.MaxStamina, (float)lUpgradedCardData.MaxStamina, (float)lMaxCardData.MaxStamina);
		UpdateStatBar(m_FitnessBoostSprite, m_FitnessBoostLabel, val, (float)(lUpgradedCardData.MaxStamina - lCurrentCardData.MaxStamina));
		
	}
	
	/// <summary>
	/// Squares the position of cur between min and max, then maps it into 0.08..1. With min 10, cur
	/// 15 and max 20 the ratio is 0.5, the square is 0.25, times 0.92 gives 0.23, and the result is
	/// 0.31.
	/// </summary>
	private float CalculateStatProgress(float min, float cur, float max)
	{
		return STATCIRCLE_STARTVALUE + (Mathf.Pow((cur - min) / (max - min), 2f) * 0.92f);
	}
	/// <summary>
	/// With lAnimationTime zero or negative, the bar and label are set at once. The label uses one
	/// optional decimal, so 12.34 shows 12.3 and 12 shows 12. A positive time animates the fill
	/// with FillBar, then plays lTargetAnimationEffect and recurses without a time to set the final
	/// values.
	/// </summary>
	private void UpdateStatBar(UISprite lTargetBar, UILabel lTargetLabel, float lProgress, float lValue, float lAnimationTime = -1f, ParticleSystem lTargetAnimationEffect = null)
	{
		if(lAnimationTime <= 0)
		{
			lTargetBar.fillAmount = lProgress;
			lTargetLabel.text = string.Format("{0:0.#}", lValue);
		}
		else
		{
			StartCoroutine(FillBar(lTargetBar, lProgress, lAnimationTime, () =>
			{
				lTargetAnimationEffect.Play();
				UpdateStatBar(lTargetBar, lTargetLabel, lProgress, lValue);
			}));
		}
	}
	
	/// <summary>
	/// Maps a raw radius to the displayed defence number: 0.8 gives 30, 1.0 gives 40 and 1.2 gives
	/// 50.
	/// </summary>
	private float CalculateFriendlyRadiusValue(float lActualValue)
    {
        return 30.0f + ((lActualValue - 0.8f) * 50.0f);
    }
	
	private void UpdateInjuryText()
	{
		if(SelectedCard.Injury != null)
		{
			m_InjuryLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(SelectedCard.Injury.Type);
			m_InjuryTimerLabel.text = UI.GetPrettyTimeString(SelectedCard.Injury.TimeLeft);
			// The timer width maps the fraction of time left onto 24 to 460 pixels. Half the
			// injury remaining gives 242.
			float width = ConvertRange(0, 1, 24, 460, (float)(SelectedCard.Injury.TimeLeft.TotalSeconds / SelectedCard.Injury.DurationSecs));
			
			m_InjuryTimer.width = (int)width;
			// A zero cost shows the localised free text instead of a number.
			m_HealCost.text = GetCostToHeal(SelectedCard.Injury) == 0 ? SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Free) : GetCostToHeal(SelectedCard.Injury).ToString();
		}
	}
	
	private void RefreshButtons()
	{
		m_Upgrade = new Card.UpgradeStatus();
		SelectedCard.CanUpgrade(ref m_Upgrade);
		
		// At max level, the press-scale effect is off and the coin greys out.
		if(SelectedCard.IsAtMaxLevel)
		{
			m_UpgradeButtonScale.enabled = false;
			m_UpgradeCoinSprite.spriteName = "SingleCoinGrey";
			m_CanUpgrade = false;
		}
		
		// Duplicates are enough, so the soft wallet decides affordability. Needing 500 with 300
		// held leaves m_ShortCurrency at 200 and m_CanUpgrade false.
		if(!SelectedCard.IsAtMaxLevel && SelectedCard.DuplicateCount >= m_Upgrade.duplicatesNeeded)
		{
			m_UpgradeCoinSprite.spriteName = "SingleCoin";
			m_CanAffordDuplicates = true;
			
			Currency c = SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.SOFT);
			
			m_ShortCurrency = m_Upgrade.softCurrencyNeeded - c.CurrentAmount;
			
			m_CanUpgrade = m_ShortCurrency <= 0 ? true : false;
		}
		else
		{
			m_UpgradeCoinSprite.spriteName = "SingleCoinGrey";
		}
		
		m_BackButton.SetActive(true);
		// The medic panel and the stamina boosts are mutually exclusive, and the upgrade button is
		// hidden while the card is injured.
		m_MedicSection.SetActive(SelectedCard.Injury != null);
		m_StaminaList.SetActive(SelectedCard.Injury == null);
		
		m_UpgradeButtonDisabled = SelectedCard.Injury != null;
		m_UpgradeButton.SetActive(!m_UpgradeButtonDisabled);
		
		m_UpgradeCost.text = m_Upgrade.softCurrencyNeeded.ToString();
	}
	
	/// <summary>
	/// Returns zero while the heal tutorial sequence is active or when there is no injury.
	/// Otherwise the configured InjuryCostPerHour (floored at 0, defaulting to 1 without a
	/// configuration) multiplies the remaining minutes rounded up. For example, 90.2 minutes at 2
	/// gives 91 * 2 = 182.
	/// </summary>
	private int GetCostToHeal(Injury lInjury)
	{
		if(lInjury == null || m_FTUXRequest_Heal.IsSequenceActive)
		{
			return 0;
		}
		
		float healCostPerHour = 1f;
		
		if(SingletonMonoBehaviour<GameController>.Instance.GenericConfiguration != null)
		{
			healCostPerHour = Mathf.Max((float)SingletonMonoBehaviour<GameController>.Instance.GenericConfiguration.InjuryCostPerHour, 0f);
		}
		
		int minutesRemaining =  Mathf.CeilToInt((float)lInjury.TimeLeft.TotalMinutes);
		return Mathf.CeilToInt(healCostPerHour * minutesRemaining);
	}
	
	/// <summary>
	/// Shows or hides the four boost label and sprite pairs and sets the upgrade flags to lToggle.
	/// When shown, it refreshes the stats (animated if lFillCoroutine), lights the coin and
	/// compares the soft wallet with m_Upgrade.softCurrencyNeeded. When hidden, the upgrade area is
	/// dimmed to 0.65 alpha.
	/// </summary>
	public void ToggleUpgradeLabels(bool lToggle, bool lFillCoroutine = false)
	{
		m_Upgrade = new Card.UpgradeStatus();

		m_UpgradeButtonScale.enabled = lToggle;
		m_CanUpgrade = lToggle;
		m_CanAffordDuplicates = lToggle;

		m_ShotPowerBoostLabel.gameObject.SetActive(lToggle);
		m_NudgePowerBoostLabel.gameObject.SetActive(lToggle);
		m_DefenceBoostLabel.gameObject.SetActive(lToggle);
		m_FitnessBoostLabel.gameObject.SetActive(lToggle);
		
		m_ShotPowerBoostSprite.gameObject.SetActive(lToggle);
		m_NudgePowerBoostSprite.gameObject.SetActive(lToggle);
		m_DefenceBoostSprite.gameObject.SetActive(lToggle);
		m_FitnessBoostSprite.gameObject.SetActive(lToggle);
		
		if(lToggle)
		{
			RefreshPlayerStats(lFillCoroutine);
			m_UpgradeCoinSprite.spriteName = "SingleCoin";
			m_CanAffordDuplicates = true;
			
			Currency c = SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.SOFT);
			
			m_ShortCurrency = m_Upgrade.softCurrencyNeeded - c.CurrentAmount;
			
			m_CanUpgrade = m_ShortCurrency <= 0 ? true : false;
			
			m_UpgradeTweenContainer.alpha = 1.0f;
		}
		else
		{
			m_UpgradeCoinSprite.spriteName = "SingleCoinGrey";
			m_UpgradeTweenContainer.alpha = 0.65f;
		}
	}
	
	/// <summary>
	/// Runs after a consumable card is used. For a stamina boost, it animates the stamina bar to
	/// the card's current stamina ratio, updating the label each step, then repopulates the boost
	/// slots and completes the stamina tutorial step if it is active. Other types only play the
	/// sound and refresh the card.
	/// </summary>
	public void UpdateConsumables(UIConsumableCard lConsumableCard)
	{
		PlayHealthParticleEffects(false);
		m_ConsumableUpdateSound.Play();
		
		if(lConsumableCard.Consumable != null)
		{
			switch(lConsumableCard.Consumable.Type)
			{
				case ConsumableData.eType.STAMINA_BOOST:
					m_FillBarCoroutine = StartCoroutine(m_StaminaBar.AnimateToValue(SelectedCard.CurrentStamina / SelectedCard.MaxStamina, UpdateStaminaTextCallback, () =>
					{
						PopulateConsumableLists();

						if(m_FTUXRequest_StaminaComplete.IsRequestActive)
							m_FTUXRequest_StaminaComplete.CompleteRequest();

					}));
					break;
			}
		}
		
		m_ActiveUICard.RefreshDisplay();
		m_TweenGroupController.Reset(0);
	}
	
	/// <summary>
	/// A null card is ignored. A card with uses left refreshes the stamina bar of every boost card
	/// under the stamina list and is shown at full alpha; otherwise it is dimmed to 0.5.
	/// </summary>
	private void RefreshStaminaBoostOnUIConsumableCard(UIConsumableCard lUIConsumableCard)
	{
		if(lUIConsumableCard != null)
		{
			if(lUIConsumableCard.Consumable != null && lUIConsumableCard.Consumable.UsesCount > 0)
			{
				UIConsumableCard[] staminaBoosts = m_StaminaList.GetComponentsInChildren<UIConsumableCard>();
				for(int i = 0; i < staminaBoosts.Length; ++i)
				{
					staminaBoosts[i].RefreshStaminaBar();
				}
				lUIConsumableCard.TweenContainer.GetComponent<UIWidget>().alpha = 1;
			}
			else
			{
				lUIConsumableCard.TweenContainer.GetComponent<UIWidget>().alpha = 0.5f;
			}
		}
	}
	
	private void PopulateConsumableLists(bool lGiveFreeConsumable = false)
	{
		// During the stamina tutorial, a bronze tutorial boost is added to the inventory on each
		// call, so the player has one to use.
		if(m_FTUXRequest_Stamina.IsSequenceActive)
		{
			ConsumableInventoryItemExtraData tutorialItemData = new ConsumableInventoryItemExtraData();
			ConsumableData tutorialData = new ConsumableData(1,
									ConsumableData.eType.STAMINA_BOOST, 
									ConsumableData.eLevel.BRONZE, 
									5, 
									"Tutorial Stamina Boost", 
									"Starter Booster for Tutorial",
									"plus_symbol_counters"
									);
			
			SingletonMonoBehaviour<BigDataController>.Instance.PlayerInventory.ConsumableInventory.AddItem(tutorialData, tutorialItemData);
		}
		
		// Destroys in reverse index order, then clears the list.
		for (int i = m_ConsumableObjects.Count; i > 0; --i)
		{
			UnityEngine.Object.Destroy(m_ConsumableObjects[i - 1].gameObject);
		}
		m_ConsumableObjects.Clear();
		
		ConsumableList lConsumableList = SingletonMonoBehaviour<BigDataController>.Instance.PlayerInventory.ConsumableInventory.RetrieveList(ConsumableData.eType.STAMINA_BOOST);
		
		if(lConsumableList != null)
		{
			 //Get consumables of type stamina boost
			List<Consumable> staminaBoosts = lConsumableList.FindAll((Consumable consumable) => 
			{
				return(consumable.Duration >= 0 && consumable.UsesCount > 0);
			});
			 
			if (staminaBoosts.Count > 0)
			{
				// Each boost goes to the slot for its level. A later boost of the same level
				// replaces an earlier one, and levels other than bronze, silver and gold are
				// ignored.
				for (int i = 0; i < staminaBoosts.Count; ++i)
				{
					//Assign boost to appropriate slot
					if(staminaBoosts[i].Data.Level == ConsumableData.eLevel.BRONZE)
					{
						m_BronzeStaminaBoost.SetConsumable(staminaBoosts[i]);
					}
					else if(staminaBoosts[i].Data.Level == ConsumableData.eLevel.SILVER)
					{
						m_SilverStaminaBoost.SetConsumable(staminaBoosts[i]);
					}
					else if(staminaBoosts[i].Data.Level == ConsumableData.eLevel.GOLD)
					{
						m_GoldStaminaBoost.SetConsumable(staminaBoosts[i]);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the injured animation, caches the localised injury name, shows the heal button and
	/// writes the heal cost. It requires SelectedCard.Injury to be non-null.
	/// </summary>
	public void ShowMedicSection()
	{
		if(m_CharacterMeshAnimator != null)
		{
			m_CharacterMeshAnimator.SetTrigger("IsInjured");
		}	
		
		m_PlayerInjury = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(SelectedCard.Injury.Type);
		
		m_InjuredWaitingMessage.SetActive(false);
		m_InjuredButton.SetActive(true);
		
		int cost = GetCostToHeal(SelectedCard.Injury);
		m_HealCost.text = cost == 0 ? SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Free) : cost.ToString();
	}
	
	private void CompleteHealOnUpgrade(Card.UpgradeStatus lCardUpgradeStatus)
	{
		// Only a CAN_UPGRADE status clears the injury; stamina is then refilled to max and the bar
		// is redrawn.
		if (lCardUpgradeStatus.type == Card.eUpgradeStatusType.CAN_UPGRADE)
		{
			SelectedCard.ApplyInjury(null);
		
			RefreshInjuryRelatedObjects();
		
			UpdateStaminaBar();
		}
	}
	
	private void RefreshInjuryRelatedObjects()
	{
		m_InjuredObject.SetActive(SelectedCard.Injury != null);
		m_InjuredTimer.SetActive(SelectedCard.Injury != null);
		SelectedCard.CurrentStamina = SelectedCard.MaxStamina;
	}
	
	/// <summary>
	/// Finishes a heal. It clears the injury, refills stamina, sends ON_CHANGE_CARD_STATUS to
	/// inventory listeners, shows the healthy particles, re-enables the upgrade button and swaps
	/// the medic panel for the stamina list. With lPlayerAnimTrigger true, the heal animation and
	/// sound are skipped.
	/// </summary>
	public void CompleteHeal(bool lHidingMenu = false, bool lPlayerAnimTrigger = false)
	{
		if(!lPlayerAnimTrigger && m_CharacterMeshAnimator != null)
		{
			// The heal blend is chosen by matching the cached localised injury name against three
			// fixed strings; any other text leaves HealBlend unchanged.
			switch (m_PlayerInjury)
			{
				case "Anterior Cruciate Ligament Tear":
					m_CharacterMeshAnimator.SetFloat("HealBlend", 0);
					break;
				case "Concussion":
					m_CharacterMeshAnimator.SetFloat("HealBlend", 1);
					break;
				case "Stubbed Toe":
					m_CharacterMeshAnimator.SetFloat("HealBlend", 2);
					break;
				default:
					break;
			}
			m_HealNowSound.Play();
			m_CharacterMeshAnimator.SetTrigger("InjuryHeal");
		}
		
		SelectedCard.ApplyInjury(null);
		
		m_InjuredObject.SetActive(SelectedCard.Injury != null);
		m_InjuredTimer.SetActive(SelectedCard.Injury != null);
		
		SelectedCard.CurrentStamina = SelectedCard.MaxStamina;
		
		InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_CHANGE_CARD_STATUS, SelectedCard);
		m_ActiveUICard.RefreshDisplay();

		PlayHealthParticleEffects(true);
		
		m_UpgradeButton.SetActive(true);
		m_UpgradeButtonDisabled = false;
		// Cleared so that HideMenu will not try to finish this heal again.
		m_HealCoroutine = null;
		
		int injuredCount = 0;
		
		for(int i = 0; i < SingletonMonoBehaviour<TeamManagementController>.Instance.ActiveCards.Count; i++)
		{
			if(SingletonMonoBehaviour<TeamManagementController>.Instance.ActiveCards[i].Injury != null)
				injuredCount++;
		}
		
		m_StaminaList.SetActive(true);
		m_MedicSection.SetActive(false);
		
		if(m_FTUXRequest_HealComplete.IsRequestActive)
			m_FTUXRequest_HealComplete.CompleteRequest();
	}
	
	/// <summary>
	/// Closes any remaining injury, then re-reads the upgrade status. If another upgrade is already
	/// possible, the boost previews come back with animated stat bars; otherwise they hide.
	/// RefreshButtons runs last and recomputes the status once more.
	/// </summary>
	public void RefreshAfterUpgrade()
	{
		if(SelectedCard.Injury != null)
		{
			CompleteHeal();
		}
		else
		{
			m_MedicSection.SetActive(false);
            m_StaminaList.SetActive(true);
		}
		
		m_UpgradeButtonDisabled = false;
		SelectedCard.CanUpgrade(ref m_Upgrade);
		if(!SelectedCard.IsAtMaxLevel && SelectedCard.DuplicateCount >= m_Upgrade.duplicatesNeeded)
		{
			ToggleUpgradeLabels(true, true);
		}
		else
		{
			ToggleUpgradeLabels(false);
		}
		RefreshButtons();
	}
	
	public void StartStarFill()
	{
		// Animates the star from its current fill to the new level over m_StarFillDuration, such
		// as 0.6 to 0.8 for a card now at level 4. On arrival it animates the stats and refreshes
		// the buttons, then after m_StarFillDelay it restores the back and upgrade buttons and
		// runs RefreshAfterUpgrade.
		StartCoroutine(FillBar(m_StarDisplay, SelectedCard.Level * STAR_INCREMENT, m_StarFillDuration, () =>
		{
			RefreshPlayerStats(true);
			RefreshButtons();
			StartCoroutine(_DelayAction(m_StarFillDelay, () =>
			{
				m_BackButton.SetActive(true);
				m_UpgradeButton.SetActive(true);
				RefreshAfterUpgrade();
			}));
		}));
		
		m_StarTween.gameObject.SetActive(true);
		m_StarFillParticles.Play();
		// The star marker tween runs along -240..240; a fill of 0.6 maps to 48.
		m_StarTween.from = new Vector3(ConvertRange(0f, 1f, -240f, 240f, m_StarDisplay.fillAmount), 0f, 0f);
		m_StarTween.to = new Vector3(ConvertRange(0f, 1f, -240f, 240f, SelectedCard.Level * STAR_INCREMENT), 0f, 0f);

		m_TweenGroupController.Reset(UPGRADE_EFFECT_TWEEN_GROUP);
		m_TweenGroupController.PlayTweenGroupForward(UPGRADE_EFFECT_TWEEN_GROUP,false,true);
		
		// Refreshes the status for the new level so the duplicate counter shows the next
		// requirement.
		SelectedCard.CanUpgrade(ref m_Upgrade);
		UpdateCardCount();
	}
	
	#endregion
	
	////////////////////////////////////////
	////////////////////////////////////////
	
	#region Button Event Methods

	public void ButtonEvent_HealNowPressed()
	{
		// The waiting message shows and the heal button hides before either path runs.
		m_InjuredWaitingMessage.SetActive(true);
		m_InjuredButton.SetActive(false);
		
		// A free heal completes locally and logs a zero-cost metric. A paid heal asks the server
		// for a full heal and continues in ProcessHealResponse.
		if(GetCostToHeal(SelectedCard.Injury) == 0)
		{
			FenmevoMetrics.Instance.LogCardHealSuccess(SelectedCard, 0, true);
			
			ApplyHealResponse();
		}
		else
		{
			new LogEventRequest_HealPlayer()
			.Set_CardId(SelectedCard.CardDataID)
			.Set_CardTier((int)(SelectedCard.Tier))
			.Set_PayForFullHeal(1)
			.Set_AppVersion(BigDataUtils.GetCurrentAppVersion())
			.Send((GameSparks.Api.Responses.LogEventResponse response) => 
			{
				ProcessHealResponse(response);
			});
		}
	}
	
	/// <summary>
	/// Handles the heal reply. Errors restore the heal button and show a timeout or failure
	/// message. Otherwise CanHeal true heals the card, CanHeal false opens the purchase popup for
	/// CostToHeal, and missing values are only logged.
	/// </summary>
	private void ProcessHealResponse(LogEventResponse lResponse)
	{
		m_InjuredWaitingMessage.SetActive(false);
		
		if(lResponse.HasErrors)
		{
			Debug.LogError("[CardInfoScreen]::ButtonEvent_HealNowPressed - Server returned errors." + lResponse.Errors.JSON);
			
			FenmevoMetrics.Instance.LogCardHealFail(SelectedCard, "Server error: " + lResponse.Errors.JSON);
			
			m_InjuredButton.SetActive(true);
			
			CheckUpgradeOrHealResponseDataForServerFailure(lResponse.JSONString);
		}
		else
		{
			// Wallet and inventory are updated from ScriptData before CanHeal is read, so
			// server-side balances are reflected whichever way the heal goes.
			SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.UpdateCurrency(lResponse.ScriptData);
			SingletonMonoBehaviour<GSInventoryManager>.Instance.UpdateInventory(lResponse.ScriptData);
			
			if(lResponse.ScriptData.ContainsKey("CanHeal"))
			{
				bool? canHealCardFromInjury = lResponse.ScriptData.GetBoolean("CanHeal");
				if(canHealCardFromInjury.HasValue)
				{
					int? costToHeal = lResponse.ScriptData.GetInt("CostToHeal");
					
					if(canHealCardFromInjury.Value)
					{
						if(costToHeal.HasValue)
						{
							// The success metric is logged only when the server also returned a
							// cost.
							FenmevoMetrics.Instance.LogCardHealSuccess(SelectedCard, costToHeal.Value, false);
						}
						
						ApplyHealResponse();
					}
					else
					{
						Currency premiumCurrency = SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.PREMIUM);
						
						if(costToHeal.HasValue)
						{
							SingletonMonoBehaviour<UI>.Instance.GetScreen<AdditionalPurchasePopup>().ShowMenu("Cash", costToHeal.Value);
						}
						else
						{
							Debug.LogError("[CardInfoScreen]::ButtonEvent_HealNowPressed - Server did not return *HealCost* for cardId: " + SelectedCard.CardDataID+ " clubId: "+ SelectedCard.ClubDataID + " Does the card need healing?");
						}
					}
				}
				else
				{
					Debug.LogError("[CardInfoScreen]::ButtonEvent_HealNowPressed - Server did not return *CanHeal* for cardId: " + SelectedCard.CardDataID + " clubId: "+ SelectedCard.ClubDataID+ " Does the card need healing?");
				}
			}
		}
	}
	
	/// <summary>
	/// Starts the heal animation. It blocks upgrades, picks the heal blend, triggers InjuryHeal,
	/// plays the heal particles, reverses the medic tween and animates stamina to full. m_IsHealing
	/// keeps LateUpdate from refreshing the injury text until the animation ends and CompleteHeal
	/// runs.
	/// </summary>
	private void ApplyHealResponse()
	{
		m_UpgradeButtonDisabled = true;

		m_IsHealing = true;
		
		if(m_CharacterMeshAnimator != null)
		{
			switch (m_PlayerInjury)
			{
				case "Anterior Cruciate Ligament Tear":
					m_CharacterMeshAnimator.SetFloat("HealBlend", 0);
					break;
				case "Concussion":
					m_CharacterMeshAnimator.SetFloat("HealBlend", 1);
					break;
				case "Stubbed Toe":
					m_CharacterMeshAnimator.SetFloat("HealBlend", 2);
					break;
				default:
					break;
			}
		}
		
		if(m_CharacterMeshAnimator != null)
		{
			m_CharacterMeshAnimator.SetTrigger("InjuryHeal");
		}
		
		if(m_PlayerParticleSystem != null)
			m_PlayerParticleSystem.Play();

		if(m_SmokeHealParticleSytem != null)
			m_SmokeHealParticleSytem.Play();
		
		m_TweenGroupController.PlayTweenGroupReverse(MEDIC_TWEEN_GROUP, false, true);
		
		// Stored so that HideMenu can stop it and finish the heal at once.
		m_HealCoroutine = StartCoroutine(m_StaminaBar.AnimateToValue(1f, UpdateStaminaTextCallback, () => 
		{
			m_IsHealing = false;
			CompleteHeal();
		}));
	}
	
	private void UpdateStaminaTextCallback(float lProgress)
	{
		// Shows the animated progress against max stamina: max 80 at progress 0.5 reads "40 / 80".
		m_StaminaBarLabel.text = string.Format("{0} / {1}", Mathf.RoundToInt(SelectedCard.MaxStamina * lProgress), Mathf.RoundToInt(SelectedCard.MaxStamina));
	}
	
	public void ButtonEvent_UpgradePressed()
	{
		if(m_UpgradeButtonDisabled || SelectedCard == null)
			return;
		
		// Missing duplicates or max level gives only the fail sound and animation.
		if(!m_CanAffordDuplicates || SelectedCard.IsAtMaxLevel)
		{
			m_NoUpgradeButtonSFX.Play();
			if(m_CharacterMeshAnimator != null)
			{
				m_CharacterMeshAnimator.SetTrigger("UpgradeFail");
			}	
		}
		else
		{
			SelectedCard.CanUpgrade(ref m_Upgrade);
			
			// m_CanUpgrade was set by the last RefreshButtons or ToggleUpgradeLabels, not by the
			// CanUpgrade call just above.
			if(m_CanUpgrade)
			{
				m_UpgradeWaitingMessage.SetActive(true);
			
				m_UpgradeButtonDisabled = true;
			
				// All controls are hidden until the server answers, so nothing else can change the
				// card in the meantime.
				m_MedicSection.SetActive(false);
				m_StaminaList.SetActive(false);
				m_BackButton.SetActive(false);
				m_UpgradeButton.SetActive(false);
				
				SelectedCard.TryUpgrade(ref m_Upgrade, (bool lSucess, string lResponseJson) => 
				{
					m_UpgradeWaitingMessage.SetActive(false);
					if(lSucess)
					{
						// A successful upgrade also clears any injury and refills stamina.
						CompleteHealOnUpgrade(m_Upgrade);
					
						m_UpgradeParticleFX.Play();
					
						m_TweenGroupController.Reset(UPGRADE_TWEEN_GROUP);
						m_TweenGroupController.PlayTweenGroupForward(UPGRADE_TWEEN_GROUP, false, true);
					
						// The star is set back to the previous level, so StartStarFill animates
						// from there up to the new level.
						m_StarDisplay.fillAmount = (SelectedCard.Level - 1) * STAR_INCREMENT;
					
						m_PositionStats = SingletonMonoBehaviour<TeamManagementController>.Instance.GetPositionalStatsManager(SelectedCard.Position, SelectedCard.Tier);
						m_CardUpgradeStats = m_PositionStats.RetrievePuckStats(SelectedCard.Level);
						
						if(m_CharacterMeshAnimator != null)
						{
							m_CharacterMeshAnimator.SetTrigger("Upgrade");
						}
					
						m_UpgradeSound.Play();
					}
					else
					{
						// On failure, the error message shows and every control hidden above comes
						// back.
						CheckUpgradeOrHealResponseDataForServerFailure(lResponseJson);
						m_UpgradeButtonDisabled = false;
						m_MedicSection.SetActive(true);
						m_StaminaList.SetActive(true);
						m_BackButton.SetActive(true);
						m_UpgradeButton.SetActive(true);	
					}
				});
			}
			else
			{
				// Below level 15, a coin shortfall opens the coin purchase popup for the full soft
				// cost; at 15 or above nothing happens.
				if(SelectedCard.Level < 15)
				{
					SingletonMonoBehaviour<UI>.Instance.GetScreen<AdditionalPurchasePopup>().ShowMenu("Coin", m_Upgrade.softCurrencyNeeded);
				}
			}
		}
	}
	
	/// <summary>
	/// Opens only from the closed state, so repeated presses do not replay the tween.
	/// </summary>
	public void ButtonEvent_OpenStaminaDrawer()
	{
		if(m_StaminaDrawerOpen == false)
		{
			m_StaminaDrawerOpen = true;
			m_TweenGroupController.PlayTweenGroupForward(STAMINA_DRAWER_TWEEN_GROUP, false, true);
		}
	}
	
	/// <summary>
	/// Closes only from the open state, reversing the same drawer tween group.
	/// </summary>
	public void ButtonEvent_CloseStaminaDrawer()
	{
		if(m_StaminaDrawerOpen == true)
		{
			m_StaminaDrawerOpen = false;
			m_TweenGroupController.PlayTweenGroupReverse(STAMINA_DRAWER_TWEEN_GROUP, false, true);	
		}
	}
	
	#endregion
	
	////////////////////////////////////////
	////////////////////////////////////////
	
	#region Event Handlers
	private void CheckUpgradeOrHealResponseDataForServerFailure(string lResponseJson)
	{	
		// A case-insensitive search for timeout in the raw reply selects the timed-out message. A
		// null, empty or any other reply gets the generic failure.
		if(!string.IsNullOrEmpty(lResponseJson) && lResponseJson.IndexOf("timeout", StringComparison.OrdinalIgnoreCase) >= 0)
		{
			SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FailedMessage(string.Empty, GSStore.eStoreStatus.TimedOut);
		}
		else
		{
			SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FailedMessage(string.Empty, GSStore.eStoreStatus.Failed);
		}		
		
	}
	#endregion

	/// <summary>
	/// Raised by the card when its injury heals; ignored while this screen is not active.
	/// </summary>
	private void Event_OnCardUpdateHealFromInjury()
	{
		if (IsScreenActive == true)
		{
			CompleteHeal();
		}
	}
	
	////////////////////////////////////////
	////////////////////////////////////////
	
	// Handles the play of the particle effects when injured
	public void PlayHealthParticleEffects(bool lShow)
	{
		// Employ 'if' statements as this method should be able to be called sporadically and not break the game!
			
		if(m_ParticleObj != null)
			m_ParticleObj.SetActive(lShow);
	}
	
	public void ResetColour(UILabel lLabel)
	{
		lLabel.color = Color.white;
	}
	
	/// <summary>
	/// Linear map from one range to another with no clamping. ConvertRange(0, 1, 24, 460, 0.5)
	/// gives 242, and values outside the old range extrapolate.
	/// </summary>
	public float ConvertRange(float lOldMin, float lOldMax, float lNewMin, float lNewMax, float lValue)
	{
		float lOldRange = (lOldMax - lOldMin);
		float lNewRange = (lNewMax - lNewMin);
		return (((lValue - lOldMin) * lNewRange) / lOldRange) + lNewMin;
	}
	
	/// <summary>
	/// Raises the fill by one unit per second until it reaches lValue (capped at 1), then snaps
	/// exactly to it. A target below the current fill snaps down without animating.
	/// </summary>
	private IEnumerator FillBar(UISprite lSprite, float lValue)
	{
		if(lValue > 1)
		{
			lValue = 1;
		}
		while(lSprite.fillAmount < lValue)
		{
			lSprite.fillAmount += Time.deltaTime;
			yield return null;
		}
		
		lSprite.fillAmount = lValue;
	}
	
	/// <summary>
	/// Linear fill from the starting fill to lValue over lDuration seconds. The last step can carry
	/// t past lDuration, so the fill is set to lValue before the callback runs.
	/// </summary>
	private IEnumerator FillBar(UISprite lSprite, float lValue, float lDuration, Action lOnComplete)
	{
		float t = 0;
		float lStartValue = lSprite.fillAmount;
	
		while(t < lDuration)
		{
			t += Time.deltaTime;
			lSprite.fillAmount = ConvertRange(0, lDuration, lStartValue, lValue, t);
			yield return null;
		}
		
		lSprite.fillAmount = lValue;
		
		if(lOnComplete != null)
			lOnComplete();
	}
	
	/// <summary>
	/// Progress-bar form of the one-unit-per-second fill, capped at 1, with a completion callback.
	/// </summary>
	private IEnumerator FillBar(UIProgressBar lProgressBar, float lValue, Action lOnComplete)
	{
		if(lValue > 1)
		{
			lValue = 1;
		}
		while(lProgressBar.value < lValue)
		{
			lProgressBar.value += Time.deltaTime;
			yield return null;
		}
		
		lProgressBar.value = lValue;
		
		if(lOnComplete != null)
			lOnComplete();
	}
	
	/// <summary>
	/// Scales the starting fill down toward zero over about one second, then calls lOnComplete.
	/// </summary>
	private IEnumerator EmptyBar(UISprite lProgressBar, Action lOnComplete)
	{
		float value = 1.0f;
		float orginalBarValue = lProgressBar.fillAmount;
		while (value > 0.0f)
		{
			value -= Time.deltaTime;
			lProgressBar.fillAmount = orginalBarValue * value;
			yield return null;
		}
		
		if(lOnComplete != null)
			lOnComplete();
	}
	
	private IEnumerator EmptyBarWidth(UISprite lSprite, float lStartValue, Action lOnComplete)
	{
		float value = 1.0f;
		// Width shrinks from 460 times lStartValue toward 24 pixels over about one second, the
		// same pixel range UpdateInjuryText uses.
		float maxWidth = 460f * lStartValue;
		
		while(value > 0f)
		{
			value -= Time.deltaTime;
			lSprite.width = (int)Mathf.Lerp(24, maxWidth, value);
			yield return null;
		}
		
		if(lOnComplete != null)
			lOnComplete();
	}

	private IEnumerator _DelayAction(float lDelay, Action lAction)
	{
		// Waits lDelay seconds when it is positive; otherwise lAction runs in the same frame the
		// coroutine starts.
		if (lDelay > 0.0f)
			yield return new WaitForSeconds(lDelay);

		if(lAction != null)
			lAction();
	}
	
}
