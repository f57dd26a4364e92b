/*
 * Loading step that makes sure asset bundles are downloaded. Each start begins at most one
 * download: the current club's bundle, or else the first unloaded bundle in the asset database.
 * The step completes when that download finishes, when nothing needed downloading, or after a
 * timeout.
 */
using UnityEngine;
using System;
using BrivaRo.FFBundleManager;

public class LoadingTask_AssetBundles : LoadingTask {

	private Boolean m_Download = false;

	private int m_DownloadCount = 0;
	private float m_Timer;
	private const float m_TimeOut = 15f;

	public override float BarPercentage {
		get {
			// A weight of 30 against the default of 1 gives this step thirty times the default
			// share of the bar.
			return 30;
		}
	}

	protected override void StartTask() {
		base.StartTask();

		m_Download = false;
		m_DownloadCount = 0;
		m_Timer = 0f;

		SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogDownloadAssetBundlesTask();

		MessageString = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.LoadingMessage_ExtraDataDownload);

		ClubData lClubData = BigDataUtils.RetrieveClubData(SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.CurrentClubSelection);

		AssetBundleManager.LoadedState lLoadedState = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetLoadedState(lClubData.AssetBundleName);

		if (lLoadedState == AssetBundleManager.LoadedState.NotLoaded) {
			DownloadBundle(lClubData.AssetBundleName);
		} else {

			foreach (AssetBundleInfo lInfo in SingletonMonoBehaviour<AssetBundleManager>.Instance.AssetDatabase.assetBundles) {
				lLoadedState = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetLoadedState(lInfo.Name);
				if (lLoadedState == AssetBundleManager.LoadedState.NotLoaded) {
					DownloadBundle(lInfo.Name);
					break;
				}
			}
		}

		// No download was started, so the step finishes at once, before its first Update.
		if(m_DownloadCount == 0) {
			TaskComplete();
		}
	}

	void DownloadBundle(string lBundleNane) {

		if (m_Download == false) {
			m_Download = true;
			SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogDownloadAssetBundlesBegin();
		}
		m_DownloadCount++;
		SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundle(lBundleNane, 0, DownloadComplete);
		
	}

	public override void Update() {
		ProgressCallback(SingletonMonoBehaviour<AssetBundleManager>.Instance.GetLoadingProgress());

		//if we have been playing around for >15s cancel  everything and bring us back otherwise we get stuck gettign no download and no app
		m_Timer += Time.deltaTime;
		// After 15 seconds with a download still counted, all downloads are cancelled and the step
		// completes rather than fails, so loading continues.
		if(m_Timer >= m_TimeOut && m_DownloadCount > 0) {
			Debug.LogWarning("LoadingTask_AssetBundles: Time out");
			SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogDownloadAssetBundlesTimeOut();
			SingletonMonoBehaviour<AssetBundleManager>.Instance.CancelAllDownloads();
			TaskComplete();
		}
	}

	public void DownloadComplete(AssetBundleLoadedArgs lAssetBundleLoadedArgs) {
		if (lAssetBundleLoadedArgs.loadedBundle != null) {
			SingletonMonoBehaviour<AssetBundleManager>.Instance.UnloadAssetBundle(lAssetBundleLoadedArgs.bundleName);
			// Checked before the decrement, so a count of 1 means this was the last pending
			// download.
			if (m_Download && m_DownloadCount <= 1) {
				m_Download = false;
				TaskComplete();
			}
			m_DownloadCount--;
		} else {
			// A failed download logs only once and leaves the count unchanged, so the step can
			// then end only through the timeout in Update.
			if (m_Download == true) {
				m_Download = false;
				SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogBootAssetBundlesFailure(lAssetBundleLoadedArgs.bundleName, TaskSeconds);
			}
		}
	}
}
