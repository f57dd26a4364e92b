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

	public CrowdTests()
	{
		MainSceneBoot.ToMainMenu();
		m_Crowd = CrowdController.Instance;
	}

	/// <summary>The pooled source playing the scene's cheer loop (the clip its marker names).</summary>
	AudioSource LoopSource
	{
		get
		{
			AudioClip lLoop = ((FFSoundMarker)MainSceneBoot.Get(m_Crowd, "m_CheerLoop")).GetClip().m_Clips[0].m_Clip;
			return System.Array.Find(AudioPoolManager.Instance.GetComponentsInChildren<AudioSource>(true), s => s.clip == lLoop);
		}
	}

	[Fact]
	public void TheAmbiencePlaysAndTheCheerLoopFadesInTakesABoostAndFadesOut()
	{
		m_Crowd.StartCrowd();
		AudioSource lAmbience = m_Crowd.GetComponent<AudioSource>();
		Assert.True(lAmbience.isPlaying);
		Assert.Same(((AudioPoolClip)MainSceneBoot.Get(m_Crowd, "m_CrowdAmbient")).m_Clip, lAmbience.clip);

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
