using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Owns a fixed pool of AudioSources created in Awake; it never grows, so more than m_PreLoatCount
/// simultaneous sounds yield null sources.
/// </summary>
public class AudioPoolManager : SingletonMonoBehaviour<AudioPoolManager>
{
	[SerializeField] 
	private int m_PreLoatCount	= 16;
	public Transform m_PositionTracking;
	private AudioListener m_Listener;

	protected class AudioPoolClipTimed
	{
		public AudioPoolClip m_AudioPoolClip;        // clip
		public float m_Time;                        // remaining time
		public AudioSource m_AudioSource;                // use that audio source
		public AudioMixerGroup m_AudioMixerGroup;

		public AudioPoolClipTimed(AudioPoolClip lAudioPoolClip, AudioSource lAudioSource, AudioMixerGroup lMixerGroup, float lTime)
		{
			m_AudioPoolClip = lAudioPoolClip;
			m_Time = lTime;
			m_AudioSource = lAudioSource;
			m_AudioMixerGroup = lMixerGroup;
		}
	}

	/// <summary>
	/// A reserved source has been handed out but not started yet, so FindAudioSource must not give
	/// it out again while it is still silent.
	/// </summary>
	private List<AudioSource> m_AudiosSourceStack = null;			// list holding all AudioSources
	private List<AudioSource> m_ReservedAudiosSourceStack = null;	// list holding reserved AudioSorces
	private List<AudioPoolClipTimed> m_TimedAudio = null;			// list holding all timed audio calls
	private List<AudioSource> m_RestoreOnUnpause = null;

	public override void Awake ()
	{
		base.Awake ();
		m_ReservedAudiosSourceStack = new List<AudioSource>();

		AudioSource newAudioSource = null;
		GameObject newAudioSourceObj = null;

		m_Transform = this.transform;

		m_Listener = GetComponentInChildren<AudioListener>();

		m_AudiosSourceStack = new List<AudioSource>();
		for (int i = 0; i < m_PreLoatCount; i++)
		{
			newAudioSourceObj = new GameObject();
			newAudioSourceObj.name = string.Format ("PickupAudio {0}", i + 1);
			newAudioSource = newAudioSourceObj.AddComponent<AudioSource>();
			// we don't want to affect the audio clips
			newAudioSource.bypassEffects = true;
			newAudioSource.bypassListenerEffects = true;
			// 0 makes pooled sources fully 2D, so the manager's tracked position does not change
			// what is heard.
			newAudioSource.spatialBlend = 0;

			Generic.ObjectAttach (newAudioSourceObj.transform, m_Transform);
			m_AudiosSourceStack.Add (newAudioSource);
		}

		m_TimedAudio = new List<AudioPoolClipTimed>();
	}

	private void Update()
	{
		if (m_TimedAudio.Count > 0)
		{
			// Iterates backwards so RemoveAt does not shift entries not yet visited.
			for (int i = m_TimedAudio.Count-1; i >=0; i--)
			{
				// Uses scaled deltaTime, so delays stop counting while timeScale is 0.
				m_TimedAudio[i].m_Time -= Time.deltaTime;
				if (m_TimedAudio[i].m_Time <= 0)
				{
					// A null source stored at schedule time means PlayClip tries the pool again
					// when the delay expires.
					PlayClip (m_TimedAudio[i].m_AudioPoolClip, m_TimedAudio[i].m_AudioSource, m_TimedAudio[i].m_AudioMixerGroup);
					m_TimedAudio.RemoveAt (i);
				}
			}
		}

		if (m_PositionTracking != null)
		{
			m_Transform.position = m_PositionTracking.position;
		}
	}

