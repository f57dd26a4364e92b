/*
 * Loads the asset bundle for the player's team and for any number of opponent teams. When a team's
 * bundle is neither in memory nor on disk, the generic players bundle is loaded instead. One
 * player load is tracked at a time, with its name, callback and result kept in fields. Each
 * opponent load gets its own OpponentDetails entry, so every caller's callback receives its own
 * result. UnloadAllOpponents releases the recorded opponent bundles, except one that is shared
 * with the player team.
 */
using System.Collections.Generic;
using BrivaRo.FFBundleManager;
using GameSparks.Core;
using UnityEngine;

public class TeamAssetBundles : SingletonMonoBehaviour<TeamAssetBundles> {

  private const string GENERIC_PLAYERS_ASSET_BUNDLE_NAME = "generic_players";

  /// <summary>
  /// Every load and the finish request in this class go through this same queue index.
  /// </summary>
  private const int m_DownloadQueue = 0;

  private System.Action<AssetBundleLoadedArgs> m_PlayerCallback;

  private AssetBundleLoadedArgs m_PlayerArgs;
  public AssetBundleLoadedArgs PlayerArgs {
    get { return m_PlayerArgs; }
  }

  private List<OpponentDetails> m_OpponentDetails = new List<OpponentDetails>();

  private string m_PlayerAssetBundle = string.Empty;

  /// <summary>
  /// With null club data only an error is logged, and lCallback is never called.
  /// </summary>
  public void LoadPlayerTeam (ClubData lClubData, System.Action<AssetBundleLoadedArgs> lCallback) {
    if (lClubData != null) {
      LoadPlayerBundle(lClubData.AssetBundleName, lCallback);
    } else {
      LogError("No ClubData");
    }
  }

  private void LoadPlayerBundle(string lPlayerAssetBundle, System.Action<AssetBundleLoadedArgs> lCallback) {
    // Switching teams unloads the old player bundle; requesting the same name again keeps it
    // loaded.
    if (!string.IsNullOrEmpty (m_PlayerAssetBundle) && m_PlayerAssetBundle != lPlayerAssetBundle) {
      AssetBundleManager.Instance.UnloadAssetBundle (m_PlayerAssetBundle);
      m_PlayerAssetBundle = string.Empty;
    }
    m_PlayerAssetBundle = lPlayerAssetBundle;
    // A later call overwrites this, so only the most recent caller is notified.
    m_PlayerCallback = lCallback;

    switch (AssetBundleManager.Instance.GetLoadedState(m_PlayerAssetBundle)) {
      case AssetBundleManager.LoadedState.Memory:
        Log("Team In Memeory: " + m_PlayerAssetBundle);
        AssetBundleManager.Instance.LoadAssetBundle(m_PlayerAssetBundle, m_DownloadQueue, PlayerCallback);
        break;
      case AssetBundleManager.LoadedState.FilePath:
        Log("Player Team: " + m_PlayerAssetBundle);
        AssetBundleManager.Instance.LoadAssetBundle(m_PlayerAssetBundle, m_DownloadQueue, PlayerCallback);
        break;
      case AssetBundleManager.LoadedState.Unloaded:
      default:
        Log("Team Not cached: " + m_PlayerAssetBundle);
        // m_PlayerAssetBundle still holds the requested name, not the generic one, so a later team
        // switch unloads that name.
        AssetBundleManager.Instance.LoadAssetBundle(GENERIC_PLAYERS_ASSET_BUNDLE_NAME, m_DownloadQueue, PlayerCallback);
        break;
    }
  }

  private void PlayerCallback(AssetBundleLoadedArgs lAssetBundleLoadedArgs) {
    m_PlayerArgs = lAssetBundleLoadedArgs;
    // m_PlayerArgs is stored first so the deferred call can read it. Delivery to the caller then
    // goes through MonoBehaviour.Invoke with zero delay, rather than running inside the manager's
    // callback.
    Invoke("PlayerCallback_Invoke", 0);
  }

  private void PlayerCallback_Invoke () {
    Log("Player Team Loaded: " + m_PlayerAssetBundle);
    if (m_PlayerCallback != null) {
      m_PlayerCallback(m_PlayerArgs);
    }
  }



  public bool LoadOpponentTeam (ClubData lClubData, System.Action<AssetBundleLoadedArgs> lCallback) {
    return LoadOpponentTeam(lClubData.AssetBundleName, lCallback);
  }

