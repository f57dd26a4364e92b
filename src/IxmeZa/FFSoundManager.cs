/*
 * Keeps a registry of sound collections, found by asset name, and plays a named sound from a named
 * collection. Awake switches sounds on and builds each registered collection's name dictionary,
 * and AddCollection does the same for collections added later. Play and GetSound report missing
 * names or collections through Debug.LogError instead of throwing. FFSoundMarker checks SoundsOn
 * before playing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace IxmeZa
{
	[ExecuteInEditMode]
	public class FFSoundManager : SingletonMonoBehaviour<FFSoundManager>
	{
		[FormerlySerializedAs("m_AudioPools"), SerializeField] 
		private List<FFSoundCollection>	m_Collections;

		public bool SoundsOn { get; set; }

		public override void Awake ()
		{
			base.Awake ();
			SoundsOn = true;
			if (m_Collections != null)
			{
				for (int i = 0; i < m_Collections.Count; i++)
				{
					m_Collections[i].OptimizeLookup();
				}
			}
		}
		
		private void Update()
		{

		}

		/// <summary>
		/// On empty names, an unknown collection or an unknown sound, the caller's source is
		/// returned unchanged; otherwise the result is the source the random clip played on, which
		/// can be null when no pooled source is free.
		/// </summary>
		public AudioSource Play (string lCollectionName, string lSoundName, AudioSource lSource = null)
		{
			AudioSource source = lSource;
			if (!string.IsNullOrEmpty (lCollectionName) && !string.IsNullOrEmpty (lSoundName))
			{
				FFSoundCollection collection = GetCollection (lCollectionName);
				if (collection == null)
				{
					Debug.LogError (string.Format ("Unable to locate sound collection with name '{0}'", lCollectionName));
					return source;
				}
				FFSound lSound = collection[lSoundName];
				if (lSound == null)
				{
					Debug.LogError (string.Format ("Collection '{0}' does not contain sound entry with name '{1}'", lCollectionName, lSoundName));
					return source;
				}

				// No mixer group is passed, so the random clip's own group, or failing that the
				// chosen entry's group, is used.
				source = lSound.Audio.PlayClip (lSource);
			}

			return source;
		}

		public FFSoundCollection GetCollection (string lCollectionName)
		{
			if (string.IsNullOrEmpty(lCollectionName))
			{
				return null;
			}

			for (int i = 0; i < m_Collections.Count; i++)
			{
				// Matches on the asset's name, returning the first registered collection with it.
				if (m_Collections[i].name.Equals (lCollectionName))
				{
					return m_Collections[i];
				}
			}

			return null;
		}

		public FFSound GetSound (string lCollectionName, string lSoundName)
		{
			if (string.IsNullOrEmpty (lCollectionName) || string.IsNullOrEmpty (lSoundName))
			{
				Debug.LogError ("Collection or sound name provided was null or empty.");
				return null;
			}

			FFSoundCollection collection = GetCollection (lCollectionName);
			if (collection != null)
			{
				return collection[lSoundName];
			}
			else
			{
				Debug.LogError ("Failed to locate collection: " + lCollectionName);
			}
			return null;
		}

		public bool IsCollectionRegistered (string lCollectionName)
		{
			return GetCollection (lCollectionName) != null;
		}

		public bool IscollectionRegistered (FFSoundCollection lCollection)
		{
			if (lCollection == null)
			{
				return false;
			}

			for (int i = 0; i < m_Collections.Count; i++)
			{
				if (m_Collections[i] == lCollection)
				{
					return true;
				}
			}

			return false;
		}

		public void AddCollection (FFSoundCollection lCollection)
		{
			if (lCollection == null)
			{
				return;
			}
			else
			{
				// A collection with the same name is replaced, keeping names unique in the
				// registry.
				FFSoundCollection existing = GetCollection (lCollection.name);
				if (existing != null)
				{
					m_Collections.Remove (existing);
				}

				m_Collections.Add (lCollection);
				lCollection.OptimizeLookup();
			}
		}

		public void RemoveCollection (FFSoundCollection lCollection)
		{
			if (lCollection == null)
			{
				return;
			}
			
			// Removes by name, so any registered collection with this name goes, even if it is a
			// different asset.
			RemoveCollection (lCollection.name);
		}

		public void RemoveCollection (string lCollectionName)
		{
			FFSoundCollection collection = GetCollection (lCollectionName);
			if (collection != null)
			{
				m_Collections.Remove(collection);
			}
		}
	}
}
