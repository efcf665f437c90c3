/*
 * Closes the socket and holds the machine for a minimum pause before it returns to the initial
 * state. Done is set only once at least 2000 ms have passed since entry and the socket has
 * signaled that it closed.
 */
using System;
using Welvirel.Base.Util;

namespace Bradetix.ConfigurationWeb.Remoting
{
    class StateCloseConnection: State
    {
        #region constants
        public const int WaitTimeMilliseconds = 2000;
        #endregion

        #region members
        private BooleanCondition m_done;
        private SocketConnection m_socketConnection;
        private DateTime m_timerStart;
        private bool m_socketClosed;
        #endregion

        #region construction
        public StateCloseConnection(BooleanCondition done, SocketConnection socketConnection)
            :base("StateCloseConnection")
        {
            m_done = done;
            m_socketConnection = socketConnection;
        }
        #endregion

        #region overrides
        protected override void OnEnterState(State predecessor)
        {
            m_done.Reset();
            m_socketClosed = false;
            m_socketConnection.CloseSocket();
            StartTimer();
        }

        protected override void OnRunState()
        {
            if (!m_socketClosed)
            {
                // Waits up to 10 ms per tick and stops waiting once the close is seen, because
                // m_socketClosed then stays true until the next entry.
                m_socketClosed = m_socketConnection.SocketClosedEvent.WaitOne(10);
            }

            // Both checks are needed. A close seen after 300 ms still waits for the first tick
            // past 2000 ms, and if the close is never signaled the state never finishes.
            if (IsTimerExpired() && m_socketClosed)
            {
                m_done.Set();
            }
        }

        protected override void OnLeaveState(State nextState)
        {
            m_done.Reset();
        }
        #endregion

        #region private methods
        private void StartTimer()
        {
            m_timerStart = DateTime.UtcNow;
        }
        private bool IsTimerExpired()
        {
            return ((DateTime.UtcNow - m_timerStart).TotalMilliseconds > WaitTimeMilliseconds);
        }
        #endregion
    }
}
