/*
 * Monitors an established connection on every tick. It rates the link by the time since the socket
 * last received data. It raises the shared error flag when the socket reports Error or no data has
 * arrived for more than 2500 ms. The rating and the delay figures are written into
 * ConnectionStateMachine.
 */
using System;
using Welvirel.Base.Util;

namespace Bradetix.ConfigurationWeb.Remoting
{
    class StateConnected : State
    {
        #region constants
        public const int DataReceivedTimeOutMilliseconds = 2500;
        private const int RESPONSE_TIME_COMPARE_SIZE = 16;
        #endregion

        #region members
        private BooleanCondition m_done;
        private BooleanCondition m_error;
        private SocketConnection m_socketConnection;
        private ConnectionStateMachine m_stateMachine;
        #endregion
 
        #region construction
        public StateConnected(BooleanCondition done,
            BooleanCondition error,
            SocketConnection socketConnection,
            ConnectionStateMachine stateMachine)
            : base("StateConnected")
        {
            m_done = done;
            m_error = error;
            m_socketConnection = socketConnection;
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
            var connectionError = (m_socketConnection.SocketState == SocketConnection.SocketConnectionStateEnum.Error);
 
            var elapseTime = DateTime.UtcNow - m_socketConnection.DataReceivedDate;
            // Quality is updated before the timeout check, so a timeout tick publishes
            // TimeoutExpired before the error flag moves the machine to StateDisconnected.
            UpdateConnectionQuality(elapseTime.TotalMilliseconds);
 
            var responseTimeExpired = elapseTime.TotalMilliseconds > DataReceivedTimeOutMilliseconds;
 
            // The flag is reassigned every tick, so it is true only while a fault holds on the
            // current tick.
            m_error.IsTrue = connectionError || responseTimeExpired;
        }
 
        protected override void OnLeaveState(State nextState)
        {
            m_done.Reset();
        }
        #endregion
 
        #region private methods
        private void UpdateConnectionQuality(double timeSinceLastDataReceivedMs)
        {
            // For example, an average update period of 250 ms gives a delay of 150 ms; a period of
            // 80 ms would give -20 and is floored to 0.
            var delay = m_socketConnection.AverageDataUpdatePeriodMs - ConnectionStateMachine.ConnectionQualityResponseTime_Optimum;
            if (delay < 0)
            {
                delay = 0.0;
            }

            m_stateMachine.AverageDelayMs = delay;
            m_stateMachine.LastResponseMs = timeSinceLastDataReceivedMs;
 
            // Bands by time since the last data: up to 500 ms is Good, up to 1500 is Medium, up to
            // 2500 is Poor, and anything longer is TimeoutExpired; for example, 800 ms gives
            // Medium. The bounds are inclusive, so exactly 2500 ms is still Poor and not yet a
            // timeout.
            if (timeSinceLastDataReceivedMs<=ConnectionStateMachine.ConnectionQualityResponseTime_Good)
            {
                m_stateMachine.ConnectionQuality = ConnectionStateMachine.ConnectionQualityEnum.Good;
            }
            else if (timeSinceLastDataReceivedMs<=ConnectionStateMachine.ConnectionQualityResponseTime_Medium)
            {
                m_stateMachine.ConnectionQuality = ConnectionStateMachine.ConnectionQualityEnum.Medium;
            }
            else if (timeSinceLastDataReceivedMs<=ConnectionStateMachine.ConnectionQualityResponseTime_Poor)
            {
                m_stateMachine.ConnectionQuality = ConnectionStateMachine.ConnectionQualityEnum.Poor;
            }
            else
            {
                m_stateMachine.ConnectionQuality = ConnectionStateMachine.ConnectionQualityEnum.TimeoutExpired;
            }
        }
        #endregion
    }
}
