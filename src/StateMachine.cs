using System;
using System.Collections.Generic;

// A finite state machine that can have states added during runtime
// Partially generic - can be used for many things using owner type

public class StateMachine<T>
{
	// Reference to resource of type T that this FSM can control
	private T _Owner;
	
	// Current State
	private State<T> _CurrentState;
	
	// States Information
	private List<State<T>> _StatesList = new List<State<T>>();
	/// <summary>
	/// Capacity limit. AddState ignores states past this count, and ChangeState accepts only
	/// indices below it.
	/// </summary>
	private int _MaxNumberOfStates;
	public int CurrentStateIndex { get; set; }

	// Constructor
	public StateMachine(T theOwner, int numberOfStates)
	{
		_Owner = theOwner;
		_MaxNumberOfStates = numberOfStates;
		
		// -1 means no state has been entered yet, so the first ChangeState to any valid index
		// passes the "different index" check.
		CurrentStateIndex = -1;
	}

	#region Data Accessors
	public State<T> CurrentState { get { return _CurrentState; } }
	#endregion
	
	// Add a new state to the state machine
	public void AddState(State<T> state)
	{
		// Null states, states beyond capacity and duplicate states are silently ignored. A state's
		// index is its insertion order.
		if (state != null)
		{
			if (_StatesList.Count < _MaxNumberOfStates)
			{
                if (!_StatesList.Contains(state))
                {
                    _StatesList.Add(state);
                }
			}
		}
	}

	// Change to a new state
	public void ChangeState(int newStateIndex, bool forceState = false)
	{
		// See if specified state is in the list of states
		if (forceState || (newStateIndex >= 0 && newStateIndex < _MaxNumberOfStates && newStateIndex != CurrentStateIndex))
		{
			// Call the exit function of the current state
			if (_CurrentState != null)
			{
				// Exit runs on the old state before Enter runs on the new one.
				_CurrentState.Exit(_Owner);
			}
			// Change new state to the new state requested
			_CurrentState = _StatesList[newStateIndex];

			CurrentStateIndex = newStateIndex;
			// Call enter function of the new state
			_CurrentState.Enter(_Owner);
		}
	}

	// Updates the current state of the fsm
	public void Update()
	{
		// Update current state
		if (_CurrentState != null)
		{
			_CurrentState.Update(_Owner);
		}
	}

	// Updates the current state of the fsm (physics)
	public void FixedUpdate()
	{
		// Update current state
		if (_CurrentState != null)
		{
			_CurrentState.FixedUpdate(_Owner);
		}
	}
}
