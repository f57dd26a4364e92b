/*
 * Drives a pooled window's intro and outro tween groups and tracks which one is playing. On enable
 * it finds the window's TweenGroupController and subscribes once to its finish event. It then
 * plays the intro group, or in the editor snaps the group to its end. It also points a
 * FullScreenBlocker child button at hiding the owning screen. On disable it plays the outro and
 * defers the base disable until the outro finishes. When a tween finishes, the current State
 * decides which callback runs, and State then returns to Idle.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// use this marker to control a pooledwindow that plays an intro tween group and an outro one
/// when its disabled
/// </summary>
public class TweenedPopupMarker : FFPooledWindowMarker
{
	event Action m_OnIntroComplete;
	/// <summary>
	/// Removing before adding means a handler added twice still runs only once.
	/// </summary>
	public event Action OnIntroComplete
	{
		add
		{
			m_OnIntroComplete -= value;
			m_OnIntroComplete += value;
		}
		remove
		{
			m_OnIntroComplete -= value;
		}
	}

	public enum eState
	{
		Idle,
		AnimatingIn,
		AnimatingOut
	}
	public eState State { get; private set; }
	public bool ClickOutsideWindowDisabled { get; set; }

	[SerializeField, HideInInspector]
	string m_IntroTweenGroup = "Intro";
	[SerializeField, HideInInspector]
	string m_OutroTweenGroup = "Outro";

	TweenGroupController m_TweenController;
	Action m_OnOutroComplete;
	UIScreen m_ScreenOwner;

	protected override void OnEnable()
	{
		base.OnEnable();

		m_ScreenOwner = GetComponentInParent<UIScreen>();

		State = eState.Idle;

		if( Window != null )
		{
			// find the tween controller
			m_TweenController = Window.GetComponent< TweenGroupController >() ??
			                    Window.GetComponentInChildren< TweenGroupController >(true);

			// play the intro animation if thre is one to play
			if( m_TweenController != null )
			{
				if( Application.isPlaying )
				{
					// Unsubscribing first stops repeated enables from registering the handler
					// twice.
					m_TweenController.OnTweenGroupFinished -= OnTweenGroupComplete;
					m_TweenController.OnTweenGroupFinished += OnTweenGroupComplete;

					if( m_TweenController.DoesGroupExist( m_IntroTweenGroup ) )
					{
						State = eState.AnimatingIn;
						m_TweenController.PlayTweenGroupForward( m_IntroTweenGroup, false, true );
					}
				}
				// in editor we need to set the tween controller to end of the intro tweens
				else if( m_TweenController.DoesGroupExist( m_IntroTweenGroup ) )
				{
					m_TweenController.SetToEnd( m_IntroTweenGroup );
				}
			}

			Transform lClickOutside = Window.transform.Find( "FullScreenBlocker" );
			if( lClickOutside != null )
			{
				UIButton lButton = lClickOutside.GetComponent< UIButton >();
				if( lButton != null )
				{
					// This replaces any existing click handlers on the blocker instead of adding
					// to them.
					lButton.onClick = new List<EventDelegate>(){ new EventDelegate(OnClickedOutsideWindow) };
				}
			}
		}
	}


	protected override void OnDisable()
	{
		// With no outro group, the base disable runs at once; otherwise it waits for the outro to
		// finish.
		HideWithAnimation( () => base.OnDisable() );
	}

	public override void RefreshWindow()
	{
		base.RefreshWindow();
	}


	public void HideWithAnimation(Action lOnHideComplete)
	{
		if( m_TweenController != null && m_TweenController.DoesGroupExist( m_OutroTweenGroup ) )
		{
			// Only one outro callback is held, so a second call before the first finishes replaces
			// it.
			m_OnOutroComplete = lOnHideComplete;

			m_TweenController.PlayTweenGroupForward( m_OutroTweenGroup, false, true );
			State = eState.AnimatingOut;
		}
		else
		{
			if( lOnHideComplete != null )
			{
				lOnHideComplete();
			}
		}
	}

	/// <summary>
	/// This fires for any finished group, so State, not the group name, selects the callback.
	/// </summary>
	void OnTweenGroupComplete(int lGroup, string lGroupName, TweenGroupController.Direction lDirection)
	{
		if( State == eState.AnimatingIn && m_OnIntroComplete != null )
		{
			m_OnIntroComplete();
		}
		else if( State == eState.AnimatingOut && m_OnOutroComplete != null )
		{
			m_OnOutroComplete();
		}

		State = eState.Idle;
	}

	void OnClickedOutsideWindow()
	{
		// ClickOutsideWindowDisabled lets callers keep the window open when the blocker is
		// clicked.
		if( !ClickOutsideWindowDisabled && m_ScreenOwner != null )
		{
			m_ScreenOwner.HideMenu();
		}
	}
}
