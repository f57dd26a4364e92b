/*
 * Sets the sprite colour to the active club's primary UI colour. The colour is applied whenever
 * the active club changes or the prepare-game loading task starts, not at setup. Any of the three
 * OnSetup overloads runs TrySetup, which subscribes to both events once, and OnDestroy
 * unsubscribes only if that happened.
 */
using UnityEngine;

[RequireComponent( typeof( UISprite ) )]
public class UISpriteColorTint : UIComponent {
	#region MEMBERS
	private UISprite m_Sprite;
	private bool m_IsSetup;
	#endregion

	#region UICOMPONENT
	protected override void OnSetup( UIScreen lUIScreen ) {
		base.OnSetup( lUIScreen );
		TrySetup();
	}
	protected override void OnSetup( SwipePanelBase lSwipePanel ) {
		base.OnSetup( lSwipePanel );
		TrySetup();
	}
	protected override void OnSetup( FFPooledWindowManager lWindowManager ) {
		base.OnSetup( lWindowManager );
		TrySetup();
	}
	#endregion

	void TrySetup() {
		// Several setup paths can run on one component; the flag prevents a second subscription.
		if ( !m_IsSetup ) {
			m_Sprite = GetComponent<UISprite>();
			InventoryEvents.Instance.OnActiveClubChange += Event_OnActiveClubChange;
			LoadingTask_PrepareGame.OnStartTask += Event_OnPrepareGameStartLoadingTask;
			m_IsSetup = true;
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		if ( m_IsSetup ) {
			InventoryEvents.Instance.OnActiveClubChange -= Event_OnActiveClubChange;
			LoadingTask_PrepareGame.OnStartTask -= Event_OnPrepareGameStartLoadingTask;
			m_IsSetup = false;
		}
	}

	void ChangeColor() {
		ClubData lClub = BigDataController.Instance.PlayerData.ActiveClub;
		JsonColor lColor = lClub.PrimaryUIColor;
		// The three-argument Color constructor gives alpha 1, so any alpha in the club colour is
		// not used.
		m_Sprite.color = new Color( lColor.r, lColor.g, lColor.b );
	}

	#region EVENTS
	void Event_OnActiveClubChange( ActiveTeamData lActiveTeamData ) {
		ChangeColor();
	}
	void Event_OnPrepareGameStartLoadingTask() {
		ChangeColor();
	}
	#endregion
}
