/*
 * Base for steps run by the loading state. StartTask resets the flags, stores the progress
 * callback and reports 0 before calling the overridable start, and subclasses report completion or
 * failure through the protected helpers.
 */
using UnityEngine;
using System;

public abstract class LoadingTask {

	public string ErrorString { get; private set; }
	public string MessageString { get; protected set; }

	protected System.Action<float> ProgressCallback { get; private set; }

	public bool IsComplete { get; private set; }
	public bool Failed { get; private set; }

	private DateTime m_TaskTime;

	protected LoadingTask() {
	}

	public int TaskSeconds {
		get {
			// Whole seconds since the last reset, truncated.
			return (int)DateTime.Now.Subtract(m_TaskTime).TotalSeconds;
		}
	}

	public virtual float BarPercentage {
		get {
			return 1f;
		}
	}

	public void StartTask(System.Action<float> lProgressCallback) {
		Failed = false;
		IsComplete = false;
		ProgressCallback = lProgressCallback;
		ProgressCallback(0f);
		StartTask();
	}

	/// <summary>
	/// Overrides call base so that the timer behind TaskSeconds restarts.
	/// </summary>
	protected virtual void StartTask() {
		TaskTimeReset();
	}

	public abstract void Update();

	public virtual void EndTask() {
	}

	protected void TaskComplete() {
		// Repeated calls do nothing, so progress 1 is reported only once.
		if (!IsComplete) {
			IsComplete = true;
			ProgressCallback(1f);
		}
	}

	protected void TaskFailed(string lError) {
		Debug.LogError(string.Format("Loading Task Failed: {0} : {1}", GetType().Name , lError));
		IsComplete = false;
		Failed = true;
		ErrorString = lError;
	}

	protected void TaskTimeReset() {
		m_TaskTime = DateTime.Now;
	}
}
