/*
 * Wraps the AudioSource a derived clip last played on, so pitch, stop and playing checks act on
 * that source; with no source, Pitch reads 1 and writes are ignored.
 */
using UnityEngine;

[System.Serializable]
public class BaseAudioPoolClip
{
	protected AudioSource m_AudioSource = null;

	#region Properties
	public float Pitch
	{
		get
		{
			if (m_AudioSource != null)
			{
				return m_AudioSource.pitch;
			}
			return 1;
		}
		set
		{
			if (m_AudioSource != null)
			{
				m_AudioSource.pitch = value;
			}
		}
	}
	#endregion

	#region Generic Audio Calls
	public void Stop()
	{
		if (m_AudioSource != null && m_AudioSource.isPlaying)
		{
			m_AudioSource.Stop();
		}
	}

	public bool IsPlaying ()
	{
		if (m_AudioSource != null && m_AudioSource.isPlaying)
		{
			return true;
		}
		return false;
	}
	#endregion
}
