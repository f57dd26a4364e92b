using GameSparks.Core;
using UnityEngine;
using Xunit;

/// <summary>
/// Local notifications in the booted game (host/Scene.cs): a publisher's reminders are scheduled when the
/// game is suspended.
/// </summary>
public class LocalNotificationTests : System.IDisposable
{
	/// <summary>The game resumes, so its suspension controller lets go of the server time event.</summary>
	public void Dispose()
	{
		Engine.Pause(false);
		Engine.RunFrames(10);
	}

	[Fact]
	public void SuspendingTheGameSchedulesTheComeBackReminder()
	{
		MainSceneBoot.ToMainMenu();

		Engine.Pause(true);

		Assert.Contains(UTNotifications.Manager.Instance.ScheduledNotifications, lScheduled => lScheduled.userData[Notification.METRIC_USER_DATA_KEY] == "ComeBack3");
	}
}
