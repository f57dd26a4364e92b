using System.Collections.Generic;
using UnityEngine;

/// <summary>The errors and exceptions logged from its making until it is disposed.</summary>
sealed class LoggedErrors : List<string>, System.IDisposable
{
	public LoggedErrors()
	{
		Application.logMessageReceived += OnLog;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= OnLog;
	}

	void OnLog(string lText, string lStack, LogType lType)
	{
		if (lType != LogType.Log && lType != LogType.Warning)
			Add(lText);
	}
}