  public bool LoadOpponentTeam (string lAssetBundle, System.Action<AssetBundleLoadedArgs> lCallback) {
    return LoadOpponentBundle(lAssetBundle, lCallback);
  }

  /// <summary>
  /// Returns true when the team's own bundle is loaded and false when the generic bundle stands in.
  /// In both cases the entry is recorded so that UnloadAllOpponents can release it later.
  /// </summary>
  private bool LoadOpponentBundle(string lAssetBundle, System.Action<AssetBundleLoadedArgs> lCallback) {
    AssetBundleManager.LoadedState lLoadedState = AssetBundleManager.Instance.GetLoadedState(lAssetBundle);

    OpponentDetails lOpponentDetails = new OpponentDetails(lAssetBundle, lCallback);

    switch (lLoadedState) {
      case AssetBundleManager.LoadedState.Memory:
        Log("Opponent Team In Memory: " + lAssetBundle);
        AssetBundleManager.Instance.LoadAssetBundle(lAssetBundle, m_DownloadQueue, lOpponentDetails.OpponentCallback);
        m_OpponentDetails.Add(lOpponentDetails);
        break;
      case AssetBundleManager.LoadedState.FilePath:
        Log("Loading Opponent Team: " + lAssetBundle);
        AssetBundleManager.Instance.LoadAssetBundle(lAssetBundle, m_DownloadQueue, lOpponentDetails.OpponentCallback);
        m_OpponentDetails.Add(lOpponentDetails);
        break;
      case AssetBundleManager.LoadedState.Unloaded:
      default:
        Log("Opponent Team Not chached: " + lAssetBundle);
        AssetBundleManager.Instance.LoadAssetBundle(GENERIC_PLAYERS_ASSET_BUNDLE_NAME, m_DownloadQueue, lOpponentDetails.OpponentCallback);
        m_OpponentDetails.Add(lOpponentDetails);
        return false;
    }
    return true;
  }

  public void LoadOpponentFinish(System.Action lCallback) {
    // The manager is given only the queue index. Its result is ignored, and lCallback is called
    // with no arguments.
    AssetBundleManager.Instance.LoadAssetAsync(null, null, null, m_DownloadQueue,
      (AssetBundleLoadedArgs lArgs) => {
        lCallback();
      });
  }

  public void UnloadAllOpponents() {
    for (int i = 0; i < m_OpponentDetails.Count; i++) {
      // Skipping the player's bundle keeps it loaded when the same team is both player and
      // opponent. Generic loads are recorded under the requested name, so that name is what gets
      // unloaded.
      if (m_OpponentDetails[i].m_OpponentAssetBundle != m_PlayerAssetBundle) {
        AssetBundleManager.Instance.UnloadAssetBundle(m_OpponentDetails[i].m_OpponentAssetBundle);
      }
    }
    m_OpponentDetails.Clear();
  }

  /// <summary>
  /// OpponentCallback is handed to the manager as the completion delegate. It keeps the result in
  /// m_OpponentArgs before forwarding it to the stored callback.
  /// </summary>
  private class OpponentDetails {
    public System.Action<AssetBundleLoadedArgs> m_OpponentCallback;
    public AssetBundleLoadedArgs m_OpponentArgs;
    public string m_OpponentAssetBundle = string.Empty;

    public OpponentDetails(string lOpponentAssetBundle, System.Action<AssetBundleLoadedArgs> lOpponentCallback) {
      m_OpponentAssetBundle = lOpponentAssetBundle;
      m_OpponentCallback = lOpponentCallback;
    }

    public void OpponentCallback(AssetBundleLoadedArgs lAssetBundleLoadedArgs) {
      SingletonMonoBehaviour<TeamAssetBundles>.Instance.Log("Opponent Team Loaded: " + m_OpponentAssetBundle);
      m_OpponentArgs = lAssetBundleLoadedArgs;
      if (m_OpponentCallback != null) {
        m_OpponentCallback(m_OpponentArgs);
      }
    }
  }


#region Debug

  protected void Log(string lMessage) {
    Debug.Log("[TeamAssetBundles] " + lMessage);
  }

  protected void LogWarning(string lMessage) {
    Debug.LogWarning("[TeamAssetBundles] " + lMessage, gameObject);
  }

  protected void LogError(string lMessage) {
    Debug.LogError("[TeamAssetBundles] " + lMessage, gameObject);
  }
#endregion
}
