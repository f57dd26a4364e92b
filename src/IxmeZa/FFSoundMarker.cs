/*
 * Stores a collection name and a sound name, and resolves or plays them through FFSoundManager.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace IxmeZa
{
	[System.Serializable]
	public class FFSoundMarker
	{
		[FormerlySerializedAs("m_Pool"), SerializeField]
		private string m_Collection;
		[SerializeField] 
		private string m_Sound;

		public string Collection { get { return m_Collection; } }
		public string Sound { get { return m_Sound; } }

		public FFSoundMarker ()
		{
		}

		public FFSoundMarker (string lCollection, string lSound)
		{
			SetSound (lCollection, lSound);
		}

		public void SetSound (string lCollection, string lSound)
		{
			m_Collection = lCollection;
			m_Sound = lSound;
		}

		public AudioPoolRandomClip GetClip ()
		{
			// Logs one error for both a missing manager and a failed lookup, after GetSound may
			// already have logged its own.
			if (FFSoundManager.Instance != null)
			{
				FFSound lSound = FFSoundManager.Instance.GetSound (Collection, Sound);
				if (lSound != null)
				{
					return lSound.Audio;
				}
			}

			Debug.LogError ("Unable to locate FFSoundManager.Instance or no sound found matching this markers data.");
			return null;
		}

		public AudioSource Play (AudioSource lSource = null)
		{
			// With either name empty, no manager, or SoundsOn false, nothing plays and the
			// caller's source is returned unchanged.
			if (!string.IsNullOrEmpty (m_Collection) && !string.IsNullOrEmpty (m_Sound) && FFSoundManager.Instance != null && FFSoundManager.Instance.SoundsOn)
			{
				return FFSoundManager.Instance.Play (m_Collection, m_Sound, lSource);
			}

			return lSource;
		}
	}
}
