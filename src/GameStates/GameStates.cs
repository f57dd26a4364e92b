/*
 * Defines the state data assets for the front end, match and loading states, and a base class for
 * game states. A game state registers with the SuspensionController when it is pushed and
 * unregisters when it is about to be popped. LoadingStateData carries the completion callback and
 * the ordered task list, both set by Init.
 */
using System;
using UnityEngine;
using FFStates;

namespace GameStates
{
	
	[CreateAssetMenu( menuName = "Fenmevo/GameStates/FrontEndStateData", fileName = "FrontEndStateData.asset" )]
	public class FrontEndStateData : StateData
	{
	}

	[CreateAssetMenu( menuName = "Fenmevo/GameStates/GameStateData", fileName = "GameStateData.asset" )]
	public class GameStateData : StateData
	{
	}

	[CreateAssetMenu( menuName = "Fenmevo/GameStates/LoadingStateData", fileName = "LoadingStateData.asset" )]
	public class LoadingStateData : StateData
	{
		public Action		OnComplete		{ get; private set; }
		
		public LoadingTask[]	Tasks		{ get; private set; }
		
		public void Init( Action lOnComplete, LoadingTask[] lTasks )
		{
			OnComplete = lOnComplete;
			Tasks = lTasks;
		}
	}
	
	public abstract class GameStateBase : State, ISuspendable
	{
		public virtual void OnBackButton()
		{
			// Back presses are forwarded only when a top screen exists, and the cast requires that
			// screen to be a UIScreen.
			if ( UIScreenBase.TopScreen )
			{
				( (UIScreen)UIScreenBase.TopScreen ).FireBackButton();
			}
		}
		
		public override void OnGainFocus( bool lWasPushed )
		{
			if ( lWasPushed )
			{
				SingletonMonoBehaviour<SuspensionController>.Instance.Register( this );
			}
		}
		
		public override void OnLostFocus( bool lWillBePopped )
		{
			if ( lWillBePopped )
			{
				SingletonMonoBehaviour<SuspensionController>.Instance.Unregister( this );
			}
		}
		
		public virtual void OnSuspend( bool lFullSuspend )
		{
		}
		
		public virtual void OnResume( bool lFullSuspend, float lDurationOfSuspend, bool lWillRestart )
		{
		}
	}
	
}; // GameStates
