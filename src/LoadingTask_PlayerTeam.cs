/*
 * Loads the asset bundle for the player's selected club, reporting the bundle manager's progress
 * every frame until LoadComplete fires.
 */
using BrivaRo.FFBundleManager;
using BrivaRo.Metrics;

public class LoadingTask_PlayerTeam : LoadingTask
{
	private bool m_Download;

	private int m_DownloadCount;

	public override float BarPercentage => 2f;

	protected override void StartTask()
	{
		base.StartTask();
		m_Download = false;
		m_DownloadCount = 0;
		FenmevoMetrics.Instance.LogBootAssetBundlesBegin();
		base.MessageString = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.LoadingMessage_LoadTeam);
		ClubData clubData = BigDataUtils.RetrieveClubData(SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.CurrentClubSelection);
		AssetBundleManager.LoadedState loadedState = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetLoadedState(clubData.AssetBundleName);
		// When the selected club's bundle is NotLoaded, the selection is reset to the default team
		// and its club data is read again, so the default team's bundle is the one loaded.
		if (loadedState == AssetBundleManager.LoadedState.NotLoaded)
		{
			SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.BootSetDefaultTeam();
			clubData = BigDataUtils.RetrieveClubData(SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.CurrentClubSelection);
			SingletonMonoBehaviour<TeamAssetBundles>.Instance.LoadPlayerTeam(clubData, LoadComplete);
		}
		else
		{
			SingletonMonoBehaviour<TeamAssetBundles>.Instance.LoadPlayerTeam(clubData, LoadComplete);
		}
	}

	public override void Update()
	{
		ProgressCallback(SingletonMonoBehaviour<AssetBundleManager>.Instance.GetLoadingProgress());
	}

	public void LoadComplete(AssetBundleLoadedArgs lAssetBundleLoadedArgs)
	{
		// A null loaded bundle is the only failure signal; it is logged with the elapsed seconds
		// and fails the task.
		if (lAssetBundleLoadedArgs.loadedBundle == null)
		{
			FenmevoMetrics.Instance.LogBootAssetBundlesFailure("Unknown", TaskSeconds);
			TaskFailed("Unknown Error");
		}
		else
		{
			TaskComplete();
		}
	}
}
