using IxmeZa;
using UnityEngine;
using Xunit;

/// <summary>
/// The crowd in a match, as the game HUD drives it: the crowd's ambience plays while sound
/// effects are on; a looping cheer fades in to its volume (a full step each fade time), takes a
/// boost, and fades out to silence and stops.
/// </summary>
public class CrowdTests
{
	readonly CrowdController m_Crowd;
	readonly AudioPoolClip m_Ambience = new AudioPoolClip { m_Clip = new AudioClip { name = "Crowd", length = 60f }, m_Volume = 1f, m_Loop = true };
	readonly AudioPoolClip m_Loop = new AudioPoolClip { m_Clip = new AudioClip { name = "CheerLoop", length = 10f }, m_Volume = 0.6f, m_Loop = true };

	public CrowdTests()
	{
		MainSceneBoot.ToMainMenu();
		FFSoundCollection lCollection = ScriptableObject.CreateInstance<FFSoundCollection>();
		lCollection.name = "Crowd";
		lCollection.AddClip("Cheer", new AudioPoolRandomClip { m_Clips = new[] { new AudioPoolClip { m_Clip = new AudioClip { name = "Cheer", length = 2f }, m_Volume = 1f } } });
		lCollection.AddClip("CheerLoop", new AudioPoolRandomClip { m_Clips = new[] { m_Loop } });
		FFSoundManager.Instance.AddCollection(lCollection);
		m_Crowd = CrowdController.Instance;
		MainSceneBoot.Set(m_Crowd, "m_CrowdAmbient", m_Ambience);
		MainSceneBoot.Set(m_Crowd, "m_CheerSound", new FFSoundMarker("Crowd", "Cheer"));
		MainSceneBoot.Set(m_Crowd, "m_CheerLoop", new FFSoundMarker("Crowd", "CheerLoop"));
		MainSceneBoot.Set(m_Crowd, "m_FadeInTime", 1f);
		MainSceneBoot.Set(m_Crowd, "m_FadeOutTime", 0.5f);
		MainSceneBoot.Set(m_Crowd, "m_VolumeBoost", 0.3f);
	}

	AudioSource LoopSource
	{
		get { return System.Array.Find(AudioPoolManager.Instance.GetComponentsInChildren<AudioSource>(true), s => s.clip == m_Loop.m_Clip); }
	}

	[Fact]
	public void TheAmbiencePlaysAndTheCheerLoopFadesInTakesABoostAndFadesOut()
	{
		m_Crowd.StartCrowd();
		AudioSource lAmbience = m_Crowd.GetComponent<AudioSource>();
		Assert.True(lAmbience.isPlaying);
		Assert.Same(m_Ambience.m_Clip, lAmbience.clip);

		m_Crowd.StartCheer(true);
		AudioSource lLoop = LoopSource;
		Assert.Equal(0f, lLoop.volume);
		Engine.RunSeconds(0.5f);
		Assert.Equal(0.5f, lLoop.volume, 2);
		Engine.RunSeconds(1f);
		Assert.Equal(0.6f, lLoop.volume, 3);

		m_Crowd.BoostVolume();
		Engine.RunSeconds(1f);
		Assert.Equal(0.9f, lLoop.volume, 3);
		m_Crowd.EndBoost();
		m_Crowd.StopCheer();
		Engine.RunSeconds(1.5f);
		Assert.Equal(0f, lLoop.volume);
		Assert.False(lLoop.isPlaying);

		m_Crowd.StopCrowd();
		Assert.False(lAmbience.isPlaying);
	}

	[Fact]
	public void WithSoundEffectsOffNeitherTheAmbienceNorTheLoopPlays()
	{
		UI.Instance.GetScreen<SettingsMenu>().ButtonEvent_ToggleSound();

		m_Crowd.StartCrowd();
		m_Crowd.StartCheer(true);

		Assert.Null(m_Crowd.GetComponent<AudioSource>());
		Assert.Null(LoopSource);
	}
}
