/*
 * Completes as soon as GameSparks is available, either at start or through its availability event.
 * It fails with the connection error if more than 20 task seconds pass first.
 */
using BrivaRo.Metrics;
using GameSparks.Core;
using UnityEngine;

public class LoadingTask_WaitForGamesparks : LoadingTask
{
	private const int GAMESPARKS_TIMEOUT = 20;

	protected override void StartTask()
	{
		base.StartTask();
		Debug.Log("[LoadingTask_WaitForGamesparks]::Waiting for gamesparks to become available");
		base.MessageString = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.LoadingMessage_ConnectingToServer);
		if (!GS.Available)
		{
			GS.GameSparksAvailable += HandleGamesparksAvailablility;
		}
		else
		{
			TaskCompleteSuccess();
		}
	}

	private void HandleGamesparksAvailablility(bool lAvailable)
	{
		// A false availability report is ignored, which leaves the timeout to decide.
		if (lAvailable)
		{
			TaskCompleteSuccess();
		}
	}

	public override void Update()
	{
		// Checked each frame, so the failure comes on the first frame after 20 seconds.
		if (base.TaskSeconds > GAMESPARKS_TIMEOUT)
		{
			TaskCompleteFailure();
		}
	}

	private void TaskCompleteSuccess()
	{
		Debug.Log("[LoadingTask_WaitForGamesparks]::TaskCompleteSuccess - Gamesparks has reported as available");
		TaskComplete();
	}

	private void TaskCompleteFailure()
	{
		FenmevoMetrics.Instance.LogGameSparksAuthTotalFailure($"GameSparksAvailable event wasn't fired with {GAMESPARKS_TIMEOUT} seconds", 0);
		TaskFailed(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Connection_Error_Message));
	}

	public override void EndTask()
	{
		// The handler is removed at every end, including when it was never added.
		GS.GameSparksAvailable -= HandleGamesparksAvailablility;
		base.EndTask();
	}
}
