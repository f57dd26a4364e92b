/*
 * Runs device performance detection once per task instance and sends newly calculated results to
 * the server before completing; a later StartTask on the same instance completes at once because
 * m_Detected stays true.
 */
using BrivaRo.Metrics;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;

public class LoadingTask_DetectPerformance : LoadingTask
{
	private bool m_Detected;

	protected override void StartTask()
	{
		base.StartTask();
		FenmevoMetrics.Instance.LogBootPerformanceDetectionBegin();
		if (!m_Detected)
		{
			base.MessageString = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Loading);
			SingletonMonoBehaviour<PerformanceDetector>.Instance.onDetectionComplete += OnDetectionComplete;
			SingletonMonoBehaviour<PerformanceDetector>.Instance.calculatePerformanceLevel();
		}
		else
		{
			TaskComplete();
		}
	}

	public override void Update()
	{
	}

	private void OnDetectionComplete(bool lPrecalculated)
	{
		// The handler is removed first, so a later detection does not call it again.
		SingletonMonoBehaviour<PerformanceDetector>.Instance.onDetectionComplete -= OnDetectionComplete;
		if (!lPrecalculated)
		{
			LogEventRequest_StorePerformanceResults lRequest = new LogEventRequest_StorePerformanceResults();
			// The device string puts the detector's model first and Unity's model in parentheses,
			// as in "A (B)".
			lRequest.Set_Device(string.Format("{1} ({0})", SystemInfo.deviceModel, SingletonMonoBehaviour<PerformanceDetector>.Instance.fetchDeviceModel()));
			lRequest.Set_QualityLevel(SingletonMonoBehaviour<PerformanceDetector>.Instance.performanceLevel.ToString());
			lRequest.Set_YearClass(SingletonMonoBehaviour<PerformanceDetector>.Instance.yearClass);
			// With an empty callback, the outcome of storing results is ignored and completion
			// does not wait for it.
			lRequest.Send(delegate
			{
			});
		}
		m_Detected = true;
		TaskComplete();
	}
}
