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

	public SettingsTests()
	{
		MainSceneBoot.ToMainMenu();
		m_Music = GameController.Instance.MusicController;
		m_Settings = UI.Instance.GetScreen<SettingsMenu>();
		m_Settings.ShowMenu();
	}

	AudioSource Source { get { return m_Music.GetComponent<AudioSource>(); } }
	AudioClip Playing { get { return Source.isPlaying ? Source.clip : null; } }

	/// <summary>The clip the scene's music controller holds for an ID among its tracks or its ambience tracks.</summary>
	AudioClip Track(string lField, string lID)
	{
		return System.Array.Find((Music[])MainSceneBoot.Get(m_Music, lField), lTrack => lTrack.ID == lID).Audio;
	}

	/// <summary>
	/// Sound off leaves the menu music; music off then silences it; sound on again plays the menu's ambience and
	/// the toggle's sound on a pooled source; music on plays the menu music.
	/// </summary>
	[Fact]
	public void MusicAndSoundTogglesSwitchTheMenuMusicAndTheSoundsAndAreKept()
	{
		Assert.Same(Track("m_Tracks", "Menu"), Playing);
		m_Settings.ButtonEvent_ToggleSound();
		Assert.False(FFSoundManager.Instance.SoundsOn);
		Assert.Same(Track("m_Tracks", "Menu"), Playing);

		m_Settings.ButtonEvent_ToggleMusic();
		Assert.False(m_Music.MusicOn);
		Assert.Null(Playing);

		m_Settings.ButtonEvent_ToggleSound();
		Assert.Same(Track("m_AmbientTracks", "Menu"), Playing);
		Assert.Contains(AudioPoolManager.Instance.GetComponentsInChildren<AudioSource>(true), lSource => lSource.isPlaying && lSource.clip != null);

		m_Settings.ButtonEvent_ToggleMusic();
		Assert.Same(Track("m_Tracks", "Menu"), Playing);
		Assert.True(User.Instance.SfxOn);
		Assert.True(User.Instance.MusicOn);
	}

	[Fact]
	public void TheGoalMusicPlaysOnce()
	{
		m_Music.Play("Goal");
		Assert.Same(Track("m_Tracks", "Goal"), Playing);
		Engine.RunSeconds(Track("m_Tracks", "Goal").length + 1f);
		Assert.Null(Playing);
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
