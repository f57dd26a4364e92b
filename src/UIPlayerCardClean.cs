/*
 * Drives one card widget. Init stores the Card and hides the widget when the card is null or its
 * CardDataID is zero or less. Otherwise Reset puts the optional parts back to a neutral state,
 * then the name, portrait, position, stars, shield, premium and injury views are filled, followed
 * by the stamina and duplicate bars. Premium contract cards get price and duration text by
 * contract type, a per-frame countdown in Update, and a purchase flow through a confirmation popup
 * and the store manager. Presses and completed purchases are reported through static events shared
 * by every card instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPlayerCardClean : MonoBehaviour
{
    private static event System.Action<UIPlayerCardClean> m_OnCardPressed;

    public static event System.Action<UIPlayerCardClean> OnCardPressed
    {
        // Removing the handler before adding it keeps a delegate registered at most once, so
        // subscribing twice doesn't make it fire twice per press. Removing a handler that isn't
        // registered does nothing.
        add { m_OnCardPressed -= value; m_OnCardPressed += value; }
        remove { m_OnCardPressed -= value; }
    }

    private static event System.Action<UIPlayerCardClean> m_OnCardBought;

    public static event System.Action<UIPlayerCardClean> OnCardBought
    {
        add { m_OnCardBought -= value; m_OnCardBought += value; }
        remove { m_OnCardBought -= value; }
    }

    /// <summary>
    /// Card.ContractType is a string, so these names are compared through ToString in Update and
    /// CardPressedPremium, and RefreshPremium and SetExpiryTime switch on the same names as
    /// literals. Renaming a member changes those matches.
    /// </summary>
    public enum eContractType
    {
        FTUX_Use,
        Daily_Free,
        Soft_Currency,
        Hard_Currency,
        Team_Link,
    }


    #region Player Info
    [Header("- Player Info -")]
    [SerializeField]
    protected UILabel[] m_NameLabels;
    [SerializeField]
    protected UITexture[] m_PortraitImages;
    [SerializeField]
    private UIProgressBar m_StaminaBar;
    [SerializeField]
    protected UIStarLevelDisplay m_StarLevelDisplay;
    #endregion

    #region Position Info
    [Header("- Position Info -")]
    [SerializeField]
    private GameObject m_PositionRoot;
    [SerializeField]
    private UILabel m_PositionLabel;
    #endregion

    #region Duplicate Info
    [Header("- Duplicate Info -")]
    [SerializeField]
    private UIProgressBar m_DuplicateBar;
    [SerializeField]
    protected UISprite m_DuplicateBarFillSprite;
    [SerializeField]
    protected UISprite m_DuplicateBarArrow;
    [SerializeField]
    private UILabel m_DuplicateLabel;
    #endregion

    #region Locked Info
    [Header("- Locked Info -")]
    [SerializeField]
    protected GameObject m_LockedRoot;
    [SerializeField]
    private UILabel m_LocaledLeagueLabel;
    /// <summary>
    /// Replaces the shield's lower gradient while the card is shown locked, overriding the tier
    /// colour set by RefreshShield.
    /// </summary>
    [SerializeField]
    private Color m_LocaledColor;
    #endregion

    #region Premium Info
    [Header("- Premium -")]
    [SerializeField]
    private GameObject m_PremiumRoot;
    [SerializeField]
    private GameObject m_PremiumCost;
    [SerializeField]
    private UILabel m_PriceLabel;
    [SerializeField]
    private UITable m_PriceTable;
    [SerializeField]
    private UISprite m_CurrencySprite;

    [SerializeField]
    private UILabel m_DurationLabel;

    [SerializeField]
    private UISprite m_TeamSprite;
    [SerializeField]
    private UISprite m_TeamBadge;

    private string m_CurrencyType;
    /// <summary>
    /// CardPressedPremium lower-cases this to build the store short code
    /// premium_contract_{currency}. Only the Hard_Currency branch of RefreshPremium assigns it, and
    /// Reset doesn't clear it, so other contract types keep whatever value it already held.
    /// </summary>
    private CurrencyData.eType m_CurrencyData;

    /// <summary>
    /// Daily_Free contracts run for 15 minutes, while soft and hard currency contracts and refills
    /// run for 60. The same spans set both the label text and PremiumDuration in SetExpiryTime and
    /// PurchaseRefill.
    /// </summary>
    private TimeSpan DailyFreeTime = new TimeSpan(0, 15, 0);
    private TimeSpan SoftHardTime = new TimeSpan(0, 60, 0);

    private PremiumContractInfoPopup m_ConfirmPopup;

    /// <summary>
    /// Set through ShowPrice. While true, a press starts CardPressedPremium instead of raising
    /// OnCardPressed, and Update stops updating the countdown.
    /// </summary>
    private bool m_PurchaseCard = false;
    #endregion

    #region Injury Info
    [Header("- Injury -")]
    [SerializeField]
    private GameObject m_InjuryRoot;

    #endregion

    #region Display Options
    [Header("Display Options")]
    [SerializeField]
    private GameObject m_NewRoot;
    [SerializeField]
    private UISprite m_ShieldSprite;
    [SerializeField]
    private UIShaker m_ShakeTween;
    #endregion

    /// <summary>
    /// Holds the last non-null card given to Init. Passing null hides the widget but leaves the
    /// previous card here.
    /// </summary>
    public Card GetCard { get; private set; }

    public bool IsLocked
    {
        get
        {
            // Mirrors the lock overlay's active state as ShowLocked sets it, and reads false when
            // no overlay is assigned.
            if (m_LockedRoot != null)
            {
                return m_LockedRoot.activeSelf;
            }

            return false;
        }
    }

    //GENERAL DISPLAY==============================================================================

    public void Init(Card lCard)
    {
        if (lCard != null)
        {
            GetCard = lCard;
            // A card with CardDataID of zero or less counts as empty. The widget is hidden, but
            // the card is still stored and RefreshGameObjectName names the object from it.
            if (lCard.CardDataID > 0)
            {
                // Reset must come first because it shows stars, duplicates and stamina again and
                // hides the new badge, lock and premium parts. Without it, a reused widget would
                // keep the previous card's state before RefreshDisplayNormalState hides parts for
                // this card.
                Reset();

                RefreshDisplayNormalState();

                RefreshDisplay();
                SetActiveGameObject(this.gameObject, true);
            }
            else
            {
                SetActiveGameObject(this.gameObject, false);
            }
        }
        else
        {
            SetActiveGameObject(this.gameObject, false);
        }
        RefreshGameObjectName();
    }

    public void RefreshDisplay()
    {
        // Can be called again after Init to update stamina, duplicates and injury without
        // reloading the portrait or labels.
        if (GetCard != null && GetCard.CardDataID > 0)
        {
            RefreshStaminaBar();
            RefreshDuplicateBar();
            RefreshInjury();

            SetActiveGameObject(this.gameObject, true);
        }
        else
        {
            SetActiveGameObject(this.gameObject, false);
        }
        RefreshGameObjectName();
    }

    private void RefreshDisplayNormalState()
    {
        // Only non-premium cards show the new badge, and ShowNew also hides the stars while the
        // badge is visible.
        ShowNew(GetCard.IsNew && !GetCard.IsPremiumCard);

        RefreshPremium();

        RefreshNameLabel();
        RefreshPortraitImage();
        RefreshPositionLabel();
        RefreshStarLevelDisplay();
        RefreshShield();

        RefreshInjury();
    }

    private void Reset()
    {
        ShowNew(false);
        ShowLocked(false, false);
        ShowDuplicates(true);
        ShowStamina(true);
        ShowStars(true);
        SetActiveGameObject(m_PremiumRoot, false);
    }

    private void RefreshPremium()
    {
        // A premium card hides the new badge, duplicate bar and stamina bar, and shows the premium
        // section.
        if (GetCard.IsPremiumCard)
        {
            ShowNew(false);
            ShowDuplicates(false);
            ShowStamina(false);

            SetActiveGameObject(m_PremiumRoot, true);
            // A contract type that matches none of the names falls to default, which sets a fixed
            // cost of 100 with the coin sprite.
            switch (GetCard.ContractType)
            {
                case "FTUX_Use":
                    // A cost of 0 makes CardPressedPremium look up the premium_contract_free store
                    // item instead of a currency-based one.
                    GetCard.PremiumCost = 0;
                    SetPriceLabel(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Free));
                    SetActiveGameObject(m_CurrencySprite, false);
                    // SetPriceLabel hides the duration label, so the duration has to be set after
                    // the price to stay visible.
                    SetDurationLabel(string.Format("+1 {0}", SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.MatchDay)));
                    RepositionPriceTable();
                    break;
                case "Daily_Free":
                    GetCard.PremiumCost = 0;
                    SetPriceLabel(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Free));
                    SetActiveGameObject(m_CurrencySprite, false);
                    SetDurationLabel(UI.GetPrettyTimeString(DailyFreeTime));

                    // While the daily free card is available, showing it moves the player's next
                    // free reward time to four hours after current UTC and sends
                    // ON_MISC_PLAYER_DATA_CHANGE so listeners update.
                    if (PremiumCardOfferUtility.IsDailyFreeCardAvailable())
                    {
                        PlayerData playerData = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData;
                        playerData.NextFreePremiumRewardTime = GSTime.Convert(SingletonMonoBehaviour<GameController>.Instance.UtcNow.Add(new TimeSpan(4, 0, 0)));
                        InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_MISC_PLAYER_DATA_CHANGE, null);
                    }

                    RepositionPriceTable();

                    break;
                case "Soft_Currency":
                    StoreCost("premium_contract_soft");

                    SetDurationLabel(UI.GetPrettyTimeString(SoftHardTime));
                    if (m_CurrencySprite != null)
                    {
                        SingletonMonoBehaviour<UI>.Instance.SetSpriteWithAspect(m_CurrencySprite, "SingleCoin", UI.eSpriteAspectMode.PreserveHeight);
                        SetActiveGameObject(m_CurrencySprite, true);
                    }
                    break;
                case "Hard_Currency":
                    StoreCost("premium_contract_premium");
                    // Lower-cased, PREMIUM gives premium_contract_premium, the same item priced by
                    // StoreCost above.
                    m_CurrencyData = CurrencyData.eType.PREMIUM;
                    m_CurrencyType = "Cash";

                    SetDurationLabel(UI.GetPrettyTimeString(SoftHardTime));
                    if (m_CurrencySprite != null)
                    {
                        SingletonMonoBehaviour<UI>.Instance.SetSpriteWithAspect(m_CurrencySprite, "CashIcon", UI.eSpriteAspectMode.PreserveHeight);
                        SetActiveGameObject(m_CurrencySprite, true);
                    }
                    break;

                case "Team_Link":
                    SetPriceLabel(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Buy));

                    // For team-linked cards, the store item's short code is the club's asset
                    // bundle name, and the team sprite takes the club atlas when the team lookup
                    // finds the club.
                    if (GetCard.ClubData != null)
                    {
                        StoreCost(GetCard.ClubData.AssetBundleName);
                        BriviRix.Team team = ZenveVio.Singleton<BriviRix.TeamLookupController>.Instance[GetCard.ClubData.ID];
                        if (team != null)
                        {
                            m_TeamSprite.atlas = team.ClubAtlas;
                        }
                    }

                    if (m_TeamBadge != null)
                    {
                        m_TeamBadge.spriteName = UIBadgeDisplay.GetBadgeAssetName(GetCard.ClubData.LogoName);
                    }
                    break;

                default:
                    GetCard.PremiumCost = 100;

                    SetPriceLabel(GetCard.PremiumCost.ToString());
                    if (m_CurrencySprite != null)
                    {
                        SingletonMonoBehaviour<UI>.Instance.SetSpriteWithAspect(m_CurrencySprite, "SingleCoin", UI.eSpriteAspectMode.PreserveHeight);
                        SetActiveGameObject(m_CurrencySprite, true);
                    }
                    break;
            }
        }
        else
        {
            // A non-premium card has no contract timer, so its duration label is hidden.
            SetActiveGameObject(m_DurationLabel, false);
        }
    }

    private void RefreshGameObjectName()
    {
        if (name != null)
        {
            if (GetCard != null)
            {
                // Names follow a fixed pattern: "Unknown" when the card has no data, "Contract_"
                // plus the display name for premium cards, "Player_" plus the display name
                // otherwise, and "NULL_CARD" when no card was ever set.
                if (GetCard.Data == null)
                {
                    name = "Unknown";
                }
                else if (GetCard.IsPremiumCard)
                {
                    name = "Contract_" + GetCard.Data.DisplayName;
                }
                else
                {
                    name = "Player_" + GetCard.Data.DisplayName;
                }
            }
            else
            {
                name = "NULL_CARD";
            }
        }
    }

    private void RefreshNameLabel()
    {
        if (m_NameLabels != null)
        {
            for (int i = 0; i < m_NameLabels.Length; ++i)
            {
                if (m_NameLabels[i] != null)
                {
                    m_NameLabels[i].text = GetCard.Data.DisplayName;
                }
            }
        }
    }

    private void RefreshPortraitImage()
    {
        // Loads the portrait texture once from the club's asset bundle and assigns it to every
        // assigned image. The white tint clears any colour left from earlier use.
        if (m_PortraitImages != null && m_PortraitImages.Length > 0)
        {
            UnityEngine.Color portraitColour = UnityEngine.Color.white;
            GameAssetBundleSystem.AssetProvider assets = SingletonMonoBehaviour<GameAssetBundleSystem>.Instance.GetAssetProvider();
            UnityEngine.Texture portaitImage = assets.LoadAsset<UnityEngine.Texture>(GetCard.ClubData.AssetBundleName, GetCard.PortaitAssetName);
            if (m_PortraitImages != null && m_PortraitImages.Length > 0)
            {
                for (int i = 0; i < m_PortraitImages.Length; ++i)
                {
                    if (m_PortraitImages[i] != null)
                    {
                        m_PortraitImages[i].mainTexture = portaitImage;
                        m_PortraitImages[i].color = portraitColour;
                    }
                }
            }
        }
    }

    private void RefreshPositionLabel()
    {
        if (m_PositionLabel != null)
        {
            // The card's position string maps to a short localisation key and a palette colour
            // name.
            FootballPositionUtils.Position position = FootballPositionUtils.GetPosition(GetCard.Data.Position);
            m_PositionLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(position.shortNameKey);
            m_PositionLabel.color = SingletonMonoBehaviour<UI>.Instance.GeneralPalette.GetColour(position.colour);
        }
    }

    private void RefreshStaminaBar()
    {
        if (m_StaminaBar != null)
        {
            m_StaminaBar.value = GetCard.CurrentStamina / GetCard.MaxStamina;
            // The stamina bar must have a UIProgressColourizer in its hierarchy, because the
            // result is used without a null check; it is found while the bar is hidden too (a
            // locked card's).
            UIProgressColourizer colourizer = m_StaminaBar.gameObject.GetComponentInChildren<UIProgressColourizer>(true);
            colourizer.Refresh(m_StaminaBar.value);
        }
    }

    private void RefreshDuplicateBar()
    {
        if (m_DuplicateBar != null)
        {
            if (!GetCard.IsPremiumCard)
            {
                // At max level the bar is full, the label shows the localised max-level text, and
                // the upgrade arrow is hidden.
                if (GetCard.IsAtMaxLevel)
                {
                    m_DuplicateBar.value = 1f;
                    m_DuplicateLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.MaxLevel);
                    m_DuplicateBarArrow.gameObject.SetActive(false);
                }
                else
                {
                    Card.UpgradeStatus readinessResults = new Card.UpgradeStatus();
                    // CanUpgrade fills readinessResults by reference, and only duplicatesNeeded is
                    // used here. For example, 3 duplicates with 10 needed gives a bar value of 0.3
                    // and the label "3/10".
                    GetCard.CanUpgrade(ref readinessResults);

                    m_DuplicateBar.value = ((float)GetCard.DuplicateCount / (float)readinessResults.duplicatesNeeded);
                    m_DuplicateLabel.text = string.Format(@"{0}/{1}", GetCard.DuplicateCount, readinessResults.duplicatesNeeded);
                    m_DuplicateBarArrow.gameObject.SetActive(true);
                }
            }
            else
            {
                ShowDuplicates(false);
            }
        }
    }

    private void RefreshStarLevelDisplay()
    {
        if (m_StarLevelDisplay != null)
        {
            m_StarLevelDisplay.SetLevel(GetCard.Level, false, GetCard.IsPremiumCard);
        }
    }

    private void RefreshShield()
    {
        if (m_ShieldSprite != null)
        {
            // The tier's string form names the palette colour for the shield's lower gradient.
            m_ShieldSprite.gradientBottom = SingletonMonoBehaviour<UI>.Instance.GeneralPalette.GetColour(GetCard.Tier.ToString());
        }
    }

    private void RefreshInjury()
    {
        SetActiveGameObject(m_InjuryRoot, GetCard.Injury != null);
    }

    //PREMIUM CARD FUNCTIONS =================================================================================
    public void Update()
    {
        // The countdown runs only for premium cards that aren't offered for purchase, that have a
        // duration label, and whose parent isn't named PremiumGrid. The check reads
        // transform.parent, so the widget needs a parent.
        if (GetCard != null && GetCard.IsPremiumCard && !m_PurchaseCard && m_DurationLabel != null && transform.parent.name != "PremiumGrid")
        {
            // FTUX contracts have no timer, so their label keeps the "+1" match-day text.
            if (GetCard.ContractType != eContractType.FTUX_Use.ToString())
            {
                //Duration
                var timeRemaining = GSTime.Convert(GetCard.PremiumDuration) - SingletonMonoBehaviour<GameController>.Instance.UtcNow;
                // The remaining time is PremiumDuration minus current UTC. Once it reaches zero
                // the label is hidden on each frame instead of being rewritten; before that, a
                // 90-second remainder is formatted by UI.GetPrettyTimeString.
                if (timeRemaining.TotalSeconds <= 0)
                {
                    DisplayAsExpired(true);
                }
                else
                {
                    m_DurationLabel.text = UI.GetPrettyTimeString(timeRemaining);
                }
            }
        }
    }

    private void SetPriceLabel(string lPrice)
    {
        // Showing a price hides the duration label. The FTUX and Daily_Free branches call
        // SetDurationLabel afterwards to show it again.
        SetActiveGameObject(m_DurationLabel, false);
        if (m_PriceLabel != null)
        {
            m_PriceLabel.text = lPrice;
        }
    }

    private void SetDurationLabel(string lDuration)
    {
        if (m_DurationLabel != null)
        {
            m_DurationLabel.text = lDuration;
            // Setting a duration also reactivates the label, which undoes an earlier SetPriceLabel
            // or expiry.
            SetActiveGameObject(m_DurationLabel, true);
        }
    }
    //DISPLAY=========================================================================

    public void ShowNew(bool lShow)
    {
        // The new badge and the stars are never shown together.
        SetActiveGameObject(m_NewRoot, lShow);
        ShowStars(!lShow);
    }

    public void ShowStamina(bool lShow)
    {
        SetActiveGameObject(m_StaminaBar, lShow);
    }

    public void ShowDuplicates(bool lShow)
    {
        SetActiveGameObject(m_DuplicateBar, lShow);
    }

    public void ShowPosition(bool lShow)
    {
        SetActiveGameObject(m_PositionRoot, lShow);
    }

    public void ShowName(bool lShow)
    {
        if (m_NameLabels != null)
        {
            for (int i = 0; i < m_NameLabels.Length; ++i)
            {
                SetActiveGameObject(m_NameLabels[i], lShow);
            }
        }
    }

    public void ShowLocked(bool lShow, bool lShowLabel)
    {
        SetActiveGameObject(m_LockedRoot, lShow);

        // When locking, the label shows the localised name of the league at the card's
        // UnlockLevel, or is hidden if no league matches. Duplicates and stamina are hidden and
        // the shield takes m_LocaledColor. Unlocking only brings the stars back; Reset is what
        // shows the bars again.
        if (lShow)
        {
            if (lShowLabel && m_LocaledLeagueLabel != null)
            {
                LeagueConfig config = LeagueConfigUtility.GetLeagueFromIndex(GetCard.Data.UnlockLevel);
                if (config != null)
                {
                    m_LocaledLeagueLabel.text = config.LocalisedName;
                }
                else
                {
                    lShowLabel = false;
                }
            }
            ShowDuplicates(false);
            ShowStamina(false);
            if (m_ShieldSprite != null)
            {
                m_ShieldSprite.gradientBottom = m_LocaledColor;
            }
        }

        SetActiveGameObject(m_LocaledLeagueLabel, lShowLabel);
        ShowStars(!lShow);
    }

    public void ShowStars(bool lShow)
    {
        SetActiveGameObject(m_StarLevelDisplay, lShow);
    }

    public void ShowPrice(bool lShow)
    {
        // Switches purchase mode. While it is on, presses open the purchase flow and Update leaves
        // the countdown alone.
        m_PurchaseCard = lShow;
        SetActiveGameObject(m_PremiumCost, lShow);
    }

    public void DisplayAsExpired(bool lIsExpired)
    {
        SetActiveGameObject(m_DurationLabel, !lIsExpired);
    }

    public void SetShaking(bool lShake)
    {
        if (m_ShakeTween != null)
        {
            // Stopping disables the tween and resets the rotation to identity, so the card doesn't
            // stay tilted mid-shake.
            if (!lShake)
            {
                m_ShakeTween.enabled = false;
                m_ShakeTween.transform.localRotation = Quaternion.identity;
            }
            else
            {
                m_ShakeTween.PlayForward();
            }
        }
    }

    public bool SpaceLeftOnTeam()
    {
        // Returns true as soon as any active card is non-premium, and false when the list is empty
        // or every active card is premium.
        List<Card> activeCards = new List<Card>();
        SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.GetActiveCards(ref activeCards);

        for (int i = 0; i < activeCards.Count; ++i)
        {
            if (!activeCards[i].IsPremiumCard)
            {
                return true;
            }
        }
        return false;
    }

    public void ButtonEvent_CardPressed()
    {
        // In purchase mode the press goes to the purchase flow, and listeners of OnCardPressed
        // aren't notified.
        if (m_PurchaseCard)
        {
            CardPressedPremium();
        }
        else if (m_OnCardPressed != null)
        {
            m_OnCardPressed(this);
        }
    }

    private void SetActiveGameObject(MonoBehaviour lMonoBehaviour, bool lActive)
    {
        // Skips unassigned references and toggles the component's whole GameObject rather than
        // just the component.
        if (lMonoBehaviour != null)
        {
            SetActiveGameObject(lMonoBehaviour.gameObject, lActive);
        }
    }

    private void SetActiveGameObject(GameObject lGameObject, bool lActive)
    {
        if (lGameObject != null)
        {
            lGameObject.SetActive(lActive);
        }
    }

    private void CardPressedPremium()
    {
        // Does nothing when no active card is non-premium or no card has been set.
        if (!SpaceLeftOnTeam() || GetCard == null)
        {
            return;
        }


        if (GetCard.ContractType == eContractType.Team_Link.ToString())
        {
            // Team-linked cards open the team purchase popup with the club ID and the store item
            // named by the club's asset bundle.
            SingletonMonoBehaviour<UI>.Instance.GetScreen<PremiumTeamPurchasePopup>().ShowMenu(GetCard.ClubData.ID, "team", SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FindItem(GetCard.ClubData.AssetBundleName));
        }
        else
        {
            // For example, a Hard_Currency card gives premium_contract_premium, while an FTUX or
            // Daily_Free card, both priced at 0, gives premium_contract_free.
            string currency = m_CurrencyData.ToString().ToLower();
            if (GetCard.PremiumCost == 0)
            {
                currency = "free";
            }

            GSStore.StoreItem item = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FindItem(string.Format("premium_contract_{0}", currency));

            m_ConfirmPopup = SingletonMonoBehaviour<UI>.Instance.GetScreen<PremiumContractInfoPopup>();
            // On confirm, the wallet balance for the item's currency is checked locally. With
            // enough funds, the popup shows waiting text and Purchase is called; otherwise
            // PurchaseCallback reports insufficient funds without calling Purchase. Cancelling
            // only drops the popup reference.
            m_ConfirmPopup.ShowPurchaseMenu(item, (bool lPurchase) =>
            {
                if (lPurchase)
                {
                    Currency currencyData = SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.GetCurrency(item.CurrencyShortCode);

                    if (currencyData.CurrentAmount >= item.Cost)
                    {
                        m_ConfirmPopup.ShowWaitingText(true);
                        SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.Purchase(item, 1, PurchaseCallback, "team");
                    }
                    else
                    {
                        PurchaseCallback(item.ShortCode, GSStore.eStoreStatus.InsufficentFunds, null);
                    }
                }
                else
                {
                    CleanUpPurchase();
                }
            }, GetCard);
        }
    }

    private void StoreCost(string lShortCode)
    {
        // The label first shows the localised Buy text. When DisplayCost's callback runs, the
        // label takes the display cost and the card records the item cost. If no store item
        // matches the short code, neither the label nor the cost is changed.
        GSStore.StoreItem storeItem = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FindItem(lShortCode);
        if (storeItem != null)
        {
            m_PriceLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Buy);
            storeItem.DisplayCost((string lDisplayCost) =>
            {
                m_PriceLabel.text = lDisplayCost;
                GetCard.PremiumCost = storeItem.Cost;
            });
        }
    }

    private void SetExpiryTime()
    {
        // Restarts the contract timer from current UTC for the Daily_Free, Soft_Currency and
        // Hard_Currency types. FTUX only relabels, and other types leave the label and duration as
        // they were. Either way, the label is shown again afterwards.
        switch (GetCard.ContractType)
        {
            case "FTUX_Use":
                m_DurationLabel.text = string.Format("+1 {0}", SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.MatchDay));
                break;
            case "Daily_Free":
                GetCard.PremiumDuration = GSTime.Convert(SingletonMonoBehaviour<GameController>.Instance.UtcNow.Add(DailyFreeTime));
                m_DurationLabel.text = UI.GetPrettyTimeString(DailyFreeTime);
                break;
            case "Soft_Currency":
                GetCard.PremiumDuration = GSTime.Convert(SingletonMonoBehaviour<GameController>.Instance.UtcNow.Add(SoftHardTime));
                m_DurationLabel.text = UI.GetPrettyTimeString(SoftHardTime);
                break;
            case "Hard_Currency":
                GetCard.PremiumDuration = GSTime.Convert(SingletonMonoBehaviour<GameController>.Instance.UtcNow.Add(SoftHardTime));
                m_DurationLabel.text = UI.GetPrettyTimeString(SoftHardTime);
                break;
        }

        DisplayAsExpired(false);
    }

    public void PurchaseRefill(bool lPurchase, System.Action<bool> lCallback)
    {
        // Buys the premium_contract_refill item to reset the card's duration to 60 minutes from
        // now. lCallback receives true on success and false on a failed purchase or insufficient
        // funds.
        GSStore.StoreItem item = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FindItem(string.Format("premium_contract_refill"));

        if (lPurchase)
        {
            Currency currency = SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.GetCurrency(item.CurrencyShortCode);
            if (currency.CurrentAmount >= item.Cost)
            {
                // BlockRestart is set before the store call. PurchaseCallback clears it, but the
                // success path of this lambda doesn't call PurchaseCallback.
                SingletonMonoBehaviour<SuspensionController>.Instance.BlockRestart = true;
                SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.Purchase(item, 1, (string lItemID, GSStore.eStoreStatus lPurchaseStatus, GameSparks.Core.GSData lAdditionalData) =>
                    {
                        if (lPurchaseStatus == GSStore.eStoreStatus.Success)
                        {
                            GetCard.PremiumDuration = GSTime.Convert(SingletonMonoBehaviour<GameController>.Instance.UtcNow.Add(SoftHardTime));
                            m_DurationLabel.text = UI.GetPrettyTimeString(SoftHardTime);

                            if (lCallback != null)
                            {
                                lCallback(true);
                            }
                        }
                        else
                        {
                            if (lCallback != null)
                            {
                                lCallback(false);
                            }

                            SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FailedMessage(lItemID, lPurchaseStatus);
                            PremiumCardOfferUtility.IsSwapping = false;
                        }
                    }, "team");
            }
            else
            {
                if (lCallback != null)
                {
                    lCallback(false);
                }
                // Reuses PurchaseCallback to close the popup, clear BlockRestart and show the
                // insufficient-funds message.
                PurchaseCallback(item.ShortCode, GSStore.eStoreStatus.InsufficentFunds);
            }
        }
        else
        {
            CleanUpPurchase();
        }
    }

    private void PurchaseCallback(string lItemID, GSStore.eStoreStatus lPurchaseStatus, GameSparks.Core.GSData lAdditionalData = null)
    {
        // Shared completion for a store purchase and for a local insufficient-funds result. It
        // closes the popup without firing its callback and clears the popup reference and
        // BlockRestart. On success it hides the price, starts the expiry timer and raises
        // OnCardBought; on failure it shows the store's failure message. IsSwapping is set to true
        // first and goes back to false only on failure.
        if (m_ConfirmPopup)
        {
            m_ConfirmPopup.HideMenuWithoutCallback();
        }
        PremiumCardOfferUtility.IsSwapping = true;

        CleanUpPurchase();
        SingletonMonoBehaviour<SuspensionController>.Instance.BlockRestart = false;
        
        GSStore.StoreItem item = SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FindItem(lItemID);
        if (lPurchaseStatus == GSStore.eStoreStatus.Success)
        {
            ShowPrice(false);
            SetExpiryTime();
            m_OnCardBought(this);
        }
        else
        {
            SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.FailedMessage(lItemID, lPurchaseStatus);
            PremiumCardOfferUtility.IsSwapping = false;
        }
    }

    private void CleanUpPurchase()
    {
        m_ConfirmPopup = null;
    }

    private void RepositionPriceTable()
    {
        if (m_PriceTable != null)
        {
            // Enabling the table and repositioning it lays out the price row again after the
            // currency sprite is hidden for free contracts.
            m_PriceTable.enabled = true;
            m_PriceTable.Reposition();
        }
    }
}
