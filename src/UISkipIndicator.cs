/*
 * Drives the skip indicator through named tween groups. Each step is guarded by a bool, so
 * repeating a state does not restart its tweens. ShowSkipIndicator maps a state to a step and, for
 * any state but Hidden, sets the title to the replay or intro text. Hidden resets all four groups
 * and clears every flag. A local skip shows the panel, retracts the hold prompt and plays the
 * local tick. A remote skip shows the panel and the remote tick, and brings up the hold prompt
 * only if the local player has not skipped. The Inspect methods call the same entry point from the
 * inspector.
 */
using UnityEngine;
using AdvancedInspector;

[RequireComponent( typeof( UIWidget ) )]
[AdvancedInspector( true, true )]
public class UISkipIndicator : UIComponent {
	public enum eSkipState {
		DelayPassed,
		LocalSkipped,
		RemoteSkipped,
		Hidden,
	}

	#region FIELDS
	[SerializeField]
	private UILabel m_CountLabel;
	[SerializeField]
	private UILabel m_SkipTitleLabel;
	[SerializeField]
	private TweenGroupController m_TweenController;
	[SerializeField]
	private UIWidget m_Widget;

	private eSkipState m_LastState;
	private bool m_Show_RemoteSkipped = false;
	private bool m_Show_LocalSkipped = false;
	private bool m_Show_HoldPrompt = false;
	private bool m_Show_Panel = false;
	#endregion

	#region UICOMPONENT
	protected override void OnSetup( UIScreen lUIScreen ) {
		base.OnSetup( lUIScreen );
		// The object stays active; hiding is done by resetting the tweens to their start.
		gameObject.SetActive( true );
		DoHidden();
	}
	#endregion

	#region FUNCTIONS
	public void HideIndicator() {
		ShowSkipIndicator( eSkipState.Hidden, false );
	}

	public void ShowSkipIndicator( eSkipState lSkipState, bool lIsReplay ) {
		switch ( lSkipState ) {
			case eSkipState.Hidden:
				DoHidden();
				break;
			case eSkipState.DelayPassed:
				DoHoldPrompt( true );
				break;
			case eSkipState.LocalSkipped:
				DoLocalSkipped();
				break;
			case eSkipState.RemoteSkipped:
				DoRemoteSkipped();
				break;
		}

		if ( lSkipState != eSkipState.Hidden ) {
			if ( lIsReplay ) {
				m_SkipTitleLabel.text = LocalisationManager.Instance.GetLocalisation( LocalisationEnum.Skip_Replay );
			} else {
				m_SkipTitleLabel.text = LocalisationManager.Instance.GetLocalisation( LocalisationEnum.Skip_Intro );
			}
		}
	}

	private void DoHidden() {
		m_TweenController.Reset( "LocalTick" );
		m_TweenController.Reset( "RemoteTick" );
		m_TweenController.Reset( "Show" );
		m_TweenController.Reset( "HoldPrompt" );

		m_Show_HoldPrompt = false;
		m_Show_Panel = false;
		m_Show_LocalSkipped = false;
		m_Show_RemoteSkipped = false;
	}

	private void DoPanel() {
		if ( !m_Show_Panel ) {
			m_Show_Panel = true;
			// Alpha is forced to 1 before the Show group plays.
			m_Widget.alpha = 1f;
			m_TweenController.PlayTweenGroupForward( "Show" );
		}
	}

	private void DoHoldPrompt( bool lShow ) {
		if ( lShow ) {
			if ( !m_Show_HoldPrompt ) {
				m_Show_HoldPrompt = true;
				m_TweenController.PlayTweenGroupForward( "HoldPrompt" );
			}
		} else {
			if ( m_Show_HoldPrompt ) {
				m_Show_HoldPrompt = false;
				m_TweenController.PlayTweenGroupReverse( "HoldPrompt" );
			}
		}
	}

	private void DoLocalSkipped() {
		if ( !m_Show_LocalSkipped ) {
			m_Show_LocalSkipped = true;

			DoPanel();
			// Only reverses the prompt if it was showing.
			DoHoldPrompt( false );

			m_TweenController.PlayTweenGroupForward( "LocalTick" );
		}
	}

	private void DoRemoteSkipped() {
		if ( !m_Show_RemoteSkipped ) {
			m_Show_RemoteSkipped = true;

			// The hold prompt stays down once the local player has skipped.
			if ( !m_Show_LocalSkipped ) {
				DoHoldPrompt( true );
			}

			DoPanel();

			m_TweenController.PlayTweenGroupForward( "RemoteTick" );
		}
	}
	#endregion

	#region DEBUG

	[Inspect]
	private void DelayPassed() {
		ShowSkipIndicator( eSkipState.DelayPassed, false );
	}
	[Inspect]
	private void Hidden() {
		ShowSkipIndicator( eSkipState.Hidden, false );
	}
	[Inspect]
	private void LocalSkipped() {
		ShowSkipIndicator( eSkipState.LocalSkipped, false );
	}
	[Inspect]
	private void RemoteSkipped() {
		ShowSkipIndicator( eSkipState.RemoteSkipped, false );
	}
	#endregion
}
