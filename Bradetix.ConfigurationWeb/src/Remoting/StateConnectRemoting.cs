/*
 * Waits for the first data from the device after the socket connects, reporting Synchronizing
 * while it waits and Connected when it leaves. Done becomes true on the tick where the socket's
 * data-received event is signaled.
 */
using Welvirel.Base.Util;

namespace Bradetix.ConfigurationWeb.Remoting
{
    class StateConnectRemoting: State
    {
        #region members
        private BooleanCondition m_done;
        private SocketConnection m_socketConnection;
        private ConnectionStateMachine m_stateMachine;

        #endregion
 
        #region construction
        public StateConnectRemoting(BooleanCondition done,
            SocketConnection socketConnection,
            ConnectionStateMachine stateMachine)
            : base("StateConnectRemoting")
        {
            m_done = done;
            m_socketConnection = socketConnection;
            m_stateMachine = stateMachine;
        }
        #endregion

        #region overrides
        protected override void OnEnterState(State predecessor)
        {
            m_stateMachine.ConnectionState = ConnectionStateMachine.ConnectionStateEnum.Synchronizing;
            m_done.Reset();
        }

        protected override void OnRunState()
        {
            // The flag is assigned rather than set, so a tick with no data within the 10 ms wait
            // writes false and done reflects only the current tick.
            m_done.IsTrue = m_socketConnection.DataReceivedEvent.WaitOne(10);
        }

        protected override void OnLeaveState(State nextState)
        {
            m_stateMachine.ConnectionState = ConnectionStateMachine.ConnectionStateEnum.Connected;
            m_done.Reset();
        }
        #endregion
    }
}
