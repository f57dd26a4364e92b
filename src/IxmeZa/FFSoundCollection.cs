/*
 * Stores named sound entries as an asset, each pairing a name with an AudioPoolRandomClip. Name
 * lookups scan the list until OptimizeLookup builds a dictionary, after which the dictionary alone
 * answers them, so AddClip keeps both in step.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxmeZa
{
	[System.Serializable]
	public class FFSound
	{
		[SerializeField] 
		private string			m_SoundName;
		[SerializeField] 
		private AudioPoolRandomClip	m_Audio;

		public string Name { get { return m_SoundName; } }
		public AudioPoolRandomClip Audio { get { return m_Audio; } }

		public FFSound ()
		{
		}

		public FFSound (string lName, AudioPoolRandomClip lClip)
		{
			m_SoundName = lName;
			m_Audio = lClip;
		}
	}

	[CreateAssetMenu (menuName = "BrivaRo/Audio/FFSoundCollection")]
	public class FFSoundCollection : ScriptableObject
	{
		[SerializeField] 
		private List<FFSound>				m_Sounds;
		/// <summary>
		/// Private and not marked for serialization, so it is null on load until OptimizeLookup
		/// fills it.
		/// </summary>
		private Dictionary<string, FFSound> m_Lookup;

		/// <summary>
		/// Get the sound specified by lSoundName
		/// </summary>
		/// <param name="lSoundName">L sound name.</param>
		public FFSound this[string lSoundName]
		{
			get
			{
				if (m_Lookup != null)
				{
					// Once the dictionary exists, a missing name returns null without falling back
					// to the list.
					if (m_Lookup.ContainsKey (lSoundName))
					{
						return m_Lookup[lSoundName];
					}
				}
				else if (m_Sounds != null)
				{
					for (int i = 0; i < m_Sounds.Count; i++)
					{
						if (m_Sounds[i].Name.Equals (lSoundName))
						{
							return m_Sounds[i];
						}
					}
				}

				return null;
			}
		}

		public FFSound this [int lSoundIndex]
		{
			get
			{
				if (m_Sounds != null && lSoundIndex >= 0 && lSoundIndex < m_Sounds.Count)
				{
					return m_Sounds[lSoundIndex];
				}
				return null;
			}
		}

		public int Count { get { return m_Sounds == null ? 0 : m_Sounds.Count; } }

		public bool ContainsSound (string lSoundName)
		{
			return this[lSoundName] != null;
		}

		public bool ContainsSound (AudioPoolRandomClip lSound)
		{
			// Compares clip references, not names.
			for (int i = 0; i < m_Sounds.Count; i++)
			{
				if (m_Sounds[i].Audio == lSound)
				{
					return true;
				}
			}

			return false;
		}

		public string[] GetSoundNames ()
		{
			if (m_Sounds == null)
			{
				return new string[0];
			}

			string[] names = new string[m_Sounds.Count];

			for (int i = 0; i < m_Sounds.Count; i++)
			{
				names[i] = m_Sounds[i].Name;
			}

			return names;
		}

		public void AddClip (string lName, AudioPoolRandomClip lClip)
		{
			if (m_Sounds == null)
			{
				m_Sounds = new List<FFSound>();
			}
			// Adding under an existing name replaces that entry rather than adding a second one.
			if (ContainsSound (lName))
			{
				for (int i = 0; i < m_Sounds.Count; i++)
				{
					if (m_Sounds[i].Name.Equals (lName))
					{
						m_Sounds.RemoveAt (i);
					}
				}
			}

			FFSound newSound = new FFSound (lName, lClip);
			m_Sounds.Add (newSound);

			// Updating the dictionary here keeps name lookups consistent after OptimizeLookup has
			// run; before that the list alone is consulted.
			if (m_Lookup != null)
			{
				if (m_Lookup.ContainsKey (lName))
				{
					m_Lookup[lName] = newSound;
				}
				else
				{
					m_Lookup.Add (lName, newSound);
				}
			}
		}

		internal void OptimizeLookup ()
		{
			// Builds the dictionary only once; Dictionary.Add throws if two entries share a name.
			if (m_Lookup == null)
			{
				m_Lookup = new Dictionary<string, FFSound>();
				for (int i = 0; i < m_Sounds.Count; i++)
				{
					m_Lookup.Add (m_Sounds[i].Name, m_Sounds[i]);
				}
			}
		}
	}
}
