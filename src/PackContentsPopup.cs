/*
 * Shows what a card pack contains in a popup and offers the actions that fit how the pack was
 * reached: open it, pay to skip its timer, buy it from the store, or watch an advert. ShowMenu
 * with a loot item handles packs in inventory slots, and ShowForStoreItem handles shop packs. Both
 * set m_DataPack, m_StoreItem and m_ImmediateCost and then call RefreshButtonOptions, which
 * chooses buttons and labels from those fields and from the shared UILootItem.UnlockInProgress.
 * Purchase presses send a server event request whose callback updates the wallet, writes currency
 * rewards onto the pack data, then hands off to the pack opening screen or to the caller's open
 * callback. Advert rewards shorten the pack's timer and refresh the display, and game config
 * received after Start fills in the advert's reduction percentage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BrivaRo.Metrics;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Newtonsoft.Json;
using UnityEngine;
using GameSparks.Api.Requests;

public class PackContentsPopup : UIPopup
{
    private static UILootItem m_UnlockInProgress;

    [Header("Menu Objects")]
    [SerializeField]
    private GameObject m_OpenButtonObj;
    [SerializeField]
    private GameObject m_PurchaseButton;
    [SerializeField]
    private GameObject m_CancelButton;
    [SerializeField]
    private GameObject m_WaitingMassage;

    [Header("Miscellaneous")]
    [SerializeField]
    private UILabel m_AdditionalLabel;
    [SerializeField]
    private UICostDisplay m_CostDisplay;
    [SerializeField]
    private UILabel m_TimeLabel;
    [SerializeField]
    FTUXRequest m_FTUXRequest_PackTimeRanOut;

    [Header("Adverts")]
    [SerializeField]
    private GameObject m_AdvertRoot;
    [SerializeField]
    private UILabel m_ReductionPercentageLabel;
    [SerializeField]
    private string m_AdvertId;
    [SerializeField]
    private TweenGroupController m_TimerFlashController;
    [SerializeField]
    private int m_TimerFlashGroup;

    [Header("PackContentsObjects")]
    [SerializeField]
    private CardPackContentsDisplay m_PackContentsObj;
    [SerializeField]
    private float m_AdvertYOffset;
    [SerializeField]
    private float m_NoAdvertYOffset;

    /// <summary>
    /// A non-null store item marks store mode: it routes purchases to the shop request and stops
    /// UpdateSkipCostDisplay from showing a skip cost.
    /// </summary>
    private GSStore.StoreItem m_StoreItem;
	private UILootItem m_LootItem;
    private BoosterPack m_DataPack;
    /// <summary>
    /// Zero for inventory packs and the store price for shop packs; ButtonEvent_PurchasePressed
    /// uses it to pick between buying and paying to skip.
    /// </summary>
    private int m_ImmediateCost;
    /// <summary>
    /// While true, RefreshButtonOptions leaves the buttons as they are; HideMenu resets it to
    /// false.
    /// </summary>
    private bool m_IsReward;
    /// <summary>
    /// Cleared after each invocation, so the caller hears about an open at most once per showing.
    /// </summary>
    System.Action<eResponseType> m_OnOpenButtonPressed;

    /// <summary>
    /// Nothing here resets this flag, so a negative skip cost is reported to metrics once for the
    /// popup's lifetime.
    /// </summary>
    bool m_LoggedNegativeCost;

    public enum eResponseType
    {
        StartUnlock,
        OpenNow,
    }

    protected override string m_ScreenName { get { return "PlayerPackContentsInner"; } }

	public override void Start()
    {
        // The subscription lets OnGameConfig fill the reduction label when config arrives.
        LoadingTask_Connection.OnGameConfig += OnGameConfig;
    }

    public override void ShowMenu()
    {
        // The layout offset depends on whether the advert is visible, so both public overloads set
        // m_AdvertRoot before they reach this method.
        if (m_AdvertRoot.activeSelf)
        {
            m_PackContentsObj.transform.localPosition = new Vector3(0, m_AdvertYOffset, 0);
        }
        else
        {
            m_PackContentsObj.transform.localPosition = new Vector3(0, m_NoAdvertYOffset, 0);
        }
        base.ShowMenu();
    }

	public void ShowMenu(UILootItem lLootItem, System.Action<eResponseType> lOnOpenPressed = null)
	{
        m_PackContentsObj.gameObject.SetActive(true);
		m_LootItem = lLootItem;
        // Clears store state so a previous store showing cannot change this inventory pack's
        // purchase path or cost display.
        m_ImmediateCost = 0;
        m_StoreItem = null;
        m_DataPack = lLootItem.PackData;

        m_PackContentsObj.InitForPack(m_DataPack);
        // The advert is offered only for packs that cannot be opened yet.
        m_AdvertRoot.SetActive(!m_DataPack.AvailbleToOpen);

        RefreshButtonOptions();

        m_OnOpenButtonPressed = lOnOpenPressed;
        
        ShowMenu();
	}

    public void ShowForStoreItem(GSStore.StoreItem lItem)
    {
        FenmevoMetrics.Instance.LogStoreItemSelected(lItem, "store");

        // If no pack maps to the store item, the popup is not shown and its earlier state is left
        // as it was.
        m_DataPack = RewardPackUtility.GetPackForStoreItem(lItem);

        if (m_DataPack != null)
        {
            m_PackContentsObj.gameObject.SetActive(true);
            m_WaitingMassage.SetActive(false);
            m_StoreItem = lItem;
            m_PackContentsObj.InitForPack(m_DataPack);
            m_ImmediateCost = lItem.Cost;

            RefreshButtonOptions();

            // Store packs have no open callback; a successful purchase goes through
            // PurchaseCallback instead.
            m_OnOpenButtonPressed = null;
            m_AdvertRoot.SetActive(false);
            ShowMenu();
        }
    }

    /// <summary>
    /// Rebuilds the visible controls. Store mode shows purchase and cost. Otherwise a running
    /// unlock shows the skip purchase, and no unlock shows the open button with a time-to-open
    /// label.
    /// </summary>
    void RefreshButtonOptions()
    {
        if ( m_IsReward )
        {
            return;
        }

        DisableAllButtons();

        m_CancelButton.SetActive(true);

        if ( m_StoreItem != null )
        {
            m_AdditionalLabel.gameObject.SetActive(false);

            m_PurchaseButton.SetActive(true);
            m_CostDisplay.SetCost(m_StoreItem);
        }
        else
        {
            bool lIsUnlockInProgress = false;
            // This reads the globally tracked unlocking pack, which may be a different pack from
            // the one shown here.
            if (UILootItem.UnlockInProgress != null)
            {
                lIsUnlockInProgress = UILootItem.UnlockInProgress.PackData.TimeRemainingToOpen.TotalSeconds > 0;
                // If the tracked unlock has just finished while the tutorial request for that
                // moment is active, the request is completed and the pack is opened at once,
                // skipping the rest of the button setup.
                if (lIsUnlockInProgress == false && m_FTUXRequest_PackTimeRanOut.IsRequestActive)
                {
                    m_FTUXRequest_PackTimeRanOut.CompleteRequest();
                    ButtonEvent_OpenPressed();
                    return;
                }
            }

            if (lIsUnlockInProgress)
            {
                m_AdditionalLabel.gameObject.SetActive(true);

                m_PurchaseButton.SetActive(true);

                // Only the pack that is actually unlocking gets a live countdown; any other pack
                // shows a message that another unlock is running.
                if (UILootItem.UnlockInProgress == m_LootItem)
                {
                    m_AdditionalLabel.text = string.Format(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.TimeRemaining), m_DataPack.TimeRemainingToOpen.ToString());
                    StartCoroutine(RefreshTimeDisplay());
                }
                else
                {
                    m_AdditionalLabel.text = LocalisationManager.Instance.GetLocalisation(LocalisationEnum.AnotherUnlockInProgress);
                }

                UpdateSkipCostDisplay(m_DataPack.CostToSkip);      
            }
            else
            {
                m_AdditionalLabel.gameObject.SetActive(false);
                m_OpenButtonObj.SetActive(true);
                m_AdvertRoot.SetActive(!m_DataPack.AvailbleToOpen);

                // The label uses the largest whole unit. For example, 1h40m gives TotalHours 1.67
                // and shows 2 hours, and 100 seconds gives TotalMinutes 1.67 and shows 2 minutes.
                // Under one second the label keeps its previous text.
                if (m_DataPack.AvailbleToOpen)
                {
                    m_TimeLabel.text = LocalisationManager.Instance.GetLocalisation(LocalisationEnum.OpenNow);
                }
                else if (m_DataPack.TimeToOpen.TotalHours >= 1)
                {
                    m_TimeLabel.text = string.Format(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.OpenHours), Mathf.RoundToInt((float)m_DataPack.TimeToOpen.TotalHours));
                }
                else if (m_DataPack.TimeToOpen.TotalMinutes >= 1)
                {
                    m_TimeLabel.text = string.Format(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.OpenMinutes), Mathf.RoundToInt((float)m_DataPack.TimeToOpen.TotalMinutes));
                }
                else if (m_DataPack.TimeToOpen.TotalSeconds >= 1)
                {
                    m_TimeLabel.text = string.Format(LocalisationManager.Instance.GetLocalisation(LocalisationEnum.OpenSeconds), Mathf.RoundToInt((float)m_DataPack.TimeToOpen.TotalSeconds));
                }

                UpdateSkipCostDisplay(m_DataPack.CostToSkip);    

            }

            m_AdvertRoot.SetActive(!m_DataPack.AvailbleToOpen);
        }
    }

    public override void HideMenu()
    {
        base.HideMenu();
        m_IsReward = false;
        // Stopping coroutines ends the RefreshTimeDisplay countdown so it cannot rewrite labels on
        // a hidden popup.
        StopAllCoroutines();
    }

    /// <summary>
    /// Polls every 0.1 seconds, so the countdown and skip cost stay current. Once time runs out it
    /// calls RefreshButtonOptions, which switches to the open button or triggers the tutorial open.
    /// </summary>
    IEnumerator RefreshTimeDisplay()
    {
        while (m_DataPack.TimeRemainingToOpen.TotalSeconds > 0)
        {
            m_AdditionalLabel.text = UI.GetPrettyTimeString(m_DataPack.TimeRemainingToOpen);
            UpdateSkipCostDisplay(m_DataPack.CostToSkip);
            yield return new WaitForSeconds(0.1f);
        }

        RefreshButtonOptions();
    }

    public void ButtonEvent_CancelPressed( )
    {
        HideMenu();
    }

    public void ButtonEvent_OpenPressed()
    {
        // The popup hides before the callback, so any screen the callback shows is not covered by
        // this one.
        HideMenu();

        if ( m_OnOpenButtonPressed != null )
        {
            // The reply is StartUnlock while the pack still has time remaining and OpenNow once it
            // has none.
            m_OnOpenButtonPressed(m_DataPack.TimeRemainingToOpen.TotalSeconds > 0 ? eResponseType.StartUnlock : eResponseType.OpenNow);
            m_OnOpenButtonPressed = null;
        }
    }

    public void ButtonEvent_PurchasePressed()
    {
        // A positive immediate cost means a store purchase. Otherwise the press pays premium
        // currency to skip an inventory pack's timer.
        if ( m_ImmediateCost > 0 )
        {
            ShowWaitingMessage(true);

            int appVersion = BigDataUtils.GetCurrentAppVersion();
            // Rewards are zeroed before the request, so a failed or unaffordable purchase leaves
            // no stale reward values on the pack.
            m_DataPack.SoftCurrencyRewardValue = 0;
            m_DataPack.HardCurrencyRewardValue = 0;

            new LogEventRequest_BuyCardPackFromShop()
                .Set_AppVersion(appVersion)
                .Set_PackShortCode(m_StoreItem.ShortCode)
                .Set_PackId(m_DataPack.DatabaseId)
                .Send((resposne) =>
                {
                if ( resposne.HasErrors )
                {
                    Debug.LogError("[PackContentsPopup]::ButtonEvent_PurchasePressed - Error buying pack: " + m_StoreItem.ShortCode + " Server returned error. " + resposne.Errors.JSON);
                    FenmevoMetrics.Instance.LogCardPackSkipUnlockFailure(m_DataPack, "Server error: " + resposne.Errors.ToString());
                    PurchaseCallback( m_StoreItem.ShortCode, GSStore.eStoreStatus.Failed);
                }
                else
                {
                    BigDataController.Instance.PlayerWallet.UpdateCurrency( resposne.ScriptData );
                    
                    // A missing flag counts as not affordable.
                    bool lCanOpen = resposne.ScriptData.GetBoolean("CanAffordToOpen") ?? false;
                    if ( !lCanOpen )
                    {
                        PurchaseCallback( m_StoreItem.ShortCode, GSStore.eStoreStatus.InsufficentFunds);
                    }
                    else
                    {
                        // The rewards are stored on the pack before PurchaseCallback, because the
                        // pack opening screen receives this same pack object.
                        m_DataPack.SoftCurrencyRewardValue =  resposne.ScriptData.GetInt("CurrencyRewardSoft") ?? 0;
                        m_DataPack.HardCurrencyRewardValue = resposne.ScriptData.GetInt("CurrencyRewardHard") ?? 0;

                        PurchaseCallback( m_StoreItem.ShortCode, GSStore.eStoreStatus.Success);
                    }
                }
                    
            });
        }
        else
        {
            Currency lHard = BigDataController.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.PREMIUM);
            // This is a local balance check before asking the server, which answers separately
            // through CanOpen.
            if (lHard.CurrentAmount >= m_DataPack.CostToSkip)
            {
                ShowWaitingMessage(true);

                m_DataPack.SoftCurrencyRewardValue = 0;
                m_DataPack.HardCurrencyRewardValue = 0;
                
                int appVersion = BigDataUtils.GetCurrentAppVersion();
                new LogEventRequest_OpenPackInInventorySlotNext()
                    .Set_PayForQuickUnlock(1)
                    .Set_SlotIndex(m_LootItem.SlotIndex)
                    .Set_AppVersion(appVersion)
                    .Send((resposne) =>
                {
                    if ( resposne.HasErrors )
                    {
                        Debug.LogError("[PackContentsPopup]::ButtonEvent_PurchasePressed - Error opening pack in slot: " + m_LootItem.SlotIndex + " Server returned error. " + resposne.Errors.JSON);
                        FenmevoMetrics.Instance.LogCardPackSkipUnlockFailure(m_DataPack, "Server error: " + resposne.Errors.ToString());
                    }
                    else
                    {
                        BigDataController.Instance.PlayerWallet.UpdateCurrency( resposne.ScriptData );

                        GSInventoryManager.Instance.UpdateInventory( resposne.ScriptData );

                        // Falls back to the current skip cost when the server omits a new one.
                        int lNewCost = resposne.ScriptData.GetInt("CostToSkip") ?? m_DataPack.CostToSkip;
                        UpdateSkipCostDisplay(lNewCost);
                        

                        if ( resposne.ScriptData.ContainsKey("CanOpen") )
                        {
                            bool lCanOpen = resposne.ScriptData.GetBoolean("CanOpen") ?? false;
                            if ( lCanOpen )
                            {
                                FenmevoMetrics.Instance.LogCardPackSkipUnlockSuccess(m_DataPack, lNewCost);

                                // The popup hides before the rewards are written and the callback
                                // runs, matching the order in ButtonEvent_OpenPressed.
                                HideMenuImmediate();

                                m_DataPack.SoftCurrencyRewardValue =  resposne.ScriptData.GetInt("CurrencyRewardSoft") ?? 0;
                                m_DataPack.HardCurrencyRewardValue = resposne.ScriptData.GetInt("CurrencyRewardHard") ?? 0;

                        
                                if ( m_OnOpenButtonPressed != null )
                                {
                                    m_OnOpenButtonPressed(eResponseType.OpenNow);
                                    m_OnOpenButtonPressed = null;
                                }
                            }
                            else
                            {
                                UI.Instance.GetScreen<AdditionalPurchasePopup>().ShowMenu(lHard.Name, m_DataPack.CostToSkip);
                                FenmevoMetrics.Instance.LogCardPackSkipUnlockFailure(m_DataPack, "Server returned cannot open");
                                FenmevoMetrics.Instance.LogCardPackSkipUnlockFailure(m_DataPack, "Not enough cash to skip.");
                            }
                        }
                    }
                    
                });
            }
            else
            {
                UI.Instance.GetScreen<AdditionalPurchasePopup>().ShowMenu(lHard.Name, m_DataPack.CostToSkip);

                FenmevoMetrics.Instance.LogCardPackSkipUnlockFailure(m_DataPack, "Not enough cash to skip.");
            }
        }

    }

    /// <summary>
    /// Reads the advert's Reward entry, which holds a JSON string and is deserialized a second
    /// time. TimerReduction is a fraction, so 0.25 is shown as "25%".
    /// </summary>
    private void OnGameConfig( GameConfig lConfig )
    {
        if (lConfig.AdvertData.ContainsKey(m_AdvertId))
        {
            Dictionary<string, object> lAdvertData = lConfig.AdvertData[m_AdvertId];
            if (lAdvertData.ContainsKey("Reward"))
            {
                var lRewardJson = lAdvertData["Reward"].ToString();
                Dictionary<string, object> lRewardData = JsonConvert.DeserializeObject<Dictionary<string, object>>(lRewardJson);
                if (lRewardData != null)
                {
                    if (lRewardData.ContainsKey("TimerReduction"))
                    {
                        float lReductionPercentageRaw = (float)System.Convert.ToDouble(lRewardData["TimerReduction"]);
                        m_ReductionPercentageLabel.text = string.Format("{0}%", Mathf.RoundToInt(lReductionPercentageRaw * 100));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the configured advert with the slot index attached. If the ad cannot start, a
    /// no-adverts message is shown; if it starts but is not completed, a generic error is shown.
    /// </summary>
    public void ButtonEvent_AdvertPressed()
    {
        Dictionary<string, object> additionalData = new Dictionary<string, object>()
        {
            {"TimerIndex", m_LootItem.SlotIndex },
        };

        bool started = FenmevoAdsManager.Instance.ShowAd(m_AdvertId, additionalData, (bool lCompleted, int lFreePackId, int lCoinsDelta, int lCashDelta, GSData lScriptData) =>
        {
            if (lCompleted)
            {
                FenmevoMetrics.Instance.LogAdvertWatchedForReward(m_AdvertId, new Dictionary<string, object>() { { "Reward", "PackTimeReduction" } });

                bool lRefresh = false;

                // For a pack already unlocking, the server returns a Unix time that replaces
                // TimeOpened, which moves the unlock's reference time.
                long? lTimerTicks = lScriptData.GetNumber("ReducedTimer");
                if (lTimerTicks != null && m_LootItem.PackData.UnlockInProgress)
                {
                    DateTime lNewTime = DateTime_Epoch.FromUnixTime((long)lTimerTicks, true);
                    m_LootItem.PackData.TimeOpened = lNewTime;
                    m_TimerFlashController.PlayTweenGroupForward(m_TimerFlashGroup);
                    lRefresh = true;
                }
                else
                {
                    // For a locked pack that is not unlocking, the server returns an "h:m:s"
                    // string that replaces TimeToOpen. Missing parts default to zero, so "1:30"
                    // becomes 1h30m0s, and each part is truncated to an int.
                    string lReducedDuration = lScriptData.GetString("ReducedDuration");
                    if (lReducedDuration != null && m_LootItem.PackData.AvailbleToOpen == false && m_LootItem.PackData.UnlockInProgress == false)
                    {
                        string[] data = lReducedDuration.Split(':');
                        double hours = Convert.ToDouble(data[0]);
                        double minute = data.Length > 1 ? Convert.ToDouble(data[1]) : 0;
                        double second = data.Length > 2 ? Convert.ToDouble(data[2]) : 0;

                        m_LootItem.PackData.TimeToOpen = new TimeSpan((int)hours, (int)minute, (int)second);
                        lRefresh = true;
                    }
                }

                // Both the main menu's pack inventory displays and this popup are refreshed so
                // they show the shortened timer.
                if (lRefresh)
                {
                    MainMenu lMenu = UI.Instance.GetScreen<MainMenu>();
                    SwipePanelMatch lMatchPanel = lMenu.GetComponentInChildren<SwipePanelMatch>(true);

                    lMatchPanel.RefreshAllPackInventoryDisplays();
                    RefreshButtonOptions();
                }

            }
            else
            {
                string lErrorMessage = LocalisationManager.Instance.GetLocalisation(LocalisationEnum.Error_Generic_Unknown);
                GenericMessage lMessage = UI.Instance.GetScreen<GenericMessage>();
                
                lMessage.DisplaySimpleMessage(lErrorMessage);
            }
        });

        if (!started)
        {
            string lErrorMessage = LocalisationManager.Instance.GetLocalisation(LocalisationEnum.Error_NoAdverts);
            GenericMessage lMessage = UI.Instance.GetScreen<GenericMessage>();

            lMessage.DisplaySimpleMessage(lErrorMessage);
        }
    }

    /// <summary>
    /// Skip costs apply only to inventory packs; in store mode the cost display keeps the price set
    /// from the store item.
    /// </summary>
    private void UpdateSkipCostDisplay(int lCostToSkip)
    {
        if (null == m_StoreItem)
        {
            m_CostDisplay.SetHardCurrency(lCostToSkip);
            
            if (!m_LoggedNegativeCost && lCostToSkip < 0)
            {
                m_LoggedNegativeCost = true;
                FenmevoMetrics.Instance.LogNegativePackCost(m_DataPack != null ? m_DataPack.PackType : "Unknown");
            }
        }        
    }
    
    private void DisableAllButtons()
    {
        m_OpenButtonObj.SetActive(false);
        m_PurchaseButton.SetActive(false);
        
        m_WaitingMassage.SetActive(false);
    }

    /// <summary>
    /// Hides purchase and cancel while a request is pending, which also stops a second press from
    /// sending another request.
    /// </summary>
    private void ShowWaitingMessage(bool lShow)
    {
        m_PurchaseButton.SetActive(!lShow);
        m_CancelButton.SetActive(!lShow);
        
        m_WaitingMassage.SetActive(lShow);
    }

    /// <summary>
    /// Hides immediately, then on success sets the main menu to return to the store panel and opens
    /// the pack opening screen with m_DataPack. Any other status is passed to the store manager's
    /// failure message.
    /// </summary>
    private void PurchaseCallback(string lItemID, GSStore.eStoreStatus lPurchaseStatus)
    {
        HideMenuImmediate();

        if ( lPurchaseStatus == GSStore.eStoreStatus.Success )
        {
            MainMenu lMainMenu = UI.Instance.GetScreen<MainMenu>();
            lMainMenu.SetReturnPanel(lMainMenu.SwipeMenu.GetPanelFromType<SwipePanelStore>());
            PackOpeningScreen lOpenMenu = UI.Instance.GetScreen<PackOpeningScreen>();
            lOpenMenu.ShowWithPack(m_DataPack);
        }
        else
        {
            FenmevoGSStoreManager.Instance.FailedMessage(lItemID, lPurchaseStatus);
        }
    }
}
