/*
 * Shows a popup for buying a premium team and, when its asset bundle is not loaded, downloading
 * it. ShowMenu prepares the purchase or upgrade view for a store item and reads the coin and cash
 * reward from a bundled item. ShowDownloadMenu goes straight to the download view. On a successful
 * purchase it spawns currency particles and grants a gold stamina boost. It then either makes the
 * team active at once, when the bundle is already loaded, or starts the download. Update polls
 * download progress and eases the bar towards it. DownloadComplete makes the team active and fires
 * the callback, or closes the popup on failure.
 */
using UnityEngine;
using System;
using BrivaRo.FFBundleManager;
using BrivaRo.Metrics;

public class PremiumTeamPurchasePopup : BasePurchasePopup
{
    //--------------------------------------------------------------------
    // EVENTS
    //--------------------------------------------------------------------
    public static event Action OnTeamBought
    {
        // Each handler is removed before it is added, so subscribing the same handler twice still
        // leaves only one copy.
        add { m_OnTeamBought -= value; m_OnTeamBought += value; }
        remove { m_OnTeamBought -= value; }
    }
    static Action m_OnTeamBought;

    [Header("- Premium Team Purchase -")]
    [SerializeField] private UISprite m_TeamBadgeSprite;
    [SerializeField] private UILabel m_TeamNameLabel;
    [SerializeField] private UISprite m_TeamPhotoSprtie;
    [SerializeField] private Transform m_CashParticleStart;
    [SerializeField] private Transform m_CoinParticleStart;

    // Swapping out these GO depends on whether its a purchase or hav etoo download it
    [SerializeField] private GameObject m_PurchaseInfo;
    [SerializeField] UILabel m_RewardCoinLabel;
    [SerializeField] UILabel m_RewardCashLabel;

    [Header("Upgrade")]
    [SerializeField] private GameObject m_Upgrade_Info;
    [SerializeField] private UISprite m_Upgrade_TeamBadgeSprite;

    [Header("Download")]
    [SerializeField] GameObject m_DownloadInfo;
    [SerializeField] private GameObject m_DownloadComplete;
    [SerializeField] UIProgressBar m_DownloadProgress;


    /// <summary>
    /// Set by SetUpScreen from the team id; the download, purchase and team-change steps read its
    /// asset bundle name from it.
    /// </summary>
    ClubData m_ClubData;

    /// <summary>
    /// m_Download marks the popup as in download mode; m_Downloading is true only while a bundle
    /// load is in flight and is cleared by DownloadComplete.
    /// </summary>
    bool m_Download = false;
    bool m_Downloading = false;
    /// <summary>
    /// The value the progress bar moves towards in Update; DownloadProgress sets it.
    /// </summary>
    float m_TargetProgress;
    bool m_Upgrade;

    Action m_DownloadCompleteCallback;

    //--------------------------------------------------------------------
    protected override string m_ScreenName => "KickoffPackPopupInner";

    //--------------------------------------------------------------------
    public void ShowMenu(int lTeamID, string lPurchaseSource, GSStore.StoreItem lStoreItem)
    {
		// A null store item returns before anything is set or shown.
		if (lStoreItem == null) { return; }

        m_StoreItem = lStoreItem;
        // Upgrade items are recognised by their short code suffix; an item ending in "_upgrade"
        // shows the upgrade panel instead of the purchase info.
        m_Upgrade = m_StoreItem.ShortCode.EndsWith("_upgrade");
        m_PurchaseSource = lPurchaseSource;

        SetUpScreen(lTeamID);

        m_PurchaseInfo.SetActive(!m_Upgrade);
        m_Upgrade_Info.SetActive(m_Upgrade);
        m_DownloadInfo.SetActive(false);
        m_Download = false;

        // Search Bundled goods for currency reward
        string lBundledItemID = string.Empty;
        // The first bundled good with a quantity of 1 is taken as the id of the reward bundle. If
        // there is none, the reward labels keep their previous text.
        foreach (var lGood in m_StoreItem.BundledGoods)
        {
            if (lGood.Qty == 1)
            {
                // Found the currency reward
                lBundledItemID = lGood.ShortCode;
                break;
            }
        }

        if (!string.IsNullOrEmpty(lBundledItemID))
        {
            var lItem = FenmevoGSStoreManager.Instance.FindItem(lBundledItemID);
            if (lItem != null)
            {
                foreach (var lGood in lItem.BundledGoods)
                {
                    // Only goods with the short codes Coin and Cash update a label; all others are
                    // ignored.
                    switch (lGood.ShortCode)
                    {
                        case "Coin":
                            m_RewardCoinLabel.text = lGood.Qty.ToString();
                            break;
                        case "Cash":
                            m_RewardCashLabel.text = lGood.Qty.ToString();
                            break;
                    }
                }
            }
        }
    }

