/*
 * Plays named sounds from a sound collection and keeps the source that PlayClip returns, so
 * StopSound can stop it later. Nothing plays while the user's SFX setting is off.
 */
using UnityEngine;

public class MecanimEvent_Audio : MonoBehaviour 
{
	[SerializeField]
	private AudioSource m_AudioSource = null;
	
	[SerializeField]
	private IxmeZa.FFSoundCollection m_SoundCollection = null;
	
	private AudioSource m_PlayingAudioSource;
	
	public void PlaySound(string lSoundName)
	{
		if(SingletonMonoBehaviour<User>.Instance.SfxOn == false)
		{
			return;
		}

		if(m_SoundCollection == null || string.IsNullOrEmpty(lSoundName) == true)
		{
			return;
		}

		if(m_SoundCollection.ContainsSound(lSoundName))
		{
			// Only the latest source is kept, so an earlier sound that is still playing is
			// replaced here without being stopped.
			m_PlayingAudioSource = m_SoundCollection[lSoundName].Audio.PlayClip(m_AudioSource, null);
		}
		else
		{
			Debug.LogError("MecanimEvent_Audio:PlaySound could not find sound " + lSoundName);
		}
	}
	
	public void StopSound()
	{
		if(m_PlayingAudioSource != null)
		{
			m_PlayingAudioSource.Stop();
			m_PlayingAudioSource = null;
		}
	}
}
