// Stand-in for UnityEngine (engine): audio as plain holders (AudioSource, AudioClip, AudioListener, UnityEngine.Audio mixer).
// Nothing is heard: a source plays from Play until Stop/Pause, or until its clip's length has passed on Time.time.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		/// <summary>Seconds; settable so a host or test can give a clip its duration.</summary>
		public float length { get; set; }
		public int frequency { get; set; } = 44100;
		public int channels { get; set; } = 2;
		public int samples { get { return (int)(length * frequency); } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_Playing;
		bool m_Paused;
		float m_EndTime;
		float m_Remaining;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool bypassEffects { get; set; }
		public bool bypassListenerEffects { get; set; }
		public bool bypassReverbZones { get; set; }
		public float spatialBlend { get; set; }
		public int priority { get; set; } = 128;
		public float panStereo { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public bool ignoreListenerPause { get; set; }
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

		/// <summary>Seconds the clip takes at this pitch; 0 when it has no known length (it then plays until stopped).</summary>
		float Duration { get { return clip != null && clip.length > 0f ? clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f) : 0f; } }

		public bool isPlaying
		{
			get
			{
				if (m_Playing && !m_Paused && !loop && m_EndTime > 0f && Time.time >= m_EndTime)
					m_Playing = false;
				return m_Playing && !m_Paused;
			}
		}

		public float time
		{
			get { return m_Playing && m_EndTime > 0f ? Mathf.Max(0f, Duration - (m_Paused ? m_Remaining : m_EndTime - Time.time)) : 0f; }
			set { if (m_Playing && Duration > 0f) m_EndTime = Time.time + Duration - value; }
		}

		public void Play()
		{
			m_Playing = true;
			m_Paused = false;
			float lDuration = Duration;
			m_EndTime = lDuration > 0f ? Time.time + lDuration : 0f;
		}

		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); if (m_EndTime > 0f) m_EndTime += delay; }

		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
		}

		public void Pause()
		{
			if (!isPlaying)
				return;
			m_Paused = true;
			m_Remaining = m_EndTime - Time.time;
		}

		public void UnPause()
		{
			if (!m_Paused)
				return;
			m_Paused = false;
			if (m_EndTime > 0f)
				m_EndTime = Time.time + m_Remaining;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer { get; set; }
	}

	/// <summary>Exposed parameters are kept by name.</summary>
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();

		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		public bool SetFloat(string name, float value)
		{
			m_Values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) { return m_Values.TryGetValue(name, out value); }
		public bool ClearFloat(string name) { return m_Values.Remove(name); }
		public AudioMixerGroup[] FindMatchingGroups(string subPath) { return new AudioMixerGroup[0]; }
	}
}
