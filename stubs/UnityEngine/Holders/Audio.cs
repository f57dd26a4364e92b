// Stand-in for UnityEngine (engine): audio as plain holders (AudioSource, AudioClip, AudioListener, UnityEngine.Audio mixer group).
// Nothing is heard: a source plays from Play until Stop/Pause, or until its clip's length has passed on Time.time.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		/// <summary>Seconds; settable so a host or test can give a clip its duration.</summary>
		public float length { get; set; }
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
		public bool bypassEffects { get; set; }
		public bool bypassListenerEffects { get; set; }
		public float spatialBlend { get; set; }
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

		public void Play()
		{
			m_Playing = true;
			m_Paused = false;
			float lDuration = Duration;
			m_EndTime = lDuration > 0f ? Time.time + lDuration : 0f;
		}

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
	}

	public sealed class AudioListener : Behaviour
	{
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
	}
}
