/*
 * Runs a step-by-step pack-opening reveal. A pack's results, whether computed, passed in or
 * restored, become an ordered list of opening tasks: consumables, then cards, then premium
 * currency, then soft currency. Each tap either finishes the current task's reveal or moves on to
 * the next task. Tasks call back into the screen to spawn a card or consumable tile, fill the
 * name, position, rarity and count labels, and play reveal tweens and delayed sounds. When the
 * CARD_REVEAL tween group ends, a coroutine counts the duplicate or wallet figure up from its
 * pre-opening value and then marks the task complete. After the last task, a tap fires the
 * completion callbacks and hides the screen, which clears the saved results and the spawned tile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PackOpeningScreen : UIScreen
{
    /// <summary>
    /// Static hook raised when the player dismisses the last task, after the per-call completion
    /// callback.
    /// </summary>
    public static Action OnFinishOpening;

    /// <summary>
    /// Tween group names, matched by string in OnTweenGroupComplete and passed to the tween
    /// controller to reset or play.
    /// </summary>
    private const string CARD_REVEAL = "CardReveal";
    private const string SUMMARY_SHIFT = "SummaryShift";
    private const string PACK_REVEAL = "PackReveal";
    private const string PACK_BOUNCE = "PackBounce";
    private const string NO_MORE_ITEMS = "NoMoreItems";

    protected override string m_ScreenName { get { return "PackOpeningScreenInner"; } }

    [Header("General")]
    [SerializeField]
    private TweenGroupController m_TweenController;
    [SerializeField]
    private FTUXRequest m_FTUXRequest_FirstRunComplete;

    [Header("Sounds")]

    [SerializeField][Tooltip("Audio played when card is first shot up from the pack display.")]
    private IxmeZa.FFSoundMarker m_CardTriggerSound;
    [SerializeField][Tooltip("Audio played when card is revealed / spun around.")]
    private IxmeZa.FFSoundMarker m_OpenSound1;
    [SerializeField][Tooltip("Audio played when the title and number of the card are revealed.")]
    private IxmeZa.FFSoundMarker m_OpenSound2;
    [SerializeField][Tooltip("Audio played when card is revealed to be a new card, replaces use of OpenSound1")]
    private IxmeZa.FFSoundMarker m_NewCardSound1;
    [SerializeField][Tooltip("Audio played when card is revealed to be a new card, replaces use of OpenSound2")]
    private IxmeZa.FFSoundMarker m_NewCardSound2;
    [SerializeField][Tooltip("Audio played as the screen transitions into the summary section.")]
    private IxmeZa.FFSoundMarker m_SummarySound;
    [SerializeField][Tooltip("Delay on playing OpenSound1, timed from when the card is ejected from the pack.")]
    private float m_PrimarySoundDelay;
    [SerializeField][Tooltip("Delay following primary sound delay, timed between the card spin and the title/count reveal.")]
    private float m_SecondarySoundDelay;


    [Header("Content Display")]
    [SerializeField]
    private GameObject m_NewTeamDisplay;

    [SerializeField]
    private UICardPackCard m_PackCard;

    [SerializeField]
    private Transform m_CardTweenAnchor;

    [SerializeField][Tooltip("Label used to show count of an item during the initial opening tasks")]
    private UILabel m_LootCountLabel;
    [SerializeField][Tooltip("Label for showing item/player name during intial opening tasks.")]
    private UILabel m_BigNameLabel;

    [SerializeField]
    private UILabel m_PositionLabel;
    [SerializeField]
    private UILabel m_ShortPositionLabel;
    [SerializeField]
    private UILabel m_RarityLabel;
    [SerializeField]
    private UIProgressBar m_DuplicateProgressBar;
    [SerializeField]
    private UILabel m_DuplicateLabel;
    [SerializeField]
    private UISprite m_CoinsSprite;
    [SerializeField]
    private UISprite m_ArrowSprite;
    [SerializeField]
    private GameObject m_ShineObject;
    [SerializeField]
    private UISprite m_ProgressSprite;
    [SerializeField]
    private UILabel m_LeagueLabel;

    [SerializeField]
    private UISprite[] m_GlowSprites;

    [SerializeField]
    private GameObject m_GlowParticles;

    [SerializeField]
    private GameObject m_PlayerCardPrefab;

    [SerializeField]
    private GameObject m_ConsumableCardPrefab;


    [Header("Adverts")]
    [SerializeField]
    private string m_AdvertId;

    [SerializeField]
    private GameObject m_AdBannerRoot;

    [SerializeField]
    private int m_AdvertTweenGroup;

    /// <summary>
    /// Tasks in reveal order, rebuilt by Prepare for each opening and filled by GenerateTasks.
    /// </summary>
    List<OpeningTask> m_Tasks;

    /// <summary>
    /// Runs from -1, set just before the first NextTask, up to m_Tasks.Count, which means every
    /// task has been shown.
    /// </summary>
    int m_TaskIndex;
    Action m_OnComplete;

    /// <summary>
    /// The tile currently attached under m_CardTweenAnchor; AdvertCallback reads its consumable
    /// display component.
    /// </summary>
    GameObject m_CurrentCardDisplay;

    /// <summary>
    /// True after Prepare, so the first TriggerRevealTweens plays only the pack intro; the end of
    /// PACK_REVEAL at task 0 then calls it again to reveal the first item.
    /// </summary>
    bool m_PackReveal 	= false;

    UITierValueUtility.eTier m_PackTier = UITierValueUtility.eTier.Bronze;

    /// <summary>
    /// Set by UpdateCardDuplicateLabels for card tasks; when non-null, the end of CARD_REVEAL
    /// animates the duplicate count. It is cleared when the count finishes, when a tap stops it, or
    /// when a consumable is shown.
    /// </summary>
    Card m_Card;
    /// <summary>
    /// Chooses the wallet count-up path in OnTweenGroupComplete; currency displays set it true,
    /// item displays set it false.
    /// </summary>
    bool m_IsCurrencyLoot = false;

    /// <summary>
    /// Start value of the count-up: the card's duplicates or the wallet amount minus this task's
    /// amount, clamped at 0.
    /// </summary>
    int m_PreOpeningAmount = 0;

    /// <summary>
    /// The running count-up; a tap stops it so its completion callback cannot act on the next task.
    /// </summary>
    Coroutine m_CountingCoroutine;
    /// <summary>
    /// Non-null while the open sounds are still pending; the tap handler uses this to play them at
    /// once when the reveal is skipped.
    /// </summary>
    Coroutine m_DelayedAudioRoutine;

    CurrencyData.eType m_CurrencyType;

    /// <summary>
    /// Reset by Prepare and set only when the pack gave soft currency and its type is eligible;
    /// ShowAdvertBanner reads it.
    /// </summary>
    bool m_ShowAdBanner = false;

    /// <summary>
    /// At most one tile exists at a time, because each Get*Tile call destroys both of these before
    /// it instantiates.
    /// </summary>
    GameObject m_PlayerCard;
    GameObject m_ConsumableCard;

    /// <summary>
    /// Write-only helper that does nothing when the big name label is not assigned.
    /// </summary>
    string BigNameLabel
    {
        set
        {
            if (m_BigNameLabel != null)
            {
                m_BigNameLabel.text = value;
            }
        }
    }

    /// <summary>
    /// Prepare must run first because it creates the empty task list that GenerateTasks fills. The
    /// remaining-count label starts at "0" until the tasks are generated.
    /// </summary>
    public void ShowWithPack(BoosterPack lLootBox, RewardPackUtility.PackOpeningResults lPreOpenedResults = null, Action lOnComplete = null)
    {
        Prepare(lOnComplete);

        m_PackCard.InitWithPack(lLootBox);
        m_PackCard.OverrideLabel("0");

        // Challenge goal packs always use the Gold tier, whatever tier the pack itself reports.
        if (lLootBox is ChallengeGoalPack)
        {
            SetupPackTier("Gold");
        }
        else
        {
            SetupPackTier(lLootBox.PackTier);
        }

        // Removing the handler before adding it keeps one subscription across repeated shows;
        // otherwise each tween group end would run OnTweenGroupComplete several times.
        m_TweenController.OnTweenGroupFinished -= OnTweenGroupComplete;
		m_TweenController.OnTweenGroupFinished += OnTweenGroupComplete;

        // Supplied results are reused as they are; otherwise the pack is opened here. The results
        // are saved either way, and HideMenu clears them again.
        var lPackContents = lPreOpenedResults == null ? RewardPackUtility.GetPackOpeningResults(lLootBox) : lPreOpenedResults;
        RewardPackUtility.SavePackOpeningResults(lPackContents);
        m_LeagueLabel.text = lPackContents.localizedLeagueName;
        GenerateTasks(lPackContents);

        // The new-team display appears only for starter packs.
        m_NewTeamDisplay.SetActive(lLootBox is StarterPack);

        // These pack types keep the banner flag false, as Prepare left it; any other pack
        // qualifies when it gave soft currency.
        if (!(lLootBox is KingThreePack) && !(lLootBox is KingTwoPack) && !(lLootBox is MagicalCardPack))
        {
            m_ShowAdBanner = lPackContents.softCurrency > 0;
        }

        ShowMenu();
    }
    
    /// <summary>
    /// Rebuilds the screen from results alone, without a pack object. Null results log an error and
    /// leave every field unchanged.
    /// </summary>
    public void ShowWithPackOpeningResults(RewardPackUtility.PackOpeningResults lPackOpenedResults, Action lOnComplete = null)
    {
        if (lPackOpenedResults == null)
        {
            Debug.LogError("[PackOpeningScreen]::ShowWithPackOpeningResults - lPackOpenedResults is null. Cannot continue to show the pack opening screen.");
            return;
        }
        
        Prepare(lOnComplete);

        m_PackCard.InitWithPackOpeningResults(lPackOpenedResults);
        m_PackCard.OverrideLabel("0");

        m_LeagueLabel.text = lPackOpenedResults.localizedLeagueName;

        // packTier must name an eTier member exactly, or Enum.Parse throws; the parsed value
        // drives the King tier check below.
        var lPackTier = (UITierValueUtility.eTier)Enum.Parse(typeof(UITierValueUtility.eTier), lPackOpenedResults.packTier);
        SetupPackTier(lPackOpenedResults.packTier);

        m_TweenController.OnTweenGroupFinished -= OnTweenGroupComplete;
        m_TweenController.OnTweenGroupFinished += OnTweenGroupComplete;
        
        RewardPackUtility.SavePackOpeningResults(lPackOpenedResults);
        GenerateTasks(lPackOpenedResults);
        
        // There is no pack type to test here, so the new-team display is always hidden on this
        // path.
        m_NewTeamDisplay.SetActive(false);
        
        // King tiers never offer the advert banner.
        if (lPackTier != UITierValueUtility.eTier.KingOne && lPackTier != UITierValueUtility.eTier.KingTwo && lPackTier != UITierValueUtility.eTier.KingThree)
        {
            m_ShowAdBanner = lPackOpenedResults.softCurrency > 0;
        }
        
        ShowMenu();
    }

    /// <summary>
    /// Clearing the saved results stops a later show from restoring an opening that has already
    /// finished; the spawned tile is destroyed and the banner hidden.
    /// </summary>
    public override void HideMenu()
    {
    	base.HideMenu();
        RewardPackUtility.SavePackOpeningResults(null);
        ClearCards();

        m_AdBannerRoot.SetActive(false);
    }

    /// <summary>
    /// Parses the tier name, which throws on an unknown name, and pushes the tier to every
    /// ITierSensitive child, including inactive ones.
    /// </summary>
    private void SetupPackTier(string lPackTier)
    {
        m_PackTier = (UITierValueUtility.eTier)Enum.Parse(typeof(UITierValueUtility.eTier), lPackTier);
        ITierSensitive[] lTierSensitives = GetComponentsInChildren<ITierSensitive>(true);
        for (int i = 0; i < lTierSensitives.Length; i++)
        {
            lTierSensitives[i].SetTier(m_PackTier);
        }
    }

    /// <summary>
    /// Resets all per-opening state: callback, task list, index, the pack-reveal flag and the
    /// reveal, summary and no-more-items tweens.
    /// </summary>
    void Prepare(Action lOnComplete = null)
    {
        m_ShowAdBanner = false;
        m_Card = null;

        m_OnComplete = lOnComplete;
        m_TaskIndex = 0;
       
        m_TweenController.Reset(CARD_REVEAL);
        m_TweenController.Reset(SUMMARY_SHIFT);
                
        m_Tasks = new List<OpeningTask>();
        m_PackReveal = true;
        m_AdBannerRoot.SetActive(false);

        m_TweenController.Reset(NO_MORE_ITEMS);
    }

    /// <summary>
    /// The order tasks are added here is the order they are revealed. Currency tasks are added only
    /// for positive amounts, and premium comes before soft.
    /// </summary>
    void GenerateTasks(RewardPackUtility.PackOpeningResults lPackContents)
    {
        if (lPackContents.lootConsumables != null)
        {
            foreach (var lLootConsumable in lPackContents.lootConsumables)
            {
                m_Tasks.Add(new ConsumableOpeningTask(this, lLootConsumable.Key, lLootConsumable.Value));
            }            
        }

        if (lPackContents.lootCards != null)
        {
            // lootCardTiers is read in parallel with the lootCards enumeration, so the nth card
            // takes the nth tier entry; when the tier list is null every card is COMMON.
            int lCounter = 0;
            foreach (var lLootCard in lPackContents.lootCards)
            {
                Card.eTier lCardTier = Card.eTier.COMMON;
                if (lPackContents.lootCardTiers != null)
                {
                    // The cast requires each tier entry's ItemData to be a CardTierItemData.
                    CardTierLootItem.CardTierItemData lCardTierItemData = (CardTierLootItem.CardTierItemData)lPackContents.lootCardTiers[lCounter].ItemData;
                    lCardTier = lCardTierItemData.CardTierLootItem.CardTier;
                }
                m_Tasks.Add(new CardOpeningTask(this, lLootCard.Key, lLootCard.Value, lCardTier));
                lCounter++;
            }
        }

        if (lPackContents.hardCurrency > 0)
        {
            m_Tasks.Add(new CurrencyOpeningTask(this, CurrencyData.eType.PREMIUM, lPackContents.hardCurrency));
        }

        if (lPackContents.softCurrency > 0)
        {
            m_Tasks.Add(new CurrencyOpeningTask(this, CurrencyData.eType.SOFT, lPackContents.softCurrency));
        }
            
        // m_TaskIndex is still 0 here, so five tasks show "4".
        RefreshRemainingLabel();
    }

    /// <summary>
    /// Setting -1 makes NextTask's increment land on task 0. That first StartTask plays the pack
    /// reveal, because m_PackReveal is still true.
    /// </summary>
    public override void ShowMenu_InvokeNextFrame()
    {
        base.ShowMenu_InvokeNextFrame();
        m_TaskIndex = -1;
        NextTask();
    }

    /// <summary>
    /// Destroys both possible tiles and nulls their references, so the Destroy calls are never
    /// repeated on stale objects.
    /// </summary>
    void ClearCards()
    {
        if (m_PlayerCard != null)
        {
            Destroy(m_PlayerCard);
            m_PlayerCard = null;
        }

        if (m_ConsumableCard != null)
        {
            Destroy(m_ConsumableCard);
            m_ConsumableCard = null;
        }
    }

    /// <summary>
    /// The new tile is not parented here; SetCurrentDisplay attaches it to the tween anchor.
    /// </summary>
    UIPlayerCardClean GetPlayerTile()
    {
        ClearCards();

        m_PlayerCard = Instantiate(m_PlayerCardPrefab);

        return m_PlayerCard.GetComponent<UIPlayerCardClean>();
    }

    UILootDisplayConsumable GetConsumableTile()
    {
        ClearCards();

        m_ConsumableCard = Instantiate(m_ConsumableCardPrefab);

        return m_ConsumableCard.GetComponent<UILootDisplayConsumable>();
    }

    /// <summary>
    /// Each task takes two taps. The first tap on an incomplete task jumps its reveal to the end
    /// and completes it; the next tap moves to the following task.
    /// </summary>
    public void ButtonEvent_ScreenPressed()
    {
            if (m_TaskIndex < m_Tasks.Count)
            {
                if (m_Tasks[m_TaskIndex].Complete)
                {
                    // A count-up can still be running after its task has completed. Its callback
                    // completes whichever task m_TaskIndex points to, so it is stopped before
                    // advancing, and m_Card is cleared with it.
                    if(m_CountingCoroutine != null)
                    {
                        StopCoroutine(m_CountingCoroutine);
                        m_CountingCoroutine = null;
                        m_Card = null;
                    }

                    if (m_DelayedAudioRoutine != null)
                    {
                        StopCoroutine(m_DelayedAudioRoutine);
                        m_DelayedAudioRoutine = null;
                    }

                    NextTask();
                }
                else
                {
                    // If the delayed open sounds have not both played, both are played now so that
                    // skipping the reveal does not drop them.
                    if (m_DelayedAudioRoutine != null)
                    {
                        StopCoroutine(m_DelayedAudioRoutine);
                        m_DelayedAudioRoutine = null;
                        m_OpenSound1.Play(null);
                        m_OpenSound2.Play(null);
                    }

                    m_TweenController.SetToEnd(CARD_REVEAL);
                    // Completing the task here snaps the duplicate or wallet labels to their final
                    // values.
                    m_Tasks[m_TaskIndex].CompleteTask();
                }

            }


            // This runs in the same tap that advanced past the end. With 3 tasks, a tap on the
            // completed task 2 moves the index to 3 and finishes here. With no tasks at all, the
            // index is already 0, so the first tap finishes.
            if (m_TaskIndex >= m_Tasks.Count)
            {
                if (m_OnComplete != null)
                {
                    m_OnComplete();
                }

                if (OnFinishOpening != null)
                    OnFinishOpening();

                HideMenu();
            }

        // The glow particles are turned off on every tap, whatever the task state.
        if(m_GlowParticles != null)
        {
            m_GlowParticles.SetActive(false);
        }
    }

    /// <summary>
    /// Starts the next task with its display and refreshes the remaining count. Past the end it
    /// does nothing, and the tap handler then detects completion.
    /// </summary>
    void NextTask()
    {
        m_TaskIndex++;        
        
        if (m_TaskIndex < m_Tasks.Count)
        {
            m_Tasks[m_TaskIndex].StartTask(true);
            RefreshRemainingLabel();
        }
    }

    /// <summary>
    /// Runs every task after the current one without its display and marks each complete, leaving
    /// m_TaskIndex equal to m_Tasks.Count.
    /// </summary>
    void SkipRemaining()
    {
        m_TaskIndex++;

        while (m_TaskIndex < m_Tasks.Count)
        {
            m_Tasks[m_TaskIndex].StartTask(false);
            m_Tasks[m_TaskIndex].CompleteTask();
            m_TaskIndex++;
        }
    }

    /// <summary>
    /// When CARD_REVEAL ends, a card gets a duplicate count-up, currency gets a wallet count-up,
    /// and anything else is completed at once. Each completion checks the index range because the
    /// callback can arrive after the last task has been passed.
    /// </summary>
    void OnTweenGroupComplete(int lGroup, string lGroupName, TweenGroupController.Direction lDirection)
    {
        if (lGroupName.Equals(CARD_REVEAL))
        {
            if (m_Card != null)
            {
                m_CountingCoroutine = StartCoroutine(ShowDuplicatesCount(m_PreOpeningAmount, m_Card.DuplicateCount, m_IsCurrencyLoot, () => 
                {       
                    m_Card = null;
                    if (m_TaskIndex >= 0 && m_TaskIndex < m_Tasks.Count)
                    {
                        m_Tasks[m_TaskIndex].CompleteTask();
                    }
                }));
            }
            else if (m_IsCurrencyLoot)
            {
                // The count runs up to the current wallet amount from m_PreOpeningAmount. For
                // example, a wallet of 1200 after a 200 reward counts from 1000 to 1200. A
                // currency type other than soft or premium leaves the target at 0.
                int lCurrentWalletAmount = 0;
                if (m_CurrencyType == CurrencyData.eType.SOFT)
                {
                    lCurrentWalletAmount = BigDataController.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.SOFT).CurrentAmount;
                }
                else if (m_CurrencyType == CurrencyData.eType.PREMIUM)
                {
                    lCurrentWalletAmount = BigDataController.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.PREMIUM).CurrentAmount;
                }
                m_CountingCoroutine = StartCoroutine(ShowDuplicatesCount(m_PreOpeningAmount, lCurrentWalletAmount, m_IsCurrencyLoot, () =>
                {
                    m_Card = null;
                    if (m_TaskIndex >= 0 && m_TaskIndex < m_Tasks.Count)
                    {
                        m_Tasks[m_TaskIndex].CompleteTask();
                    }
                }));
            }
            else
            {
                if (m_TaskIndex >= 0 && m_TaskIndex < m_Tasks.Count)
                {
                    m_Tasks[m_TaskIndex].CompleteTask();
                }
            }

        }


        // Once the pack intro ends at task 0, m_PackReveal is already false, so this call plays
        // the first item's card reveal.
        if (lGroupName.Equals(PACK_REVEAL) && (m_TaskIndex == 0))
		{
			TriggerRevealTweens();
		}
    }

    void RefreshRemainingLabel()
    {
        // Items still to come after the current one; five tasks at index 1 show "3".
        m_PackCard.OverrideLabel((m_Tasks.Count - m_TaskIndex - 1).ToString());
    }

    /// <summary>
    /// Reuses the player's owned card for this data and tier when there is one; otherwise it builds
    /// an unowned Card. SetCardData is applied in both cases.
    /// </summary>
    Card GetCardFromLootItem(LootItem lItem, Card.eTier lCardTier)
    {
        // try and retrieve existing card from inventory
        var lInventoryExtraData = new CardInventoryItemExtraData { cardTier = lCardTier };
        Card lItemCard = BigDataController.Instance.PlayerInventory.CardInventory.RetrieveItem(lItem.ItemData as CardData, lInventoryExtraData);

        // if not make a new one
        if (lItemCard == null)
        {
            CardData lCardData = lItem.ItemData as CardData;
            lItemCard = new Card(lCardData, lCardTier);
        }

        lItemCard.SetCardData();
        return lItemCard;
    }

    /// <summary>
    /// Only card data is accepted; anything else throws before a tile is created. The tile shows
    /// only the art and the new flag, because this screen's own labels carry the name, position and
    /// count.
    /// </summary>
    void SetLootItemCard(LootItem lItem, int lAmount, bool lIsNew, Card.eTier lCardTier)
    {
        m_IsCurrencyLoot = false;
        
        UIPlayerCardClean lPlayerTile = null;

        if (lItem.ItemData is CardData)
        {
            lPlayerTile = GetPlayerTile();
        }
        else
        {
            throw new Exception("Invalid loot item data, data must be CardData or ConsumableData");
        }

        Card lItemCard = GetCardFromLootItem(lItem, lCardTier);
        
        lPlayerTile.Init(lItemCard);
        lPlayerTile.ShowStamina(false);
        lPlayerTile.ShowDuplicates(false);
        lPlayerTile.ShowPosition(false);
        lPlayerTile.ShowName(false);
        lPlayerTile.ShowNew(lIsNew);
                
        SetCurrentDisplay(lPlayerTile.gameObject, lItem, lItemCard, lAmount);

        // Card items show the duplicate progress bar, and the tile's object name marks whether the
        // card is new.
        if (lItem.ItemData is CardData)
        {
            m_DuplicateProgressBar.gameObject.SetActive(true);
            lPlayerTile.gameObject.name = lIsNew ? "Player_New" : "Player";
        }
        
        TriggerRevealTweens();
    }

    /// <summary>
    /// Accepts only consumable data, throwing otherwise. Clearing m_Card makes the end of
    /// CARD_REVEAL take the immediate-completion branch rather than a duplicate count-up.
    /// </summary>
    void SetLootItemConsumable(LootItem lItem, int lAmount, bool lIsNew)
    {
        m_IsCurrencyLoot = false;

        ILootDisplay lTile = null;

        if (lItem.ItemData is ConsumableData)
        {
            lTile = GetConsumableTile();
        }
        else
        {
            throw new Exception("Invalid loot item data, data must be CardData or ConsumableData");
        }

        lTile.InitAsConsumable(lItem, lAmount);
        lTile.DisplayAsNew(false);
		
        SetCurrentDisplay(lTile.GetGameObject(), lItem, null, lAmount);

        BigNameLabel = MenuFunctionalCommon.GetConsumableLocalisedName(lItem.ItemData as ConsumableData);

        if (lItem.ItemData is ConsumableData)
        {
            m_DuplicateProgressBar.gameObject.SetActive(false);
            m_Card = null;
        }
        
        TriggerRevealTweens();
    }

    /// <summary>
    /// Setting m_IsCurrencyLoot makes the count-up use the soft wallet. The bar is active, but the
    /// currency path holds it at 0.
    /// </summary>
    void SetDisplaySoftCurrency(int lAmount)
    {
        m_DuplicateProgressBar.gameObject.SetActive(true);
        m_IsCurrencyLoot = true;

        var lTile = GetConsumableTile();
        lTile.InitAsCurrency(CurrencyData.eType.SOFT, lAmount, m_PackTier);

        SetCurrentDisplay(lTile.GetGameObject(), null, null, lAmount);
        BigNameLabel = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Coins);

        TriggerRevealTweens();
    }

    /// <summary>
    /// Shows the banner at most once per opening, and only when the flag is set and the ads manager
    /// reports an advert for m_AdvertId.
    /// </summary>
    void ShowAdvertBanner()
    {
        if(!m_AdBannerRoot.activeSelf && m_ShowAdBanner && FenmevoAdsManager.Instance.AdvertAvailable(m_AdvertId))
        {
            m_AdBannerRoot.SetActive(true);
            m_TweenController.PlayTweenGroupForward(m_AdvertTweenGroup, false, true);
        }
    }

    /// <summary>
    /// Same as the soft-currency display, but for premium currency and its localised name.
    /// </summary>
    void SetDisplayHardCurrency(int lAmount)
    {        
        m_DuplicateProgressBar.gameObject.SetActive(true);
        m_IsCurrencyLoot = true;

        var lTile = GetConsumableTile();
        lTile.InitAsCurrency(CurrencyData.eType.PREMIUM, lAmount, m_PackTier);

        SetCurrentDisplay(lTile.GetGameObject(), null, null, lAmount);
        BigNameLabel = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Cash);

        TriggerRevealTweens();
    }

    /// <summary>
    /// The first call in an opening plays only the pack reveal. Later calls play the trigger sound,
    /// restart the delayed open sounds so an earlier item's sounds cannot overlap, and run the card
    /// reveal and pack bounce.
    /// </summary>
    void TriggerRevealTweens()
    {
		if (m_PackReveal)
		{
			m_PackReveal = false;
			m_TweenController.PlayTweenGroupForward(PACK_REVEAL, false, true);
		}
		else
		{
            m_CardTriggerSound.Play(null);
            if(m_DelayedAudioRoutine != null)
            {
                StopCoroutine(m_DelayedAudioRoutine);
            }
            m_DelayedAudioRoutine = StartCoroutine(DelayedAudio(m_PrimarySoundDelay, m_SecondarySoundDelay));
			m_TweenController.PlayTweenGroupForward(CARD_REVEAL, false, true);
			m_TweenController.PlayTweenGroupForward(PACK_BOUNCE, false, true);

            // On the last task, for example index 3 of 4, the no-more-items group also plays.
            if(m_TaskIndex == m_Tasks.Count - 1)
            {
                m_TweenController.PlayTweenGroupForward(NO_MORE_ITEMS, false, true);
            }
		}
    }

    /// <summary>
    /// Attaches the tile under the anchor and fills the position, rarity and count labels. The
    /// short position label is hidden first and shown again only for cards.
    /// </summary>
    void SetCurrentDisplay(GameObject lItem, LootItem lLootItem, Card lCard, int lAmount)
    {
        m_CurrentCardDisplay = lItem.gameObject;
        m_CurrentCardDisplay.SetActive(true);
        Generic.ObjectAttach(m_CurrentCardDisplay.transform, m_CardTweenAnchor);

        m_ShortPositionLabel.gameObject.SetActive(false);

        if (lLootItem != null && lLootItem.ItemData is CardData)
        {
            CardData lData = lLootItem.ItemData as CardData;

            if (m_PositionLabel != null && m_ShortPositionLabel != null)
            {
                m_ShortPositionLabel.gameObject.SetActive(true);
                m_PositionLabel.gameObject.SetActive(true);
                
                // GK, DF, MF and ST map to a localised long and short name and a palette colour.
                // Any other code leaves the labels' previous text and colour.
                switch (lData.Position)
                {
                    case "GK":
                        m_PositionLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Position_Goalkeeper);
                        m_ShortPositionLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Position_Goalkeeper_Short);
                        m_PositionLabel.color = m_ShortPositionLabel.color = SingletonMonoBehaviour<UI>.Instance.GeneralPalette.GetColour("Goalkeeper");
                        SetGlowColor(m_ShortPositionLabel.color);
                        break;
                    case "DF":
                        m_PositionLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Position_Defender);
                        m_ShortPositionLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Position_Defender_Short);
                        m_PositionLabel.color = m_ShortPositionLabel.color = SingletonMonoBehaviour<UI>.Instance.GeneralPalette.GetColour("Defender");
                        SetGlowColor(m_ShortPositionLabel.color);
                        break;
                    case "MF":
                        m_PositionLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Position_Midfielder);
                        m_ShortPositionLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Position_Midfielder_Short);
                        m_PositionLabel.color = m_ShortPositionLabel.color = SingletonMonoBehaviour<UI>.Instance.GeneralPalette.GetColour("Midfielder");
                        SetGlowColor(m_ShortPositionLabel.color);
                        break;
                    case "ST":
                        m_PositionLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Position_Striker);
                        m_ShortPositionLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Position_Striker_Short);
                        m_PositionLabel.color = m_ShortPositionLabel.color = SingletonMonoBehaviour<UI>.Instance.GeneralPalette.GetColour("Striker");
                        SetGlowColor(m_ShortPositionLabel.color);
                        break;
                    default:
                        break;
                }
                
                m_ShortPositionLabel.gameObject.SetActive(true);
            }
        }

        // The rarity colour is set after the position colour, so the glow ends up in the rarity
        // colour for cards.
        if (lCard != null)
        {
            BigNameLabel = lCard.Data.DisplayName;
            if (m_RarityLabel != null)
            {
                // The tier name is lower-cased and then capitalised to build the key; COMMON gives
                // "Rarity_Common", and its palette colour is looked up by "COMMON".
                string lTier = lCard.Tier.ToString().ToLower();
                m_RarityLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation("Rarity_"+lTier.Substring(0, 1).ToUpper() + lTier.Substring(1));
                m_RarityLabel.color = SingletonMonoBehaviour<UI>.Instance.GeneralPalette.GetColour(lCard.Tier.ToString());
                SetGlowColor(m_RarityLabel.color);
            }
        }
        else
        {
            // Anything that is not a card is labelled as an item in white.
            if (m_PositionLabel != null)
            {
                m_PositionLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Item);
                m_PositionLabel.color = Color.white;
            }

            if (lLootItem != null && lLootItem.ItemData is ConsumableData)
            {
                ConsumableData lData = lLootItem.ItemData as ConsumableData;
                
                if (m_RarityLabel != null)
                {
                    // A consumable level is capitalised the same way, but with no prefix on the
                    // localisation key.
                    string lLevel = lData.Level.ToString().ToLower();
                    m_RarityLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(lLevel.Substring(0, 1).ToUpper() + lLevel.Substring(1));
                    m_RarityLabel.color = SingletonMonoBehaviour<UI>.Instance.GeneralPalette.GetColour(lData.Level.ToString());
                    SetGlowColor(m_RarityLabel.color);
                }
            }
            else if (m_RarityLabel != null)
            {
                m_RarityLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Rarity_Common);
                m_RarityLabel.color = Color.white;
                SetGlowColor(m_RarityLabel.color);
            }
                                 
        }

        m_LootCountLabel.gameObject.SetActive(true);
        // An amount of 3 shows "x3".
        m_LootCountLabel.text = string.Format("x{0}", lAmount.ToString());
    }

    /// <summary>
    /// Tints every assigned glow sprite and skips empty slots.
    /// </summary>
    void SetGlowColor(Color lColor)
    {
        for (int i = 0; i < m_GlowSprites.Length; ++i)
        {
            if (m_GlowSprites[i] != null)
            {
                m_GlowSprites[i].color = lColor;
            }
        }
    }
           
    /// <summary>
    /// Runs for 0.5 seconds, moving linearly from start to end, so halfway is at 0.25 seconds. For
    /// start 2, end 6 and 10 needed, at 0.25 seconds the counter is 2+4*0.5 = 4 and the bar is 0.4.
    /// The card path reads m_Card, so m_Card must be set.
    /// </summary>
    IEnumerator ShowDuplicatesCount(int lStartCount, int lEndCount, bool lIsCurrency, Action lAction)
    {
        float lTimer = 0;
        int lDiff = lEndCount - lStartCount;
        int lCounter = lStartCount;
        
        Card.UpgradeStatus lUpgrade = new Card.UpgradeStatus();

        if(!lIsCurrency)
        {
            m_Card.CanUpgrade(ref lUpgrade);
        }

        while (lTimer < 0.5f)
        {
            if(!lIsCurrency)
            {
                // The label shows the counter from the previous frame, so the first frame shows
                // the start value.
                m_DuplicateLabel.text = string.Format("{0} / {1}", lCounter, lUpgrade.duplicatesNeeded);
                m_DuplicateProgressBar.value = (lStartCount + (lDiff * (lTimer * 2f))) / (float)lUpgrade.duplicatesNeeded;
                lTimer += Time.deltaTime;
                lCounter = (int)(lStartCount + (lDiff * (lTimer * 2f)));

                // When the counter passes the number needed, the arrow and bar switch to the blue
                // upgrade sprites.
                if(lCounter > lUpgrade.duplicatesNeeded)
                {
                    m_ArrowSprite.spriteName = "BlueArrow";
                    m_ProgressSprite.spriteName = "BlueUpgradeBar";
                }
            }
            else
            {
                m_DuplicateLabel.text = lCounter.ToString();
                m_DuplicateProgressBar.value = 0;
                lTimer += Time.deltaTime;
                lCounter = (int)(lStartCount + (lDiff * (lTimer * 2f)));
            }

            yield return null;
        }

        // The final values are written exactly after the loop, because frame timing rarely lands
        // on the end value. The callback then runs.
        if (lIsCurrency)
        {
            m_DuplicateLabel.text = lEndCount.ToString();
            m_DuplicateProgressBar.value = 0;
        }
        else
        {
            m_DuplicateLabel.text = string.Format("{0} / {1}", lEndCount, lUpgrade.duplicatesNeeded);
            m_DuplicateProgressBar.value = (float)lEndCount / (float)lUpgrade.duplicatesNeeded;
        }

        if(lAction != null)
        {
            lAction();
        }
    }

    /// <summary>
    /// Primes the labels before the card's reveal, treating DuplicateCount as already including
    /// this pack's copies. DuplicateCount 7, amount 3 and 10 needed give "4 / 10", a bar at 0.4, a
    /// silver arrow and no shine.
    /// </summary>
    public void UpdateCardDuplicateLabels(int lAmount, Card lCard)
	{
        m_Card = lCard;
		Card.UpgradeStatus lUpgrade = new Card.UpgradeStatus();
        lCard.CanUpgrade(ref lUpgrade);

        m_PreOpeningAmount = lCard.DuplicateCount - lAmount;
        if(m_PreOpeningAmount < 0)
        {
            m_PreOpeningAmount = 0;
        }

		m_DuplicateLabel.text = string.Format("{0} / {1}", m_PreOpeningAmount, lUpgrade.duplicatesNeeded);
		m_DuplicateProgressBar.value = (float)m_PreOpeningAmount / (float)lUpgrade.duplicatesNeeded;

        m_CoinsSprite.gameObject.SetActive(false);
        m_ArrowSprite.gameObject.SetActive(true);
        // Blue sprites appear only above the number needed, but the shine already shows at exactly
        // the number needed.
        if ((m_PreOpeningAmount > lUpgrade.duplicatesNeeded))
        {
            m_ProgressSprite.spriteName =  "BlueUpgradeBar";
            m_ArrowSprite.spriteName = "BlueArrow";
        }
        else
        {
            m_ProgressSprite.spriteName = "UpgradeBar";
            m_ArrowSprite.spriteName = "SilverArrow";
        }
        m_ShineObject.SetActive((m_PreOpeningAmount >= lUpgrade.duplicatesNeeded));
	}

    /// <summary>
    /// The pre-opening amount is the wallet minus the reward, clamped at 0, and only soft and
    /// premium set it. The coin or cash icon replaces the arrow and shine.
    /// </summary>
    public void UpdateCurrencyDuplicateLabels(int lAmount, CurrencyData.eType lType)
    {
        m_CurrencyType = lType;

        m_CoinsSprite.gameObject.SetActive(true);

        if (m_CurrencyType == CurrencyData.eType.PREMIUM)
        {
           m_PreOpeningAmount = BigDataController.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.PREMIUM).CurrentAmount - lAmount;
           SingletonMonoBehaviour<UI>.Instance.SetSpriteWithAspect(m_CoinsSprite, "CashIcon", UI.eSpriteAspectMode.None);
        }
        else if (m_CurrencyType == CurrencyData.eType.SOFT)
        {
            m_PreOpeningAmount = BigDataController.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.SOFT).CurrentAmount - lAmount; 
            SingletonMonoBehaviour<UI>.Instance.SetSpriteWithAspect(m_CoinsSprite, "SingleCoin", UI.eSpriteAspectMode.None);
        }

        if(m_PreOpeningAmount < 0)
        {
            m_PreOpeningAmount = 0;
        }

        m_LootCountLabel.text = string.Format("x{0}", lAmount);
        m_DuplicateLabel.text = m_PreOpeningAmount.ToString();
        m_DuplicateProgressBar.value = 0;

        m_ArrowSprite.gameObject.SetActive(false);
        m_ShineObject.SetActive(false);
    }

	/// <summary>
	/// Writes the final labels for a completed task. The card path needs lCard for its upgrade
	/// status.
	/// </summary>
	public void SetDuplicateLabels(bool lIsCurrency, int lEndCount, Card lCard = null)
	{
		if(lIsCurrency)
		{
			m_DuplicateLabel.text = lEndCount.ToString();
			m_DuplicateProgressBar.value = 0;
		}
		else
		{
            Card.UpgradeStatus lUpgrade = new Card.UpgradeStatus();
            lCard.CanUpgrade(ref lUpgrade);

            m_DuplicateLabel.text = string.Format("{0} / {1}", lEndCount, lUpgrade.duplicatesNeeded);
            m_DuplicateProgressBar.value = (float)lEndCount / (float)lUpgrade.duplicatesNeeded;
		}
	}

    /// <summary>
    /// Plays the first open sound after the primary delay and the second after a further secondary
    /// delay. It then clears its handle so the tap handler knows both have played.
    /// </summary>
    IEnumerator DelayedAudio(float lPrimaryDelay, float lSecondaryDelay)
    {
        yield return new WaitForSeconds(lPrimaryDelay);
        m_OpenSound1.Play(null);

        yield return new WaitForSeconds(lSecondaryDelay);
        m_OpenSound2.Play(null);

        m_DelayedAudioRoutine = null;
        Debug.LogWarning("DelayedAudio Complete and nulled.");
    }

    /// <summary>
    /// When no advert is available, a localised message is shown instead of the ad.
    /// </summary>
    public void ButtonEvent_ShowAdvert()
    {
        if(FenmevoAdsManager.Instance.AdvertAvailable(m_AdvertId))
        {
            FenmevoAdsManager.Instance.ShowAd(m_AdvertId, AdvertCallback);
        }
        else
        {
            var lMessage = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Error_NoAdverts);

            GenericMessage lGenericMessage = SingletonMonoBehaviour<UI>.Instance.GetScreen<GenericMessage>();
            lGenericMessage.DisplaySimpleMessage(lMessage, null, null, false, true ,false);
        }
    }

    /// <summary>
    /// On success, hides the banner by reversing its tween group. For a soft-currency tile it
    /// applies the server's new coin total and counts the wallet up by the added coins; a wallet of
    /// 1500 after 300 added counts from 1200 to 1500.
    /// </summary>
    void AdvertCallback(bool lSuccess, int lPackId, int lSoftCurrency, int lHardCurrency, GameSparks.Core.GSData lScriptData = null)
    {
        if(lSuccess)
        {
            m_TweenController.PlayTweenGroupReverse(m_AdvertTweenGroup, false, true);

            // Requires the current tile to carry a consumable display component, which currency
            // tiles have.
            var lUILootDisplayConsumable = m_CurrentCardDisplay.GetComponent<UILootDisplayConsumable>();

            if (lUILootDisplayConsumable.GetCurrencyType() == CurrencyData.eType.SOFT)
            {
                var lNewTotal = lScriptData.GetInt("NewTotal_Coin");
                if (lNewTotal != null)
                {
                    lUILootDisplayConsumable.SetLootCountDisplay(lNewTotal.Value);
                    m_DuplicateLabel.text = BigDataController.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.SOFT).CurrentAmount.ToString();
                    m_LootCountLabel.text = string.Format("x{0}", lNewTotal);
                }

                var lAddition = lScriptData.GetInt("NewAddition_Coin");
                if (lAddition != null)
                {
                    int lCoinCount = BigDataController.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.SOFT).CurrentAmount - lAddition.Value;
                    StartCoroutine(ShowDuplicatesCount(lCoinCount, lCoinCount + lAddition.Value, true, null));
                }
            }
        }
    }

    #region tasks
    /// <summary>
    /// Complete flips to true once, through CompleteTask, and is never reset. StartTask(false) runs
    /// a task without showing it.
    /// </summary>
    private abstract class OpeningTask
    {
        public bool Complete { get; private set; }
        protected PackOpeningScreen Parent { get; private set; }

        public OpeningTask(PackOpeningScreen lParent)
        {
            Complete = false;
            Parent = lParent;
        }

        public abstract void StartTask(bool lWithDisplay);

        public virtual void CompleteTask()
        {
            Complete = true;
        }
    }

    /// <summary>
    /// Checks the inventory when the task is built in GenerateTasks; IsFirstUnlock is true when the
    /// player owns none of this consumable yet.
    /// </summary>
    private class ConsumableOpeningTask : OpeningTask
    {
        int m_Amount;

        public LootItem Loot { get; private set; }
        public bool IsFirstUnlock { get; private set; }

        private Consumable m_LootAsConsumable;

        public ConsumableOpeningTask(PackOpeningScreen lParent, LootItem lLoot, int lAmount) : base(lParent)
        {
            Loot = lLoot;
            m_Amount = lAmount;

            if (Loot.ItemData is ConsumableData)
            {
                var lData = (ConsumableData)Loot.ItemData;
                m_LootAsConsumable = BigDataController.Instance.PlayerInventory.ConsumableInventory.RetrieveItem(lData, null);

                if (m_LootAsConsumable == null)
                {
                    IsFirstUnlock = true;
                }
            }
        }

        /// <summary>
        /// The consumable is always shown as not new. Completion only sets the flag, driven by the
        /// end of CARD_REVEAL or by a tap.
        /// </summary>
        public override void StartTask(bool lWithDisplay)
        {
            if (lWithDisplay)
            {
                Parent.SetLootItemConsumable(Loot, m_Amount, false);
            }
        }
    }

    /// <summary>
    /// Resolves the player's card for this data and tier, non-premium, when the task is built, and
    /// falls back to a new Card.
    /// </summary>
    private class CardOpeningTask : OpeningTask
    {
        int m_Amount;
        public LootItem Loot { get; private set; }
        public bool IsFirstUnlock { get; private set; }
        Card m_LootAsCard;
        Card.eTier m_CardTier;

        public CardOpeningTask(PackOpeningScreen lParent, LootItem lLoot, int lAmount, Card.eTier lCardTier) : base(lParent)
        {
            Loot = lLoot;
            m_Amount = lAmount;

            if (Loot.ItemData is CardData)
            {
                m_CardTier = lCardTier;
                var lInventoryExtraData = new CardInventoryItemExtraData { cardTier = lCardTier, isPremium = false };

                var lData = (CardData)Loot.ItemData;
                m_LootAsCard = BigDataController.Instance.PlayerInventory.CardInventory.RetrieveItem(lData, lInventoryExtraData);

                if (m_LootAsCard == null)
                {
                    m_LootAsCard = new Card(lData, lCardTier);
                }

                m_LootAsCard.SetCardData();
                if (IsFirstUnlock)
                {
                    m_LootAsCard.IsNew = true;
                }
            }
        }

        /// <summary>
        /// The duplicate labels must be primed first: they set m_Card and the start count, which
        /// the reveal started by SetLootItemCard reads when it ends.
        /// </summary>
        public override void StartTask(bool lWithDisplay)
        {
            if (m_LootAsCard != null && lWithDisplay)
            {
                Parent.UpdateCardDuplicateLabels(m_Amount, m_LootAsCard);
                Parent.SetLootItemCard(Loot, m_Amount, IsFirstUnlock, m_CardTier);
            }
        }

        /// <summary>
        /// Snaps the labels to the card's full duplicate count before marking the task complete.
        /// </summary>
        public override void CompleteTask()
        {
            if (m_LootAsCard != null)
            {
                Parent.SetDuplicateLabels(false, m_LootAsCard.DuplicateCount, m_LootAsCard);
            }

            base.CompleteTask();
        }
    }

    /// <summary>
    /// The amount is shown as a wallet count-up; soft currency also offers the advert banner once
    /// it is complete.
    /// </summary>
    private class CurrencyOpeningTask : OpeningTask
    {
        CurrencyData.eType m_CurrencyType;
        int m_Amount;

        public CurrencyOpeningTask(PackOpeningScreen lParent, CurrencyData.eType lType, int lAmount) : base(lParent)
        {
            m_CurrencyType = lType;
            m_Amount = lAmount;
        }

        public override void StartTask(bool lWithDisplay)
        {
                                           // Labels are primed before the display so that the
                                           // count-up starts from the wallet amount before the
                                           // reward.
                                           Parent.UpdateCurrencyDuplicateLabels(m_Amount, m_CurrencyType);
            switch (m_CurrencyType)
            {
                                            case CurrencyData.eType.SOFT:        Parent.SetDisplaySoftCurrency(m_Amount);     break;
                                            case CurrencyData.eType.PREMIUM:     Parent.SetDisplayHardCurrency(m_Amount);    break;
            }
        }

        /// <summary>
        /// Shows the current wallet total for the currency type. Soft currency then tries to show
        /// the advert banner.
        /// </summary>
        public override void CompleteTask()
        {
            if (m_CurrencyType == CurrencyData.eType.PREMIUM)
            {
                Parent.SetDuplicateLabels(true, BigDataController.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.PREMIUM).CurrentAmount);
            }
            else if (m_CurrencyType == CurrencyData.eType.SOFT)
            {
                Parent.SetDuplicateLabels(true, BigDataController.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.SOFT).CurrentAmount);
                Parent.ShowAdvertBanner();
            }

            base.CompleteTask();
        }
    }

    #endregion
}
