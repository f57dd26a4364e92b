/*
 * Holds one clip and its playback settings and hands playback to AudioPoolManager, immediately or
 * after a delay. A mixer group passed by the caller takes precedence over the clip's own group.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Audio;

[System.Serializable]
public class AudioPoolClip : BaseAudioPoolClip
{
	public AudioClip m_Clip;

	[Range(0, 1)]
	public float m_Volume = .5f;
	[Range(0, 2), Tooltip("Default is 1")]
	public float m_Pitch = 1;
	public bool m_Loop = false;

	[FormerlySerializedAs("m_delay")]
	public float m_Delay = 0;

	public AudioMixerGroup m_AudioMixerGroup;

	#region Properties

	public float Length
	{
		get { if (m_Clip != null) { return m_Clip.length; } return 0; }
	}

	#endregion

	#region Play Calls
	public AudioSource PlayClip (AudioSource lAudioSource = null, AudioMixerGroup lMixerGroup = null)
	{
		if (m_Clip != null)
		{
			if (lMixerGroup == null && m_AudioMixerGroup != null)
			{
				lMixerGroup = m_AudioMixerGroup;
			}

			// A positive m_Delay queues the clip with the manager, which reserves a pooled source
			// now and plays it after m_Delay seconds; only the immediate branch records the source
			// in m_AudioSource.
			if (m_Delay > 0)
			{
				return AudioPoolManager.Instance.PlayClipTimed (this, lAudioSource, lMixerGroup, m_Delay);
			}
			else
			{
				return m_AudioSource = AudioPoolManager.Instance.PlayClip (this, lAudioSource, lMixerGroup);
			}
		}

		return null;
	}

	public AudioSource PlayClipTimed (float lTime, AudioSource lAudioSource = null, AudioMixerGroup lMixerGroup = null)
	{
		if (m_Clip != null)
		{
			if (lMixerGroup == null && m_AudioMixerGroup != null)
			{
				lMixerGroup = m_AudioMixerGroup;
			}

			return AudioPoolManager.Instance.PlayClipTimed (this, lAudioSource, lMixerGroup, lTime);
		}

		return null;
	}
	#endregion
}
