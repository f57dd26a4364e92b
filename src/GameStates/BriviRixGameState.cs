using FFStates;

namespace GameStates
{
    /// <summary>
    /// This is a state with no behaviour yet. Its push, pop and update hooks are all empty.
    /// </summary>
    public class BriviRixGameState : GameStateBase
    {
        #region Fields

        private BriviRixGameStateData
            m_Data;

        #endregion

        #region Methods
        /// <summary>
        /// Create a clone of this state with different data parameters.
        /// Allows population of data values before the state starts.
        /// (Static state creation methods prevent states pushing themselves).
        /// </summary>
        /// <param name="lStateStack">State stack that will contain the state.</param>
        /// <param name="lData">Data for the state.</param>
        internal static BriviRixGameState CreateState(StateStack lStateStack, BriviRixGameStateData lData)
        {
            var state = FFStates.State.CreateState<BriviRixGameState>(lStateStack, lData);
            // The data is stored on the state before it is pushed, so it is available when the
            // state starts.
            state.m_Data = lData;
            return state;
        }

        public override void OnPop()
        {
        }

        public override void OnPush()
        {
        }

        public override void UpdateState(bool lIsTopState)
        {
        }
        #endregion
    }
}
