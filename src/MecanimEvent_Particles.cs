/*
 * Starts and stops particle systems found by name in a list set in the inspector. Both methods
 * scan the list in order and act only on the first entry whose name matches. If no entry matches,
 * they log an error.
 */
using UnityEngine;
using System;

public class MecanimEvent_Particles : MonoBehaviour
{
	[SerializeField]
	private Particle[] m_ParticleCollection = null;

	public void ShowParticle(string lParticleName)
	{
		if(m_ParticleCollection == null || string.IsNullOrEmpty(lParticleName) == true)
		{
			return;
		}

		for(int i = 0; i < m_ParticleCollection.Length; i++)
		{
			if(m_ParticleCollection[i].m_Name == lParticleName)
			{
				// Play is skipped when the system is already playing, so repeated calls don't
				// restart the effect. An entry that matches but has no system returns without
				// logging.
				if(m_ParticleCollection[i].m_ParticleSystem != null && m_ParticleCollection[i].m_ParticleSystem.isPlaying == false)
				{
					m_ParticleCollection[i].m_ParticleSystem.Play();
				}

				return;
			}
		}

		Debug.LogError("MecanimEvent_Particles:ShowParticle could not find particle " + lParticleName);
	}

	public void HideParticle(string lParticleName)
	{
		if(m_ParticleCollection == null || string.IsNullOrEmpty(lParticleName) == true)
		{
			return;
		}
		
		for(int i = 0; i < m_ParticleCollection.Length; i++)
		{
			if(m_ParticleCollection[i].m_Name == lParticleName)
			{
				if(m_ParticleCollection[i].m_ParticleSystem != null && m_ParticleCollection[i].m_ParticleSystem.isPlaying == true)
				{
					m_ParticleCollection[i].m_ParticleSystem.Stop();
				}
				return;
			}
		}

		Debug.LogError("MecanimEvent_Particles:HideParticle could not find particle " + lParticleName);
	}

	[Serializable]
	private struct Particle
	{
		public string m_Name;
		public ParticleSystem m_ParticleSystem;
	}
}