    //--------------------------------------------------------------------
    public void ShowDownloadMenu(int lTeamID, System.Action lCallback)
    {
        // Invoked once, after a successful download, and then cleared.
        m_DownloadCompleteCallback = lCallback;

        SetUpScreen(lTeamID);
        SetupDownloadScreen();
    }

    private void SetupDownloadScreen()
    {
        m_Download = true;

        // Forcing the bar to 0 keeps a value left over from an earlier download from showing.
        DownloadProgress(0, true);
        m_PurchaseInfo.SetActive(false);
        m_Upgrade_Info.SetActive(false);
        m_DownloadInfo.SetActive(true);
        m_CancelButton.SetActive(true);

        m_WaitingLabel.gameObject.SetActive(false);

        m_PurchaseButton.SetActive(false);
        m_OkButton.SetActive(false);

        m_Downloading = true;

        // The load result arrives in DownloadComplete, which clears m_Downloading.
        AssetBundleManager.Instance.LoadAssetBundle(m_ClubData.AssetBundleName, AssetBundleManager.E_ASSET_CACHE_VERSION.BOOT, DownloadComplete);
        FenmevoMetrics.Instance.LogDownloadAssetBundlesBegin();
    }

    //--------------------------------------------------------------------
    private void SetUpScreen(int lTeamID)
    {
        // If no club data is found, the badge, name and atlas keep their previous values, but the
        // menu is still shown.
        m_ClubData = BigDataUtils.RetrieveClubData(lTeamID);

        string lBadgeAssetName = string.Empty;
        string lOgTeamName = string.Empty;
        if (m_ClubData != null)
        {
            lOgTeamName = m_ClubData.LogoName;
            lBadgeAssetName = UIBadgeDisplay.GetBadgeAssetName(m_ClubData.LogoName);
            m_TeamBadgeSprite.spriteName = lBadgeAssetName;
            m_Upgrade_TeamBadgeSprite.spriteName = lBadgeAssetName;
            m_TeamNameLabel.text = m_ClubData.FullName;

            // Need the atlas to fetch the sprite at the right time
            var lTeam = BriviRix.TeamLookupController.Instance[lTeamID];
            if (lTeam != null)
            {
                m_TeamPhotoSprtie.atlas = lTeam.ClubAtlas;
            }
        }

        ShowMenu();
    }

    public void Update()
    {
        // While loading, the target is polled every frame. After loading stops, a bar above 0.99
        // snaps to 1 and the OK button is shown. The bar rises at most 2 per second: at 60 fps
        // each step is about 0.033, so going from 0 to 1 takes about half a second.
        if (m_Download)
        {
            if (m_Downloading)
            {
                DownloadProgress(AssetBundleManager.Instance.GetLoadingProgress(), false);
            }
            else if (m_DownloadProgress.value > 0.99f)         // Just after it may not of flipped Downloading to false
            {
                DownloadProgress(1, true);
                ShowOkButton(true);
            }

            if (m_DownloadProgress != null && m_DownloadProgress.value < m_TargetProgress)
            {
                m_DownloadProgress.value = Mathf.Min(m_TargetProgress, m_DownloadProgress.value + (2 * Time.deltaTime));
            }
        }
    }

    //--------------------------------------------------------------------
    public override void ButtonEvent_Closemenu()
    {
        base.ButtonEvent_Closemenu();

        // The base close runs first; if a download is still in flight, every bundle download is
        // cancelled, not only this team's.
        if (m_Download && m_Downloading)
        {
            AssetBundleManager.Instance.CancelAllDownloads();
            FenmevoMetrics.Instance.LogDownloadAssetBundlesCancel();
        }
    }

    private void RefreshStore()
    {
        MainMenu lMainMenu = UI.Instance.GetScreen<MainMenu>();
        UISwipeMenuPanel lStorePanel = lMainMenu.SwipeMenu.GetPanelFromType<SwipePanelStore>();
        if (lStorePanel.gameObject.activeInHierarchy)
        {
            SwipePanelStore lStorePanelComponent = lStorePanel.GetComponent<SwipePanelStore>();
            lStorePanelComponent.RefreshStore();
        }
    }

