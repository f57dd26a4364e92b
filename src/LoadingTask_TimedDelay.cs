/*
 * Waits about one second of frame time, logging real time at start and end, then completes.
 */
using BrivaRo.Metrics;
using UnityEngine;

public class LoadingTask_TimedDelay : LoadingTask
{
	private const float TIMEOUT = 1f;

	private float m_Timer;

	protected override void StartTask()
	{
		base.StartTask();
		m_Timer = 0f;
		base.MessageString = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.LoadingMessage_ConnectingToServer);
		FenmevoMetrics.Instance.LogTimedDelayStart(Time.realtimeSinceStartup);
	}

	public override void Update()
	{
		// Progress is reported only on the completing frame and clamped, so an overshoot such as
		// 1.02 seconds reports 1.
		if ((m_Timer += Time.deltaTime) >= TIMEOUT)
		{
			ProgressCallback(Mathf.Clamp01(m_Timer / TIMEOUT));
			TaskComplete();
		}
	}

	public override void EndTask()
	{
		base.EndTask();
		FenmevoMetrics.Instance.LogTimedDelayEnd(Time.realtimeSinceStartup);
	}
}
