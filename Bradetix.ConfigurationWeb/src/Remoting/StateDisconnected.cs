/*
 * Marks the connection as Disconnected on entry, then sets done after a fixed pause so the machine
 * moves on to closing the socket. The pause is measured from entry on the UTC clock and is checked
 * only on ticks.
 */
using System;
using Welvirel.Base.Util;

namespace Bradetix.ConfigurationWeb.Remoting
{
    class StateDisconnected : State
    {
        #region constants
        public const int WaitTimeMilliseconds = 3000;
        #endregion

        #region members
        private BooleanCondition m_done;
        private DateTime m_timerStart;
        private ConnectionStateMachine m_stateMachine;
        #endregion
 
        #region construction
        public StateDisconnected(BooleanCondition done,
            ConnectionStateMachine stateMachine)
            : base("StateDisconnected")
        {
            m_done = done;
            m_stateMachine = stateMachine;
        }
        #endregion

        #region overrides
        protected override void OnEnterState(State predecessor)
        {
            m_done.Reset();
            m_stateMachine.ConnectionState = ConnectionStateMachine.ConnectionStateEnum.Disconnected;
            StartTimer();
        }

        protected override void OnRunState()
        {
            if (IsTimerExpired())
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
            // Requires strictly more than 3000 ms since entry. Each entry restarts the clock, so
            // every disconnect waits the full pause.
            return ((DateTime.UtcNow - m_timerStart).TotalMilliseconds > WaitTimeMilliseconds);
        }
        #endregion
    }
}
