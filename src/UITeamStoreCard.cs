/*
 * Shows one purchasable team as a store card with badge, price, purchased overlay and download
 * status. A press opens the premium team purchase popup, or, for an owned team whose asset bundle
 * isn't downloaded, the download menu. The shine animation is reset on each Init and replayed
 * after m_ShineTimer seconds.
 */
using BrivaRo.FFBundleManager;

using GameSparks.Api.Requests;
using GSStore;

using UnityEngine;

public class UITeamStoreCard : MonoBehaviour
{
    [SerializeField] private UILabel m_TeamLabel = null;
    [SerializeField] private UISprite m_TeamBadge = null;
    [SerializeField] private GameObject m_PurchasedOverlay = null;
    [SerializeField] private UILabel m_PriceLabel = null;
    [SerializeField] private UILabel m_DownloadLabel = null;
    [SerializeField] private GameObject m_PurchasedTick = null;
    [SerializeField] private GameObject m_DownloadArrow = null;
    [SerializeField] private float m_ShineTimer = 0.0f;
    [SerializeField] private GameObject m_UpgradeLabel = null;
    [SerializeField] private TweenGroupController m_TweenGroupController = null;

    public ClubData ClubData { get { return m_ClubData; } }

    private ClubData m_ClubData = null;
    private bool m_CachedTeam = false;
    private StoreItem m_StoreItem = null;

    public void Init(ClubData lClubData, StoreItem lStoreItem, bool lAlreadyBought, bool lUpgrade)
    {
        // Reset comes first, so the delayed shine replay is scheduled even when club data is null.
        ResetShineTween();

        m_ClubData = lClubData;
        m_StoreItem = lStoreItem;

        if (m_ClubData != null)
        {
            m_TeamBadge.spriteName = UIBadgeDisplay.GetBadgeAssetName(m_ClubData.LogoName);

            int index = UnityEngine.Random.Range(0, 5);
            string badgeName = string.Format("Banner_{0}", m_ClubData.LogoName);

            if (lStoreItem != null)
            {
                // The price arrives through a callback, and the label is shown only once a display
                // cost comes back.
                lStoreItem.DisplayCost((string lDisplayCost) =>
                {
                    if (m_PriceLabel != null)
                    {
                        m_PriceLabel.text = lDisplayCost;
                        m_PriceLabel.gameObject.SetActive(true);
                    }
                });
            }
            else
            {
                UnityEngine.Debug.LogWarning("Store Item is Null!");
            }
        }

        m_DownloadLabel.enabled = false;
        // Owned teams hide the team label and show the purchased overlay. The upgrade label
        // appears only for unowned teams flagged as upgrades.
        m_TeamLabel.enabled = !lAlreadyBought;
        m_PurchasedOverlay.SetActive(lAlreadyBought);
        m_UpgradeLabel.SetActive(false);

        if (lAlreadyBought)
        {
            CheckDownload();
        }
        else if(lUpgrade)
        {
            m_UpgradeLabel.SetActive(true);
        }
    }

    private void CheckDownload()
    {
        // Needs m_ClubData to be set, which Init does before calling this.
        AssetBundleManager.LoadedState lState = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetLoadedState(m_ClubData.AssetBundleName);

        // Only NotDownloaded shows the download label and arrow; every other loaded state shows
        // the purchased tick instead.
        if (lState == AssetBundleManager.LoadedState.NotDownloaded)
        {
            m_DownloadLabel.enabled = true;
            m_DownloadArrow.SetActive(true);
            m_PurchasedTick.SetActive(false);
        }
        else
        {
            m_DownloadLabel.enabled = false;
            m_DownloadArrow.SetActive(false);
            m_PurchasedTick.SetActive(true);
        }
    }

    public void ButtonEvent_OnCardPressed()
    {
        // Ownership here is judged by the inventory count for the store item, not by the
        // lAlreadyBought flag passed to Init.
        if (SingletonMonoBehaviour<GSInventoryManager>.Instance.CheckItem(m_StoreItem) < 1)
        {
            SingletonMonoBehaviour<UI>.Instance.GetScreen<PremiumTeamPurchasePopup>().ShowMenu(m_ClubData.ID, "store", m_StoreItem);
        }
        else
        {
            AssetBundleManager.LoadedState lState = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetLoadedState(m_ClubData.AssetBundleName);

            if (lState == AssetBundleManager.LoadedState.NotDownloaded)
            {
                // CheckDownload is passed as the callback so the popup can refresh this card's
                // download indicators; an owned, downloaded team does nothing on press.
                SingletonMonoBehaviour<UI>.Instance.GetScreen<PremiumTeamPurchasePopup>().ShowDownloadMenu(ClubData.ID, CheckDownload);
            }
        }
    }

    public void PlayShineTween()
    {
        if (m_TweenGroupController.DoesGroupExist("ShineAnimation"))
        {
            m_TweenGroupController.PlayTweenGroupForward("ShineAnimation", false);
        }
    }

    public void ResetShineTween()
    {
        if (m_TweenGroupController != null && m_TweenGroupController.DoesGroupExist("ShineAnimation"))
        {
            m_TweenGroupController.Reset("ShineAnimation");
            // Invoke looks up PlayShineTween by name, so renaming that method stops the replay
            // without any compile error.
            Invoke("PlayShineTween", m_ShineTimer);
        }
    }
}
