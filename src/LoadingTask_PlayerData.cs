/*
 * Loads the player's wallet, inventory, data and free packs from GameSparks one at a time, then
 * starts the store manager in EndTask. Each DataRequest wraps a loader that reports success
 * through an Action<bool>. Only the head of the queue runs, and OnQueuedRequestComplete dequeues
 * it and either starts the next load or finishes the task. Any single failure fails the whole
 * task. StartTask also links XP currency updates to the experience handler.
 */
using System;
using System.Collections.Generic;
using BrivaRo.Metrics;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

public class LoadingTask_PlayerData : LoadingTask
{
	/// <summary>
	/// Holds the outcome of one loader call; Complete and Success are reset on every
	/// ProcessRequest, so they describe only the latest call.
	/// </summary>
	private class DataRequest
	{
		public delegate void RequestDelegate(Action<bool> lCallback);

		private RequestDelegate m_Request;

		private Action m_Callback;

		public bool Complete { get; private set; }

		public bool Success { get; private set; }

		public DataRequest(RequestDelegate lRequest, Action lOnComplete)
		{
			m_Request = lRequest;
			m_Callback = lOnComplete;
		}

		public void ProcessRequest()
		{
			Complete = false;
			Success = false;
			// The flags are set before m_Callback runs, so the queue handler can read Success on
			// the request it dequeues.
			m_Request(delegate(bool lSuccess)
			{
				Complete = true;
				Success = lSuccess;
				m_Callback();
			});
		}
	}

	private DataRequest m_PrimaryRequest;

	private DataRequest[] m_Requests;

	private GameSparksManager m_GameSparks;

	private Queue<DataRequest> m_RequestQueue;

	protected override void StartTask()
	{
		base.StartTask();
		FenmevoMetrics.Instance.LogBootPlayerDataBegin();
		base.MessageString = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.LoadingMessage_LoadingPlayerData);
		m_GameSparks = UnityEngine.Object.FindObjectOfType<GameSparksManager>();
		Debug.Log("[LoadingStatePlayerData]::Loading Player Data for User ID: " + m_GameSparks.authenticationData.UserId);
		m_RequestQueue = new Queue<DataRequest>();
		m_RequestQueue.Enqueue(new DataRequest(SingletonMonoBehaviour<BigDataController>.Instance.LoadGameSparksWallet, OnQueuedRequestComplete));
		m_RequestQueue.Enqueue(new DataRequest(SingletonMonoBehaviour<BigDataController>.Instance.LoadGameSparksInventory, OnQueuedRequestComplete));
		m_RequestQueue.Enqueue(new DataRequest(SingletonMonoBehaviour<BigDataController>.Instance.LoadGameSparksData, OnQueuedRequestComplete));
		m_RequestQueue.Enqueue(new DataRequest(SingletonMonoBehaviour<BigDataController>.Instance.LoadGameSparksFreePacks, OnQueuedRequestComplete));
		// Only the head starts, and it stays in the queue until it completes, so Dequeue in the
		// handler always returns the request that just finished.
		m_RequestQueue.Peek().ProcessRequest();
		Currency currency = SingletonMonoBehaviour<BigDataController>.Instance.GetCurrency(CurrencyData.eType.XP);
		// Removing before adding prevents a second subscription when the task runs again.
		currency.OnCurrencyUpdate -= SingletonMonoBehaviour<BigDataController>.Instance.Experience.OnUpdate;
		currency.OnCurrencyUpdate += SingletonMonoBehaviour<BigDataController>.Instance.Experience.OnUpdate;
	}

	public override void Update()
	{
	}

	public override void EndTask()
	{
		base.EndTask();
		SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.Init();
	}

	private void TaskCompleteSuccess()
	{
		TaskComplete();
	}

	private void TaskCompleteFailed(string lMessage, string lError)
	{
		// The failure is logged with the elapsed task seconds, and TaskFailed receives lError.
		FenmevoMetrics.Instance.LogBootPlayerDataFailure(lError, TaskSeconds);
		TaskFailed(lError);
	}

	private void OnQueuedFTUXRequestComplete()
	{
		OnQueuedRequestComplete();
	}

	private void OnQueuedRequestComplete()
	{
		// Example: if the inventory load fails, its request is dequeued here and the task fails,
		// so data and free packs are never requested.
		DataRequest dataRequest = m_RequestQueue.Dequeue();
		if (dataRequest.Success)
		{
			if (m_RequestQueue.Count > 0)
			{
				m_RequestQueue.Peek().ProcessRequest();
			}
			else
			{
				TaskCompleteSuccess();
			}
		}
		else
		{
			TaskCompleteFailed(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Error_Connectivity), "Unknown");
		}
	}

	private void CheckForComplete()
	{
		int lCompleteCount = 0;
		int lSuccessCount = 0;
		for (int i = 0; i < m_Requests.Length; i++)
		{
			if (m_Requests[i].Complete)
			{
				lCompleteCount++;
				if (m_Requests[i].Success)
				{
					lSuccessCount++;
				}
			}
		}
		if (lCompleteCount == m_Requests.Length)
		{
			if (lSuccessCount == m_Requests.Length)
			{
				TaskComplete();
			}
			else
			{
				TaskCompleteFailed(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Error_Connectivity), "Unknown");
			}
		}
	}
}
