using UnityEngine;

namespace FFStates
{
	/// <summary>
	/// A state on a StateStack. The stack calls OnPush, then OnGainFocus when the state reaches the
	/// top, OnLostFocus when another goes over it or it leaves, and OnPop when it leaves.
	/// </summary>
	public abstract class State : MonoBehaviour
	{
		protected StateStack	m_StateStack;
		protected StateData		m_StateData;

		/// <summary>
		/// True for states made by CreateState; the stack destroys these when they are popped.
		/// </summary>
		internal bool			m_Created;

		public StateStack		StateStack		{ get { return m_StateStack; } }
		public StateData		Data			{ get { return m_StateData; } }

		/// <summary>
		/// Makes a new state object under the stack's transform holding lData; the caller pushes it.
		/// </summary>
		public static T CreateState<T>( StateStack lStateStack, StateData lData ) where T : State
		{
			GameObject lObject = new GameObject( typeof( T ).Name );
			lObject.transform.SetParent( lStateStack.Transform, false );
			T lState = lObject.AddComponent<T>();
			lState.m_StateStack = lStateStack;
			lState.m_StateData = lData;
			lState.m_Created = true;
			return lState;
		}

		public virtual void OnPush()
		{
		}

		public virtual void OnPop()
		{
		}

		public virtual void OnGainFocus( bool lWasPushed )
		{
		}

		public virtual void OnLostFocus( bool lWillBePopped )
		{
		}

		public virtual void UpdateState( bool lIsTopState )
		{
		}
	}
}
