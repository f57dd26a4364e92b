/*
 * Shows the indicator object while GameSparks reports itself unavailable and hides it when it
 * becomes available again. The component's enabled flag records whether the indicator is showing,
 * so a repeated report of the same state changes nothing.
 */
using UnityEngine;

using GameSparks.Unity;

public class UIOfflineIndicator : MonoBehaviour {
	#region FIELDS
	[SerializeField]
	private GameObject m_Indicator;

	#endregion

	#region UNITY
	private void Start() {
		m_Indicator.SetActive( false );
		enabled = false;
		GameSparks.Core.GS.Instance.GameSparksAvailable += OnAvailabilityChanged;
	}
	private void OnDestroy() {
		GameSparks.Core.GS.Instance.GameSparksAvailable -= OnAvailabilityChanged;
	}
	#endregion

	#region FUNCTIONS
	private void OnAvailabilityChanged( bool lAvailable ) {
		if ( lAvailable == true && enabled == true ) {
			m_Indicator.SetActive( false );
			enabled = false;
		} else if ( lAvailable == false && enabled == false ) {
			m_Indicator.SetActive( true );
			enabled = true;
		}
	}

	public void OnPreRestart() {
		m_Indicator.SetActive( false );
	}
	#endregion
}
