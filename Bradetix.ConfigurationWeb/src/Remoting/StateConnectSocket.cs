/*
 * Starts an asynchronous socket connect and waits for its outcome, turning the socket state into
 * the shared done and error flags on each tick.
 */
using Welvirel.Base.Util;

namespace Bradetix.ConfigurationWeb.Remoting
{
    class StateConnectSocket : State
    {
        #region members
        private BooleanCondition m_done;
        private BooleanCondition m_error;
        private SocketConnection m_socketConnection;
        #endregion
 
        #region construction
        public StateConnectSocket(BooleanCondition done,
            BooleanCondition error,
            SocketConnection socketConnection) 
            : base("StateConnectSocket")
        {
            m_done = done;
            m_error = error;
            m_socketConnection = socketConnection;
        }
        #endregion

        #region overrides
        protected override void OnEnterState(State predecessor)
        {
            m_done.Reset();
            m_error.Reset();
            // Clearing both flags before connecting keeps a leftover error from an earlier cycle
            // from sending the machine straight to CloseConnection.
            m_socketConnection.ConnectAsync();
        }

        protected override void OnRunState()
        {
            // Idle counts as connected and Error as failure. While the socket is in any other
            // state, such as Connecting, both flags stay false and the state keeps waiting.
            m_done.IsTrue = (m_socketConnection.SocketState == SocketConnection.SocketConnectionStateEnum.Idle);
            m_error.IsTrue = (m_socketConnection.SocketState == SocketConnection.SocketConnectionStateEnum.Error);
        }

        protected override void OnLeaveState(State nextState)
        {
            m_done.Reset();
            m_error.Reset();
        }
        #endregion

       
    }
}
