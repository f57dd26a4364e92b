using UnityEngine;
using Xunit;

/// <summary>
/// Bulletins the game queues: one that asks to show at once does so over the main menu, the
/// next follows when it closes, each kept as seen; none shows over a popup, and a waiting one
/// shows at the manager's next check (every two minutes).
/// </summary>
public class BulletinTests
{
	BulletinPopup m_Popup;

	public BulletinTests()
	{
		MainSceneBoot.ToMainMenu(() =>
		{
			m_Popup = UI.Instance.GetScreen<BulletinPopup>();
			MainSceneBoot.Set(UI.Instance.GetScreen<MainMenu>(), "m_AllowBulletin", true);
			MainSceneBoot.Set(BulletinManager.Instance, "m_BulletinPopups", new[]
			{
				Bulletin("Welcome", lData => { MainSceneBoot.Set(lData, "m_Check_OnBoot", true); MainSceneBoot.Set(lData, "m_Version", 2); }),
				Bulletin("ChallengeEventsStarted", lData => MainSceneBoot.Set(lData, "m_Show_Immediate", true)),
			});
		});
	}

	BulletinData Bulletin(string lId, System.Action<BulletinData> lSetUp)
	{
		BulletinData lData = new BulletinData();
		MainSceneBoot.Set(lData, "m_ID", lId);
		MainSceneBoot.Set(lData, "m_UIPopup", m_Popup);
		MainSceneBoot.Set(lData, "m_Check_FTUXRequest", Resources.Load<FTUXRequest>("FTUX/FirstRunComplete"));
		lSetUp(lData);
		return lData;
	}

	[Fact]
	public void AQueuedBulletinShowsOverTheMainMenuThenTheNextAndIsKeptAsSeen()
	{
		BulletinManager.Instance.QueueBulletin("ChallengeEventsStarted");
		BulletinManager.Instance.QueueBulletin("Welcome");
		Engine.RunFrames(5);
		Assert.True(m_Popup.IsScreenActive);

		m_Popup.CloseMenu();
		Engine.RunFrames(30);
		Assert.True(m_Popup.IsScreenActive);
		m_Popup.CloseMenu();
		Engine.RunFrames(30);

		string lSeen;
		Assert.True(User.Instance.GetSetting("Welcome", out lSeen));
		Assert.Equal("2", lSeen);
		Assert.True(User.Instance.GetSetting("ChallengeEventsStarted", out lSeen));
	}

	[Fact]
	public void ABulletinWaitsWhileAPopupIsOpen()
	{
		SettingsMenu lSettings = UI.Instance.GetScreen<SettingsMenu>();
		lSettings.ShowMenu();
		BulletinManager.Instance.QueueBulletin("ChallengeEventsStarted");
		Engine.RunFrames(30);
		Assert.False(m_Popup.IsScreenActive);

		lSettings.CloseMenu();
		Engine.RunSeconds(60);
		Assert.False(m_Popup.IsScreenActive);
		Engine.RunSeconds(61);
		Assert.True(m_Popup.IsScreenActive);
	}
}
