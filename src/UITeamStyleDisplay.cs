/*
 * Sets a label to a localised Offensive, Defensive or Balanced team style, worked out from the
 * positions of the player's active cards. OnSetup caches the label and subscribes RecalculateStyle
 * to team changes, OnEnable recalculates each time the component is enabled, and OnDestroy removes
 * the subscription. While the data controller or its player data is null, the label keeps its
 * previous text.
 */
using System.Collections.Generic;
using UnityEngine;

using BriviRix;

[RequireComponent( typeof( UILabel ) )]
public class UITeamStyleDisplay : UIComponent {
	#region MEMBERS
	private UILabel m_Label;
	#endregion

	#region UICOMPONENT
	protected override void OnSetup( UIScreen lUIScreen ) {
		m_Label = GetComponent<UILabel>();

		// Base OnSetup is not called here.
		InventoryEvents.Instance.OnTeamChanged += RecalculateStyle;
	}

	private void OnEnable() {
		RecalculateStyle();
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		InventoryEvents.Instance.OnTeamChanged -= RecalculateStyle;
	}

	#endregion

	#region FUNCTIONS
	/// <summary>
	/// Goalkeepers and strikers count 2, defenders 1, midfielders 0; dummy cards are ignored.
	/// </summary>
	private void RecalculateStyle() {
		if ( BigDataController.Instance != null && BigDataController.Instance.PlayerData != null ) {
			// Both tallies start at zero on every call, so nothing carries over between
			// recalculations.
			int lAttack = 0;
			int lDefense = 0;

			List<Card> lList = new List<Card>();
			BigDataController.Instance.PlayerData.GetActiveCards( ref lList );

			for ( int i = 0; i < lList.Count; ++i ) {
				Card lCard = lList[ i ];
				if ( lCard.IsDummy == false ) {
					switch ( FootballPositionUtils.GetPosition( lCard.Data.Position ).positionType ) {
						case Formation.ePositionsType.Goalkeeper:
							lDefense += 2;
							break;
						case Formation.ePositionsType.Defender:
							++lDefense;
							break;
						case Formation.ePositionsType.Midfielder:
							break;
						case Formation.ePositionsType.Striker:
							lAttack += 2;
							break;
					}
				}
			}

			// The team is Balanced unless one side leads by 2 or more; attack 4 against defence 3
			// is Balanced.
			if ( Mathf.Abs( lAttack - lDefense ) >= 2 ) {
				// A gap of at least 2 rules out a tie here; one goalkeeper and two defenders
				// against one striker gives defence 4 and attack 2, so Defensive.
				LocalisationEnum lStyle = ( lAttack > lDefense ) ? LocalisationEnum.Offensive : LocalisationEnum.Defensive;
				m_Label.text = LocalisationManager.Instance.GetLocalisation( lStyle );
			} else {
				m_Label.text = LocalisationManager.Instance.GetLocalisation( LocalisationEnum.Balanced );
			}
		}
	}
	#endregion
}