    //--------------------------------------------------------------------
    protected override void PurchaseSuccessCallback(string lItemID, GameSparks.Core.GSData lAdditionalData)
    {
        // Spawn premium currency
        UIProfileDisplay lProfileSummary = FindObjectOfType<UIProfileDisplay>();
        if (lProfileSummary != null)
        {
            if (m_CoinParticleStart != null)
            {
                // Each particle burst is skipped when its start transform is unassigned, and both
                // are skipped when no profile display is found.
                lProfileSummary.SpawnParticles(CurrencyData.eType.SOFT, 24, m_CoinParticleStart.localPosition, 100);
            }
            if (m_CashParticleStart != null)
            {
                lProfileSummary.SpawnParticles(CurrencyData.eType.PREMIUM, 12, m_CashParticleStart.localPosition, 50);
            }
        }

        var lConsumableItemDatabase = SingletonMonoBehaviour<BigDataController>.Instance.ItemDatabase.RetrieveDataStore<ConsumableData>(ItemDatabaseDefines.CONSUMABLES_DATA_STORE_NAME);

        // The first gold stamina boost found is added once with duplicateCount 10, and the loop
        // stops there. If none exists, nothing is granted.
        foreach (var lIt in lConsumableItemDatabase)
        {
            var lItem = lIt.Value;
            if (lItem.Level == ConsumableData.eLevel.GOLD)
            {
                if (lItem.Type == ConsumableData.eType.STAMINA_BOOST)
                {
                    var lExtra = new ConsumableInventoryItemExtraData
                    {
                        duplicateCount = 10
                    };

                    SingletonMonoBehaviour<BigDataController>.Instance.PlayerInventory.ConsumableInventory.AddItem(lItem, lExtra);
                    break;
                }
            }
        }      

        // Any state other than NOTLOADED counts as usable, so the team is made active without a
        // download.
        AssetBundleManager.LoadedState lLoadedState = AssetBundleManager.Instance.GetLoadedState(m_ClubData.AssetBundleName);
        if (lLoadedState != AssetBundleManager.LoadedState.NOTLOADED)
        {
            Debug.Log("Asset state is: " + lLoadedState);                  // Bundle Might be cached - so just equip the team

            SingletonMonoBehaviour<BigDataController>.Instance.TryChangeActiveTeam(m_ClubData, string.Empty);

            ShowOkButton(true);
        }
        else
        {
            // Before the download view takes over, the purchase button and waiting label are
            // hidden and cancel stays available.
            m_CancelButton.SetActive(true);
            m_PurchaseButton.SetActive(false);
            m_WaitingLabel.gameObject.SetActive(false);

            // Force the bundle download sequence
            Debug.Log("Force The Download of Asset");
            SetupDownloadScreen();
        }

        // RefreshStore only refreshes the store panel when it is active in the hierarchy.
        RefreshStore();
    }

    //--------------------------------------------------------------------
    void DownloadProgress(float lProgress, bool lForce)
    {
        // Without force only the target changes and Update eases the bar towards it; with force
        // the bar jumps there at once, if it exists.
        m_TargetProgress = lProgress;
        if(lForce && m_DownloadProgress != null)
        {
            m_DownloadProgress.value = lProgress;
        }
    }

    //--------------------------------------------------------------------
    public void DownloadComplete(AssetBundleLoadedArgs lAssetBundleLoadedArgs)
    {
        // Cleared first, so Update stops polling on either outcome.
        m_Downloading = false;
        if (lAssetBundleLoadedArgs.loadedBundle != null)
        {
            Debug.Log("DownloadComplete: Success");

            // Not forced: the bar eases up to 1, and once it passes 0.99 Update shows the OK
            // button.
            DownloadProgress(1, false);

            SingletonMonoBehaviour<BigDataController>.Instance.TryChangeActiveTeam(m_ClubData, string.Empty);

            if(m_DownloadCompleteCallback != null)
            {
                m_DownloadCompleteCallback();
                m_DownloadCompleteCallback = null;
            }            
        }
        else
        {
            Debug.Log("DownloadComplete: Failed");

            FenmevoMetrics.Instance.LogBootAssetBundlesFailure(lAssetBundleLoadedArgs.bundleName, (int)AssetBundleManager.E_ASSET_CACHE_VERSION.BOOT);
            // Because m_Downloading is already false, this close does not cancel any downloads.
            ButtonEvent_Closemenu();
        }
    }
}
