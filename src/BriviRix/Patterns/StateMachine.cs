/*
 * Base for a state machine in which the concrete machine passes itself as CONTEXT and its own
 * state type as STATE. This lets each state reach its owning machine through a typed Context.
 * ChangeState replaces the single current state and runs the end and begin hooks.
 */
namespace BriviRix.Patterns
{
    public abstract class StateMachine<CONTEXT, STATE> where CONTEXT : StateMachine<CONTEXT, STATE> where STATE : StateMachine<CONTEXT, STATE>.State
    {

        public abstract class State
        {

            private CONTEXT m_Context;

            public State(CONTEXT lContext)
            {
                m_Context = lContext;
            }

            protected CONTEXT Context
            {
                get
                {
                    return m_Context;
                }
            }

            public virtual void BeginState()
            {

            }

            public virtual void EndState()
            {

            }
        }

        private STATE m_CurrentState;

        protected StateMachine()
        {
            m_CurrentState = null;
        }

        protected STATE CurrentState
        {
            get
            {
                return m_CurrentState;
            }
        }

        public void ChangeState(STATE lNewState)
        {
            // The new state is stored before the old state's EndState runs, so EndState already
            // sees CurrentState as the new state. Passing null ends the current state without
            // starting another. Passing the current state again ends it and then begins it again.
            STATE lPrevState = m_CurrentState;

            m_CurrentState = lNewState;

            if (lPrevState != null)
            {
                lPrevState.EndState();
            }
            if (m_CurrentState != null)
            {
                m_CurrentState.BeginState();
            }
        }
    }

}
