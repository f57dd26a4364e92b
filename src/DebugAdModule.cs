/*
 * Stands in for a real ad network. Every advert counts as available, and ShowAdvert starts a 10
 * second countdown that Update runs down and OnGUI displays, then reports Complete once;
 * IsPlatformValid returns false.
 */
using UnityEngine;

public class DebugAdModule : BaseAdModule
{
	private const float ADVERT_SIMULATION_TIME = 10f;

	private float m_AdvertTimer;
	private bool m_SimulationActive;
	private System.Action<AdModuleResult> m_Callback;

	public override bool IsPlatformValid()
	{
		return false;
	}

	public override void Initialise()
	{
		m_AdvertTimer = 0;
		m_SimulationActive = false;
	}

	public override bool IsAdAvailable()
	{
		return true;
	}

	public override void ShowAdvert(System.Action<AdModuleResult> lCallback)
	{
		// A second ShowAdvert during the countdown replaces the stored callback and restarts the
		// timer, so only the last caller is told.
		m_Callback = lCallback;

		m_AdvertTimer = ADVERT_SIMULATION_TIME;
		m_SimulationActive = true;
	}

	private void Update()
	{
		if (m_SimulationActive)
		{
			m_AdvertTimer -= Time.deltaTime;

			if (m_AdvertTimer <= 0)
			{
				m_AdvertTimer = 0;
				m_SimulationActive = false;

				m_Callback(AdModuleResult.Complete);
				m_Callback = null;
			}
		}
	}

	private void OnGUI()
	{
		if (m_SimulationActive)
		{
			GUI.color = Color.black;
			GUILayout.Label(string.Format("Advert Active. {0}", Mathf.Ceil(m_AdvertTimer)));
		}
	}
}
