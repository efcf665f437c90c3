/*
 * Entry point of each connection cycle: it passes straight through on its first run and, on
 * leaving, reports Initialized to ConnectionStateMachine listeners.
 */
using Welvirel.Base.Util;

namespace Bradetix.ConfigurationWeb.Remoting
{
    class StateInitial : State
    {
        #region members
        private BooleanCondition m_done;
        private ConnectionStateMachine m_stateMachine;
        #endregion

        #region construction
        public StateInitial(BooleanCondition done, ConnectionStateMachine stateMachine)
            :base("StateInitial")
        {
            m_done = done;
            m_stateMachine = stateMachine;
        }
        #endregion

        #region overrides
        protected override void OnEnterState(State predecessor)
        {
            m_done.Reset();
        }

        protected override void OnRunState()
        {
            // Done is set on the first tick, so the machine spends a single tick here before
            // moving to StateConnectSocket.
            m_done.Set();
        }

        protected override void OnLeaveState(State nextState)
        {
            m_stateMachine.ConnectionState = ConnectionStateMachine.ConnectionStateEnum.Initialized;
            m_done.Reset();
        }
        #endregion
    }
}
