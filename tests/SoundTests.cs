/*
 * Builds an audio object with an AudioPoolManager and an FFSoundManager holding one collection
 * named Sfx. Sounds are played through FFSoundMarker, which names a collection and a sound and
 * returns a pooled source, or null. The tests cover pool capacity and reuse, the missing-sound and
 * sounds-off paths, delayed clips on scaled time, and the no-repeat rule of AudioPoolRandomClip.
 * LoggedErrors gathers the errors logged during each test so they can be counted.
 */
using System.Collections.Generic;
using IxmeZa;
using UnityEngine;
using Xunit;

public class SoundTests : System.IDisposable
{
	readonly LoggedErrors m_Errors;

	public SoundTests()
	{
		Engine.Reset();
		m_Errors = new LoggedErrors();
	}

	public void Dispose() { m_Errors.Dispose(); }

	/// <summary>The scene's audio object (the pool and the sound manager) and a collection registered by name.</summary>
	static FFSoundManager Scene(string lSound, params AudioPoolClip[] lClips)
	{
		GameObject lAudio = new GameObject("Audio");
		lAudio.AddComponent<AudioPoolManager>();
		FFSoundManager lManager = lAudio.AddComponent<FFSoundManager>();
		FFSoundCollection lCollection = ScriptableObject.CreateInstance<FFSoundCollection>();
		lCollection.name = "Sfx";
		lCollection.AddClip(lSound, new AudioPoolRandomClip { m_Clips = lClips });
		lManager.AddCollection(lCollection);
		return lManager;
	}

	static AudioPoolClip Clip(float lLength, float lDelay = 0f)
	{
		// Every clip plays at volume 0.8, the value the marker test expects on the source.
		return new AudioPoolClip { m_Clip = new AudioClip { name = "clip", length = lLength }, m_Volume = 0.8f, m_Delay = lDelay };
	}

	[Fact]
	public void MarkerPlaysNamedSoundOnAPooledSourceUntilThePoolIsFull()
	{
		AudioPoolClip lKick = Clip(0.5f);
		FFSoundManager lManager = Scene("Kick", lKick);
		FFSoundMarker lMarker = new FFSoundMarker("Sfx", "Kick");

		AudioSource lSource = lMarker.Play();
		Assert.Same(lKick.m_Clip, lSource.clip);
		Assert.Equal(0.8f, lSource.volume);
		Assert.True(lSource.isPlaying);
		Assert.Same(AudioPoolManager.Instance.transform, lSource.transform.parent);

		// The pool holds 16 sources and never grows.
		for (int i = 1; i < 16; i++)
			Assert.NotNull(lMarker.Play());
		Assert.Null(lMarker.Play());
		// All sixteen clips are 0.5 long, so 0.6 seconds later every source has stopped and the
		// next play succeeds again.
		Engine.RunSeconds(0.6f);
		Assert.False(lSource.isPlaying);
		Assert.NotNull(lMarker.Play());

		// An unknown sound returns null and logs exactly one error.
		Assert.Null(new FFSoundMarker("Sfx", "Missing").Play());
		Assert.Single(m_Errors);
		lManager.SoundsOn = false;
		Assert.Null(lMarker.Play());
	}

	[Fact]
	public void DelayedClipWaitsOnScaledTimeWithItsSourceReserved()
	{
		Scene("Whistle", Clip(2f, 0.5f));
		AudioSource lSource = new FFSoundMarker("Sfx", "Whistle").Play();
		Assert.False(lSource.isPlaying);
		// At time scale 0 the second passes without the 0.5 delay running out. A new PlayClip does
		// not take the reserved source, so that source's clip stays null.
		Time.timeScale = 0f;
		Engine.RunSeconds(1f);
		Assert.False(lSource.isPlaying);
		AudioPoolManager.Instance.PlayClip(new AudioClip { length = 1f }, 1f, 1f, false, null, null);
		Assert.Null(lSource.clip);

		Time.timeScale = 1f;
		// Back at scale 1, 0.4 seconds falls short of the 0.5 delay, while 0.6 in total passes it.
		Engine.RunSeconds(0.4f);
		Assert.False(lSource.isPlaying);
		Engine.RunSeconds(0.2f);
		Assert.True(lSource.isPlaying);
		Assert.Empty(m_Errors);
	}

	[Fact]
	public void RandomClipNeverRepeatsAndUsesEveryClip()
	{
		AudioPoolRandomClip lRandom = new AudioPoolRandomClip { m_Clips = new[] { Clip(1f), Clip(1f), Clip(1f) } };
		var lSeen = new HashSet<AudioPoolClip>();
		AudioPoolClip lLast = null;
		// Over 300 draws from three clips, no two in a row may be the same and all three must
		// appear.
		for (int i = 0; i < 300; i++)
		{
			AudioPoolClip lClip = lRandom.GetClip();
			Assert.NotSame(lLast, lClip);
			lSeen.Add(lClip);
			lLast = lClip;
		}
		Assert.Equal(3, lSeen.Count);
	}
}
