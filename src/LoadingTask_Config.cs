/*
 * Loading step that loads generic and league configuration through server data controllers and
 * completes once both report loaded. The getters return null until their data has loaded, and
 * OnHasLoaded fires from EndTask, when the loading state moves past this step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EvneDor.StaticDataAPI.Caches;

public class LoadingTask_Config : LoadingTask {

	public event Action OnHasLoaded;

	private ServerDataControllerRuntime<GenericConfigDataCache, GenericConfig> m_GenericConfigServerController;
	private ServerDataControllerRuntime<TournamentConfigsDataCache, LeagueConfigServer> m_LeagueConfigServerController;
	
	public GenericConfig GenericConfig {
		get {
			if (!m_GenericConfigServerController.HasLoaded) return null;
			return m_GenericConfigServerController.GetData();
		}
	}
	public List<LeagueConfig> LeagueConfigsList {
		get {
			if (!m_LeagueConfigServerController.HasLoaded) return null;
			return m_LeagueConfigServerController.GetData().Configs;
		}
	}

	protected override void StartTask() {
		base.StartTask();

		SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogBootConfigBegin();

		m_GenericConfigServerController = new ServerDataControllerRuntime<GenericConfigDataCache, GenericConfig>();
		// Only the generic config reports failures. A failure logs a metric but does not fail the
		// step, which keeps waiting in Update.
		m_GenericConfigServerController.OnLoadFailed += OnLoadFailed;
		m_GenericConfigServerController.Load();

		m_LeagueConfigServerController = new ServerDataControllerRuntime<TournamentConfigsDataCache, LeagueConfigServer>();
		m_LeagueConfigServerController.Load();

		MessageString = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.LoadingMessage_LoadingConfig);
	}

	public override void EndTask() {
		base.EndTask();
		// Listeners hear of the loaded data only when this step ends, not at TaskComplete.
		if (OnHasLoaded != null) OnHasLoaded();
	}

	public override void Update() {
		if(m_GenericConfigServerController.HasLoaded && m_LeagueConfigServerController.HasLoaded){
			// Removing the handler has no effect if OnLoadFailed has already removed it.
			m_GenericConfigServerController.OnLoadFailed -= OnLoadFailed;
			TaskComplete();
		}
	}

	private void OnLoadFailed(string lError) {
		SingletonMonoBehaviour<BrivaRo.Metrics.FenmevoMetrics>.Instance.LogBootConfigFailure(lError, TaskSeconds);
		m_GenericConfigServerController.OnLoadFailed -= OnLoadFailed;
	}
}
