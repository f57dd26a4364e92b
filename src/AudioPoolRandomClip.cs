/*
 * Picks one entry from a set of AudioPoolClip settings and plays it through that entry, so volume,
 * pitch and delay come from the chosen entry. The mixer group falls back to this set's group when
 * the caller passes none. GetClip avoids picking the same index twice in a row, and the picked
 * entry is kept so CurrentClip can report it while it plays.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Audio;

[System.Serializable]
public class AudioPoolRandomClip : BaseAudioPoolClip
{
	[FormerlySerializedAs("m_audio")]
	public AudioMixerGroup m_AudioMixerGroup;
	public AudioPoolClip[] m_Clips;			// the audio clips which the PickupAudioGroup will randomly pick

	private AudioPoolClip m_CurrentClip;
	private int m_LastPlayed = -1;

	#region Properties

	public float Length
	{
		// Reports the length of the first entry only, whichever entry is actually played.
		get { if (m_Clips != null && m_Clips.Length > 0) { return m_Clips[0].m_Clip.length; } return 0; }
	}

	public AudioPoolClip CurrentClip
	{
		get
		{
			if (m_CurrentClip != null && m_CurrentClip.IsPlaying())
			{
				return m_CurrentClip;
			}
			return null;
		}
	}

	#endregion

	#region Play Calls

	public AudioSource PlayClip(AudioSource lAudioSource = null, AudioMixerGroup lMixerGroup = null)
	{
		if (m_Clips != null && m_Clips.Length > 0)
		{
			if (lMixerGroup == null && m_AudioMixerGroup != null)
			{
				lMixerGroup = m_AudioMixerGroup;
			}
			m_CurrentClip = GetClip();
			if (m_CurrentClip == null)
			{
				return null;
			}

			return m_AudioSource = m_CurrentClip.PlayClip (lAudioSource, lMixerGroup);
		}

		return null;
	}

	public AudioSource PlayClipTimed (float lTime, AudioSource lAudioSource = null, AudioMixerGroup lMixerGroup = null)
	{
		if (m_Clips != null && m_Clips.Length > 0)
		{
			if (lMixerGroup == null && m_AudioMixerGroup != null)
			{
				lMixerGroup = m_AudioMixerGroup;
			}

			m_CurrentClip = GetClip();

			if (m_CurrentClip == null)
			{
				return null;
			}

			return m_CurrentClip.PlayClipTimed (lTime, lAudioSource, lMixerGroup);
		}

		return null;
	}
	#endregion

	#region Custom Calls
	public AudioPoolClip GetClip ()
	{
		if (m_Clips != null && m_Clips.Length > 0)
		{
			// A single entry is returned without updating m_LastPlayed.
			if (m_Clips.Length == 1)
			{
				return m_Clips[0];
			}
			else
			{
				int newIndex = 0;
				if (m_LastPlayed > -1)
				{
					// Drawing from n-1 indices and shifting those at or above the last one skips
					// the last index: with 4 clips and last 2, a draw of 0, 1 or 2 maps to 0, 1 or
					// 3.
					newIndex = Random.Range (0, m_Clips.Length - 1);
					if (newIndex >= m_LastPlayed)
						newIndex++;
				}
				else
				{
					newIndex = Random.Range (0, m_Clips.Length);
				}

				m_LastPlayed = newIndex;

				return m_Clips[newIndex];
			}
		}
		return null;
	}

	#endregion
}
