using FuzzyBase;
using GameSparks.Core;
using IxmeZa;
using UnityEngine;
using Xunit;

/// <summary>
/// The settings popup on the main menu: its toggles reach the sound manager and the music
/// controller and are kept; the account reset its button runs.
/// </summary>
public class SettingsTests
{
	readonly SettingsMenu m_Settings;
	readonly MusicAmbienceController m_Music;
	readonly AudioClip m_MenuTrack = new AudioClip { name = "MenuMusic" };
	readonly AudioClip m_MenuAmbience = new AudioClip { name = "MenuAmbience" };

	public SettingsTests()
	{
		MainSceneBoot.ToMainMenu();
		m_Music = GameController.Instance.MusicController;
		MainSceneBoot.Set(m_Music, "m_Tracks", new[] { new Music { ID = "Menu", Audio = m_MenuTrack } });
		MainSceneBoot.Set(m_Music, "m_AmbientTracks", new[] { new Music { ID = "Menu", Audio = m_MenuAmbience } });
		m_Settings = UI.Instance.GetScreen<SettingsMenu>();
		m_Settings.ShowMenu();
	}

	AudioClip Playing { get { AudioSource lSource = m_Music.GetComponent<AudioSource>(); return lSource.isPlaying ? lSource.clip : null; } }

	[Fact]
	public void MusicAndSoundTogglesSwitchTheMenuMusicAndTheSoundsAndAreKept()
	{
		m_Settings.ButtonEvent_ToggleMusic();
		Assert.False(m_Music.MusicOn);
		Assert.Same(m_MenuAmbience, Playing);

		m_Settings.ButtonEvent_ToggleSound();
		Assert.False(FFSoundManager.Instance.SoundsOn);
		Assert.Null(Playing);

		m_Settings.ButtonEvent_ToggleMusic();
		Assert.True(m_Music.MusicOn);
		Assert.Same(m_MenuTrack, Playing);
		Assert.False(User.Instance.SfxOn);
		Assert.True(User.Instance.MusicOn);
	}

	[Fact]
	public void AccountResetClearsTheServerDataAndTurnsTheSoundsBackOn()
	{
		m_Settings.ButtonEvent_ToggleSound();
		UIButton lButton = new GameObject("ResetButton").AddComponent<UIButton>();
		lButton.onClick.Add(new EventDelegate(m_Settings, "ResetUserAccount"));

		UICamera.SimulateClick(lButton.gameObject);
		Engine.RunFrames(30);

		Assert.Empty(GSServer.Player.ServerData);
		Assert.True(User.Instance.SfxOn);
		Assert.True(FFSoundManager.Instance.SoundsOn);
		Assert.True(UI.Instance.GetScreen<GenericMessage>().IsScreenActive);
	}
}

/// <summary>
/// The game has no language option: the language is the device's, read when the localisation
/// manager wakes; one without a table of its own reads English.
/// </summary>
public class LanguageTests : System.IDisposable
{
	public void Dispose() { Application.systemLanguage = SystemLanguage.English; }

	[Fact]
	public void ADeviceLanguageWithoutItsTableStartsTheGameInEnglish()
	{
		Application.systemLanguage = SystemLanguage.German;

		MainSceneBoot.ToMainMenu();

		Assert.Equal("en", LocalisationManager.Instance.CurrentLanguage);
		Assert.Equal("Login", LocalisationManager.Instance.GetLocalisation(LocalisationEnum.Login));
	}
}
