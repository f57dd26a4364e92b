/*
 * Keeps a UITexture showing the badge of the player's active club. It reloads the badge from the
 * asset bundle system when the active club changes and when the prepare-game loading task starts.
 * Setup can arrive through any of three OnSetup overloads, and each one routes to TrySetup, which
 * subscribes only once.
 */
using UnityEngine;

/// <summary>
/// Hook to the players active club change. We could potentially use the player profile end point for more reliability
/// but this should do for now.
/// </summary>
[RequireComponent(typeof(UITexture))]
public class UIBadgeTextureDisplay : UIComponent
{
    private UITexture m_Texture;
    private bool m_IsSetup;
    private GameAssetBundleSystem.AssetProvider m_AssetProvider;
    
    protected override void OnSetup(UIScreen lUIScreen)
    {
        base.OnSetup(lUIScreen);
        TrySetup();
    }

    protected override void OnSetup(SwipePanelBase lSwipePanel)
    {
        base.OnSetup(lSwipePanel);
        TrySetup();
    }

    protected override void OnSetup(FFPooledWindowManager lWindowManager)
    {
        base.OnSetup(lWindowManager);
        TrySetup();
    }

    /// <summary>
    /// The m_IsSetup guard stops a second OnSetup from adding duplicate handlers, which would load
    /// the badge twice per event.
    /// </summary>
    private void TrySetup()
    {
        if (!m_IsSetup)
        {
            m_Texture = GetComponent<UITexture>();
            InventoryEvents.Instance.OnActiveClubChange += Event_OnActiveClubChange;
            LoadingTask_PrepareGame.OnStartTask += Event_OnPrepareGameStartLoadingTask;
            m_AssetProvider = SingletonMonoBehaviour<GameAssetBundleSystem>.Instance.GetAssetProvider();
            m_IsSetup = true;
        }
    }

    /// <summary>
    /// Reads the active club from PlayerData at call time and loads its badge texture by asset name
    /// through the provider cached at setup.
    /// </summary>
    private void ChangeBadge()
    {
        var activeClub = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub;
        m_Texture.mainTexture = m_AssetProvider.LoadAsset<Texture>(activeClub.BadgeAssetName);
    }

    private void Event_OnActiveClubChange(ActiveTeamData lActiveTeamData)
    {
        ChangeBadge();
    }

    private void Event_OnPrepareGameStartLoadingTask()
    {
        ChangeBadge();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribes only if TrySetup ran, matching the single subscription it made.
        if (m_IsSetup)
        {
            InventoryEvents.Instance.OnActiveClubChange -= Event_OnActiveClubChange;
            LoadingTask_PrepareGame.OnStartTask -= Event_OnPrepareGameStartLoadingTask;
            m_IsSetup = false;
        }
    }
}
