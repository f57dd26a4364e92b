/*
 * Shows a popup that offers one premium player card for purchase or free collection.
 * ShowPurchaseMenu stores the card, store item and close callback, and fills four stat labels from
 * positional stats at the card's level. It then spawns a card display under the anchor, chooses
 * between the buy, collect and watch-ad buttons from the contract type, cost and ad availability,
 * and finally enlarges the stat tied to the card's position. The close callback carries the
 * outcome: true after the buy button or a completed ad, false when the menu closes. The buy and ad
 * paths null it after reporting true, so a later CloseMenu does not also report false.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class PremiumContractInfoPopup : UIPopup
{
    [Header("- Title Labels -")]
    [SerializeField] private UILabel m_IncreasedAbilityLabel;
    [SerializeField] private UILabel m_AbilityLabel;
    [SerializeField] private UILabel m_WaitingLabel;

    [Header("- Stats -")]
    [SerializeField] [FormerlySerializedAs("m_PowerLabel")] private UILabel m_ShotPowerLabel;
    [SerializeField] [FormerlySerializedAs("m_PowerFill")] private UISprite m_ShotPowerFill;
    [SerializeField] UILabel m_DefenceLabel;
    [SerializeField] UISprite m_DefenceFill;
    [SerializeField] [FormerlySerializedAs("m_StaminaLabel")] private UILabel m_FitnessLabel;
    [SerializeField] [FormerlySerializedAs("m_StaminaFill")] private UISprite m_FitnessFill;
    [SerializeField] [FormerlySerializedAs("m_TackleLabel")] private UILabel m_NudgePowerLabel;
    [SerializeField] [FormerlySerializedAs("m_TackleFill")] private UISprite m_NudgePowerFill;

    [Header("- Buttons -")]
    [SerializeField] private GameObject m_BuyButton;
    [SerializeField] private GameObject m_CancelButton;
    /// <summary>
    /// Its ClickOutsideWindowDisabled flag is switched on by ShowWaitingText(true), so the popup
    /// cannot be dismissed by a click outside it while a purchase is pending.
    /// </summary>
    [SerializeField] TweenedPopupMarker m_TweenedPopupMarkern;
    [SerializeField] private UILabel m_BuyLabel;
    [SerializeField] private GameObject m_WatchAdButton;

    [Header("Premium Prefab")]
    [SerializeField] private GameObject m_CardAnchor;
    [SerializeField] UIPlayerCardClean m_PremiumCard;
    [SerializeField] TweenGroupController m_TweenController;

    private GSStore.StoreItem m_Item;
    /// <summary>
    /// Gets true from ButtonEvent_BuyPlayer or a successful ADCallback and false from CloseMenu;
    /// the true paths set it to null so the outcome is reported once.
    /// </summary>
    private System.Action<bool> m_OnClose;

    private StatsManager m_PositionStats;
    private LevelStats m_CardLevelStats;

    private Card m_Card;

    /// <summary>
    /// Stat labels use the regular size; the one stat that matches the card's position is raised to
    /// the increased size in ShowPurchaseMenu.
    /// </summary>
    private const int m_REGULARFONTSIZE = 40;
    private const int m_INCREASEDFONTSIZE = 55;
    /// <summary>
    /// The same placement key is passed to the availability check and to ShowAd, so both refer to
    /// one ad slot.
    /// </summary>
    private const string m_ADID_PREMIUMCONTRACT = "PremiumContract";

    //--------------------------------------------------------------------
    protected override string m_ScreenName => "PremiumContractInfoInner";

    //--------------------------------------------------------------------
    public void ShowPurchaseMenu(GSStore.StoreItem lStoreItem, System.Action<bool> lCloseCallback, Card lPremiumCard)
    {
        // Tween group 1 plays forward here and is played in reverse by CloseMenu.
        m_TweenController.PlayTweenGroupForward(1);

        m_Card = lPremiumCard;

        m_OnClose = lCloseCallback;
        m_Item = lStoreItem;
        // This re-enables the buy, cancel and ad buttons, so it must run before the contract
        // branches below, which then hide whichever of buy or ad does not apply.
        ShowWaitingText(false);
        // FillStatLabels resets every stat to regular size with its fill hidden. It has to run
        // before the position switch, or the switch's highlight would be overwritten.
        FillStatLabels();

        // A new display is created on every call; HideMenu and HideMenuWithoutCallback destroy it
        // by clearing the anchor's children.
        UIPlayerCardClean lCardDisplay = Instantiate(m_PremiumCard);
        lCardDisplay.Init(m_Card);
        lCardDisplay.ShowPrice(true);
     

        Generic.ObjectAttach(lCardDisplay.transform, m_CardAnchor.transform);

        // The contract type is stored as a string, so it is compared with the enum value's name;
        // this kind is always collected with the buy button and never offers an ad.
        if (m_Card.ContractType == UIPlayerCardClean.eContractType.FTUX_Use.ToString())
        {
            m_BuyLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Collect);
            m_WatchAdButton.SetActive(false);
            m_BuyButton.SetActive(true);
        }
        else if (lStoreItem.Cost == 0)
        {
            m_BuyLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Collect);
            m_WatchAdButton.SetActive(SingletonMonoBehaviour<FenmevoAdsManager>.Instance.AdvertAvailable(m_ADID_PREMIUMCONTRACT));
            m_BuyButton.SetActive(!SingletonMonoBehaviour<FenmevoAdsManager>.Instance.AdvertAvailable(m_ADID_PREMIUMCONTRACT));
        }
        else
        {
            m_BuyLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Buy);
            m_WatchAdButton.SetActive(false);
            m_BuyButton.SetActive(true);
        } 

        // GK and DF both enlarge Defence, MF enlarges nudge power and ST enlarges shot power. Any
        // other position leaves the title labels as they were and highlights no stat.
        switch (lPremiumCard.Position)
        {
            case "GK":
                m_IncreasedAbilityLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Defender_Ability);
                m_AbilityLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Defence);
                m_AbilityLabel.color = UI.Instance.GeneralPalette.GetColour("Goalkeeper");
                m_DefenceLabel.fontSize = m_INCREASEDFONTSIZE;
                m_DefenceFill.enabled = true;

                break;
            case "DF":
                m_IncreasedAbilityLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Defender_Ability);
                m_AbilityLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Defence);
                m_AbilityLabel.color = UI.Instance.GeneralPalette.GetColour("Defender");
                m_DefenceLabel.fontSize = m_INCREASEDFONTSIZE;
                m_DefenceFill.enabled = true;

                break;
            case "MF":
                m_IncreasedAbilityLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Midfielder_Ability);
                m_AbilityLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Agility);
                m_AbilityLabel.color = UI.Instance.GeneralPalette.GetColour("Midfielder");
                m_NudgePowerLabel.fontSize = m_INCREASEDFONTSIZE;
                m_NudgePowerFill.enabled = true;

                break;
            case "ST":
                m_IncreasedAbilityLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Striker_Ability);
                m_AbilityLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Attack);
                m_AbilityLabel.color = UI.Instance.GeneralPalette.GetColour("Striker");
                m_ShotPowerLabel.fontSize = m_INCREASEDFONTSIZE;
                m_ShotPowerFill.enabled = true;

                break;
        }

        ShowMenu();
    }

    private void FillStatLabels()
    {
        // The stats manager is chosen by position and tier, and RetrievePuckStats gives the stats
        // at the card's level with factor 1f. Each value is cast to int, so 47.9 shows as "47".
        // The nudge power label shows the Skill stat.
        m_PositionStats = TeamManagementController.Instance.GetPositionalStatsManager(m_Card.Position, m_Card.Tier);
        m_CardLevelStats = m_PositionStats.RetrievePuckStats(m_Card.Level, 1f);

        m_ShotPowerLabel.text = ((int)m_CardLevelStats.Attack).ToString();
        m_DefenceLabel.text = ((int)m_CardLevelStats.Defence).ToString();
        m_NudgePowerLabel.text = ((int)m_CardLevelStats.Skill).ToString();
        m_FitnessLabel.text = ((int)m_CardLevelStats.Fitness).ToString();

        m_ShotPowerLabel.fontSize = m_REGULARFONTSIZE;
        m_DefenceLabel.fontSize = m_REGULARFONTSIZE;
        m_NudgePowerLabel.fontSize = m_REGULARFONTSIZE;
        m_FitnessLabel.fontSize = m_REGULARFONTSIZE;

        m_ShotPowerFill.enabled = false;
        m_DefenceFill.enabled = false;
        m_FitnessFill.enabled = false;
        m_NudgePowerFill.enabled = false;
    }

    //--------------------------------------------------------------------

    public void ShowWaitingText(bool lIsWaiting)
    {
        // While waiting, buy, cancel and ad are hidden and the waiting label is shown. Calling it
        // with false shows the ad button again whatever its earlier state was.
        m_BuyButton.SetActive(!lIsWaiting);
        m_CancelButton.SetActive(!lIsWaiting);
        m_WaitingLabel.gameObject.SetActive(lIsWaiting);
        m_TweenedPopupMarkern.ClickOutsideWindowDisabled = lIsWaiting;

        m_WatchAdButton.SetActive(!lIsWaiting);
    }

    //--------------------------------------------------------------------
    public override void HideMenu()
    {
        // Only the spawned card display is destroyed here; the base HideMenu is not called, unlike
        // in HideMenuWithoutCallback.
        Generic.DestroyChildren(m_CardAnchor);
    }

    //--------------------------------------------------------------------
    public override void CloseMenu()
    {
        // The callback reports false only if a buy or a completed ad has not already consumed it.
        if (m_OnClose != null)
        {
            m_OnClose(false);
        }

        m_TweenController.PlayTweenGroupReverse(1);
        base.CloseMenu();
    }

    //--------------------------------------------------------------------
    public void HideMenuWithoutCallback()
    {
        // Closes the popup without running the close callback: it destroys the card display, then
        // calls the base hide directly.
        Generic.DestroyChildren(m_CardAnchor);

        base.HideMenu();
    }

    //--------------------------------------------------------------------
    public void ButtonEvent_BuyPlayer()
    {
        // Reports true and clears the callback, but does not close the popup itself.
        if (m_OnClose != null)
        {
            m_OnClose(true);
            m_OnClose = null;
        }
    }

    //--------------------------------------------------------------------
    public void ButtonEvent_WatchAd()
    {
        // ShowAd returns whether the ad started. Only then is BlockRestart set, and ADCallback
        // clears it again.
        if (SingletonMonoBehaviour<FenmevoAdsManager>.Instance.ShowAd(m_ADID_PREMIUMCONTRACT, this.ADCallback))
        {
            Debug.Log("UIAdvertButton::Showing");
            SuspensionController.Instance.BlockRestart = true;
        }
        else
        {
            Debug.LogWarning("UIAdvertButton::Showing Failed");
        }
    }

    /// <summary>
    /// BlockRestart is cleared on both outcomes. On success, the ad button is hidden and true is
    /// reported once. On failure, the callback is kept, so the popup can still be bought or closed.
    /// </summary>
    void ADCallback(bool lSuccess, int lFreePackId, int lSoftCurrencyReward, int lHardCurrencyReward, GameSparks.Core.GSData lData = null)
    {
        SuspensionController.Instance.BlockRestart = false;
        if (lSuccess)
        {
            m_WatchAdButton.SetActive(false);
            if (m_OnClose != null)
            {
                m_OnClose(true);
                m_OnClose = null;
            }
            Debug.Log("UIAdvertButton::Complete");
        }
        else
        {
            Debug.LogWarning("UIAdvertButton::Complete Failed");
        }
    }
}
