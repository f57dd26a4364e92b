using System.Collections.Generic;
using UnityEngine;

namespace FFStates
{
	/// <summary>
	/// A stack of states: only the top state has focus, and every state is updated each frame.
	/// </summary>
	public class StateStack
	{
		private List<State>		m_States = new List<State>();

		public Transform		Transform		{ get; private set; }

		public int				Count			{ get { return m_States.Count; } }

		public StateStack( Transform lTransform )
		{
			Transform = lTransform;
		}

		/// <summary>
		/// The top state, or null when the stack is empty.
		/// </summary>
		public State Peek()
		{
			return m_States.Count > 0 ? m_States[m_States.Count - 1] : null;
		}

		public void PushState( State lState )
		{
			State lTop = Peek();
			if ( lTop != null )
			{
				lTop.OnLostFocus( false );
			}

			m_States.Add( lState );
			Debug.Log( "[StateStack] Push " + lState.GetType().Name );
			lState.OnPush();
			lState.OnGainFocus( true );
		}

		/// <summary>
		/// Removes the top state; the state below regains focus.
		/// </summary>
		public void PopState()
		{
			State lTop = Peek();
			if ( lTop == null )
			{
				return;
			}

			lTop.OnLostFocus( true );
			m_States.Remove( lTop );
			Debug.Log( "[StateStack] Pop " + lTop.GetType().Name );
			lTop.OnPop();
			if ( lTop.m_Created )
			{
				Object.Destroy( lTop.gameObject );
			}

			State lNewTop = Peek();
			if ( lNewTop != null )
			{
				lNewTop.OnGainFocus( false );
			}
		}

		/// <summary>
		/// Pops every state from the top down; none regains focus on the way.
		/// </summary>
		public void ClearStates()
		{
			while ( m_States.Count > 0 )
			{
				State lTop = Peek();
				lTop.OnLostFocus( true );
				m_States.Remove( lTop );
				lTop.OnPop();
				if ( lTop.m_Created )
				{
					Object.Destroy( lTop.gameObject );
				}
			}
		}

		/// <summary>
		/// Updates every state from the bottom up; a state pushed or popped during the pass waits
		/// for the next one.
		/// </summary>
		public void UpdateStates()
		{
			State[] lStates = m_States.ToArray();
			for ( int i = 0; i < lStates.Length; ++i )
			{
				if ( m_States.Contains( lStates[i] ) )
				{
					lStates[i].UpdateState( lStates[i] == Peek() );
				}
			}
		}
	}
}