	/// <summary>
	/// Plays a pooled audio clip after a certain delay.
	/// </summary>
	/// <param name="lPoolClip">Audio to play</param>
	/// <param name="lAudioSource">Audio source to use, a free pooled one is used when null</param>
	/// <param name="lMixerGroup">Mixer group the audio is routed to</param>
	/// <param name="lTime">Delay in seconds</param>
	public UnityEngine.AudioSource PlayClipTimed (AudioPoolClip lPoolClip, AudioSource lAudioSource, AudioMixerGroup lMixerGroup, float lTime)
	{
		if (lAudioSource == null)
		{
			lAudioSource = FindAudioSource();
		}

		// The reservation taken by FindAudioSource keeps this source from being handed out during
		// the delay.
		m_TimedAudio.Add (new AudioPoolClipTimed (lPoolClip, lAudioSource, lMixerGroup, lTime));

		return lAudioSource;
	}

	public UnityEngine.AudioSource PlayClip (AudioPoolClip lPoolClip, AudioSource lAudioSource, AudioMixerGroup lMixerGroup)
	{
		return PlayClip (lPoolClip.m_Clip, lPoolClip.m_Volume, lPoolClip.m_Pitch, lPoolClip.m_Loop, lAudioSource, lMixerGroup);
	}

	/// <summary>
	/// Plays an audio clip 
	/// </summary>
	/// <param name="lClip">Audio to play</param>
	/// <param name="lVolume">Audio's volume</param>
	/// <param name="lPitch">Audio pitch</param>
	/// <param name="lLoop">Does the audio loop</param>
	/// <param name="lAudioSource">Audio source to use, a free pooled one is used when null</param>
	/// <param name="lMixerGroup">Mixer group the audio is routed to</param>
	public UnityEngine.AudioSource PlayClip (AudioClip lClip, float lVolume, float lPitch, bool lLoop, AudioSource lAudioSource, AudioMixerGroup lMixerGroup)
	{
		if (lAudioSource == null)
		{
			lAudioSource = FindAudioSource();
		}

		if (lAudioSource != null)
		{
			lAudioSource.clip = lClip;
			lAudioSource.pitch = lPitch;
			lAudioSource.loop = lLoop;
			lAudioSource.volume = lVolume;
			lAudioSource.outputAudioMixerGroup = lMixerGroup != null ? lMixerGroup : null;
			lAudioSource.Play();
			
			// Starting playback frees the reservation; isPlaying now keeps the source out of the
			// free set.
			if (m_ReservedAudiosSourceStack.Contains (lAudioSource))
			{
				m_ReservedAudiosSourceStack.Remove (lAudioSource);
			}
		}
		return lAudioSource;
	}

	private AudioSource FindAudioSource()
	{
		if (m_ReservedAudiosSourceStack != null)
		{
			// find an audio source which is not used
			for (int i = 0; i < m_AudiosSourceStack.Count; i++)
			{
				// Free means neither playing, reserved nor waiting to be resumed; a paused source
				// reports not playing, so it is checked separately.
				if (!m_AudiosSourceStack[i].isPlaying && !m_ReservedAudiosSourceStack.Contains (m_AudiosSourceStack[i])
					&& (m_RestoreOnUnpause == null || !m_RestoreOnUnpause.Contains (m_AudiosSourceStack[i])))
				{
					m_ReservedAudiosSourceStack.Add (m_AudiosSourceStack[i]);
					return m_AudiosSourceStack[i];
				}
			}
		}

		return null;
	}

	public void Pause()
	{
		// Only sources playing at this moment are resumed later; calling Pause twice loses the
		// first list.
		m_RestoreOnUnpause = new List<AudioSource>();
		for (int i = 0; i < m_AudiosSourceStack.Count; i++)
		{
			if (m_AudiosSourceStack[i].isPlaying)
			{
				m_AudiosSourceStack[i].Pause();
				m_RestoreOnUnpause.Add (m_AudiosSourceStack[i]);
			}
		}
	}

	public void UnPause()
	{
		if (m_RestoreOnUnpause != null)
		{
			for (int i = 0; i < m_RestoreOnUnpause.Count; i++)
			{
				m_RestoreOnUnpause[i].UnPause();
			}

			m_RestoreOnUnpause.Clear();
		}
	}
}
