using UnityEngine;
using Xunit;

/// <summary>
/// Bulletins: the welcome, due at boot, shows over the main menu; the new event's announcement,
/// queued meanwhile, follows when it closes; each is kept as seen. None shows over a popup, and a
/// waiting one shows at the manager's next check (every two minutes).
/// </summary>
public class BulletinTests
{
	readonly WelcomeBulletin m_Welcome;
	readonly ChallengeEventsPopup m_Event;

	public BulletinTests()
	{
		MainSceneBoot.ToMainMenu();
		m_Welcome = UI.Instance.GetScreen<WelcomeBulletin>();
		m_Event = UI.Instance.GetScreen<ChallengeEventsPopup>();
		Engine.RunSeconds(3);
	}

	[Fact]
	public void TheWelcomeShowsAtBootThenAQueuedBulletinAndEachIsKeptAsSeen()
	{
		Assert.True(m_Welcome.IsScreenActive);
		BulletinManager.Instance.QueueBulletin("ChallengeEventsStarted");
		Engine.RunFrames(5);
		Assert.False(m_Event.IsScreenActive);

		m_Welcome.ButtonEvent_OkButton();
		Engine.RunFrames(30);
		Assert.True(m_Event.IsScreenActive);
		m_Event.HideMenu();
		Engine.RunFrames(30);

		string lSeen;
		Assert.True(User.Instance.GetSetting("Welcome", out lSeen));
		Assert.Equal("1", lSeen);
		Assert.True(User.Instance.GetSetting("ChallengeEventsStarted", out lSeen));
	}

	[Fact]
	public void ABulletinWaitsWhileAPopupIsOpen()
	{
		m_Welcome.ButtonEvent_OkButton();
		SettingsMenu lSettings = UI.Instance.GetScreen<SettingsMenu>();
		lSettings.ShowMenu();
		BulletinManager.Instance.QueueBulletin("ChallengeEventsStarted");
		Engine.RunFrames(30);
		Assert.False(m_Event.IsScreenActive);

		lSettings.CloseMenu();
		Engine.RunSeconds(60);
		Assert.False(m_Event.IsScreenActive);
		Engine.RunSeconds(61);
		Assert.True(m_Event.IsScreenActive);
	}
}
