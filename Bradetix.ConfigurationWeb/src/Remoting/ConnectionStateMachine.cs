/*
 * Owns the connection to the device: it builds the remoting service and socket, registers the
 * remote data objects, and drives a chain of connection states from a 100 ms dispatcher timer.
 * Each tick calls the base state machine's Run. The states read the socket and flip two shared
 * boolean conditions that select the next transition. The states report progress by writing
 * ConnectionState, ConnectionQuality and the delay figures back into this object, while socket
 * events also map onto ConnectionState. Nothing runs until StartConnectionStateMachine starts the
 * timer.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Welvirel.Base.Util;
using Welvirel.Base.Remoting.Interfaces;
using Welvirel.Base.Remoting.Impl;
using Bradetix.ConfigurationWeb.Model;
 
namespace Bradetix.ConfigurationWeb.Remoting
{
    public class ConnectionStateMachine : StateMachine
    {
        #region types
 
        public enum ConnectionStateEnum
        {
            Invalid,
            Initialized,
            Connecting,
            Synchronizing,
            Connected,
            Disconnected,
            SendingData,
            Error
        }
 
        public enum ConnectionQualityEnum
        {
            Invalid,
            TimeoutExpired,
            Poor,
            Medium,
            Good
        }
 
        public delegate void ConnectionStateChangedEventHandler(object sender, 
            ConnectionStateEnum newState);

        public delegate void ConnectionQualityChangedEventHandler(object sender,
            ConnectionQualityEnum newQuality);
        #endregion
        
        #region constants
        /// <summary>
        /// Optimum is both the timer tick interval and the baseline subtracted from the average
        /// update period in StateConnected. Good, Medium and Poor are the upper bounds, in
        /// milliseconds since the last received data, for each quality level.
        /// </summary>
        public const int ConnectionQualityResponseTime_Optimum = 100;
        public const int ConnectionQualityResponseTime_Good = 500;
        public const int ConnectionQualityResponseTime_Medium = 1500;
        public const int ConnectionQualityResponseTime_Poor = 2500;
        #endregion

        #region members
        private DispatcherTimer m_connectionStateMachineTimer;
        private SocketConnection m_socketConnection;
        private LightweightRemotingService m_remotingService;
        private ConnectionStateEnum m_connectionState;
        private ConnectionQualityEnum m_connectionQuality;
        private double m_averageDelayMs;
        /// <summary>
        /// Each state object is created once and reused on every reconnect cycle, so states restart
        /// their own timers and flags on entry.
        /// </summary>
        State m_stateInitial;
        State m_stateConnectSocket;
        State m_stateConnectRemoting;
        State m_stateConnected;
        State m_stateDisconnected;
        State m_stateCloseConnection;
        /// <summary>
        /// Shared by every state: m_defaultCondition serves as the done flag and m_errorCondition
        /// as the error flag. Since one instance feeds all transitions, a state resets a flag
        /// before relying on it; for example, StateConnectSocket clears both on entry.
        /// </summary>
        BooleanCondition m_defaultCondition;
        BooleanCondition m_errorCondition;
        private DeviceParamRemoteObject m_deviceParametersRemoteObject;
        private ScreenConfigRemoteObject m_screenConfigurationRemoteObject;
        private TriggerConfigRemoteObject m_triggerConfigRemoteObject;
        private DeviceConfigRemoteObject m_deviceConfigurationRemoteObject;
        private LiveDataRemoteObject m_liveDataRemoteObject;
        private CommandRemoteObject m_commandRemoteObject;
        #endregion
 
        #region public events
        public event ConnectionStateChangedEventHandler ConnectionStateChanged;
        public event ConnectionQualityChangedEventHandler ConnectionQualityChanged;
        #endregion
    
        #region public properties

        public DeviceParamRemoteObject DeviceParamRemoteObject
        {
            get { return m_deviceParametersRemoteObject; }
        }

        public DeviceConfigRemoteObject DeviceGeneralConfigRemoteObject
        {
            get { return m_deviceConfigurationRemoteObject; }
        }
 
        public ScreenConfigRemoteObject DeviceScreenConfigRemoteObject
        {
            get { return m_screenConfigurationRemoteObject; }
        }
 
        public TriggerConfigRemoteObject DeviceTriggerConfigRemoteObject
        {
            get { return m_triggerConfigRemoteObject; }
        }
 
        public LiveDataRemoteObject DeviceLiveDataRemoteObject
        {
            get { return m_liveDataRemoteObject; }
        }
 
        public CommandRemoteObject DeviceCommandRemoteObject
        {
            get { return m_commandRemoteObject; }
        }
 
        public ConnectionStateEnum ConnectionState
        {
            get
            {
                return m_connectionState;
            }
 
            // Raises ConnectionStateChanged only when the value actually changes, so repeated
            // writes of the same state stay silent.
            set
            {
                if (m_connectionState != value)
                {
                    m_connectionState = value;
                    if (ConnectionStateChanged != null)
                    {
                        ConnectionStateChanged(this, m_connectionState);
                    }
                }
            }
        }
 
        public ConnectionQualityEnum ConnectionQuality
        {
            get
            {
                return m_connectionQuality;
            }
 
            // Unlike ConnectionState, the event fires on every write even when the value is
            // unchanged. StateConnected writes it each tick, so listeners are called about every
            // 100 ms while connected.
            set
            {
                if (m_connectionQuality != value)
                {
                    m_connectionQuality = value;
                }
 
                if (ConnectionQualityChanged != null)
                {
                    ConnectionQualityChanged(this, m_connectionQuality);
                }
            }
        }
 
        /// <summary>
        /// Written by StateConnected: the socket's average data update period minus the 100 ms
        /// optimum, floored at zero.
        /// </summary>
        public double AverageDelayMs
        {
            get
            {
                return m_averageDelayMs;
            }
 
            set
            {
                m_averageDelayMs = value;
            }
        }
 
        /// <summary>
        /// Milliseconds since the last received data, as measured on the most recent tick in
        /// StateConnected.
        /// </summary>
        public double LastResponseMs { get; set; }
 
        public string ConnectionHost
        {
            get 
            {
                // The port is the fixed SocketConnection constant; only the host varies.
                return String.Format("{0}:{1}", m_socketConnection.Host, SocketConnection.TCP_SOCKET_PORT);
            }
        }

        public RemotingServiceIfc RemotingService
        {
            get
            {
                return m_remotingService;
            }
        }
        #endregion
        
        #region construction
        /// <summary>
        /// Order matters: the socket connection must exist before SetupStateMachine hands it to the
        /// states. The timer is created here but not started.
        /// </summary>
        public ConnectionStateMachine() 
        {
            m_connectionState = ConnectionStateEnum.Invalid;
            m_connectionQuality = ConnectionQualityEnum.Invalid;
 
            SetupRemotingSocketConnection();
 
            // setup state machine
            SetupStateMachine();
 
            SetupTimer();
        }

        #endregion
 
        #region public methods
        /// <summary>
        /// Starts the ticks that call Run; until then no state is run and no connection is
        /// attempted.
        /// </summary>
        public void StartConnectionStateMachine()
        {
            m_connectionStateMachineTimer.Start();
        }
        #endregion
 
        #region private methods

        private void SetupRemotingSocketConnection()
        {
            // Captures the synchronization context of the constructing thread, which is null if
            // that thread has none. The DispatcherTimer created later is likewise bound to this
            // thread's dispatcher.
            m_remotingService = new LightweightRemotingService(SynchronizationContext.Current);
 
            // Create the socket connection
            m_socketConnection = new SocketConnection(m_remotingService);
 
            // register it as the data sender with the remoting service:
            m_remotingService.DataSender = m_socketConnection;
            // Publishes the service globally; CommandRemoteObject's Send methods reach it through
            // ApplicationModel.
            ApplicationModel.Instance.RemotingService = m_remotingService;
 
            m_socketConnection.SocketStateChanged += OnSocketStateChanged;
 
            m_deviceParametersRemoteObject = new DeviceParamRemoteObject();
            m_screenConfigurationRemoteObject = new ScreenConfigRemoteObject();
            m_triggerConfigRemoteObject = new TriggerConfigRemoteObject();
            m_deviceConfigurationRemoteObject = new DeviceConfigRemoteObject();
            m_liveDataRemoteObject = new LiveDataRemoteObject();
            m_commandRemoteObject = new CommandRemoteObject();
 
            // All six remote objects are registered with the same ThreadOption.Receiver setting.
            m_remotingService.Add(m_deviceParametersRemoteObject, ThreadOption.Receiver);
            m_remotingService.Add(m_screenConfigurationRemoteObject, ThreadOption.Receiver);
            m_remotingService.Add(m_triggerConfigRemoteObject, ThreadOption.Receiver);
            m_remotingService.Add(m_deviceConfigurationRemoteObject, ThreadOption.Receiver);
            m_remotingService.Add(m_liveDataRemoteObject, ThreadOption.Receiver);
            m_remotingService.Add(m_commandRemoteObject, ThreadOption.Receiver);
        }
 
        /// <summary>
        /// Maps socket events onto ConnectionState, alongside the states writing it themselves;
        /// socket states not listed leave it unchanged.
        /// </summary>
        void OnSocketStateChanged(object sender, SocketConnection.SocketConnectionStateEnum newState)
        {
            switch (newState)
            {
                case SocketConnection.SocketConnectionStateEnum.Initialized:
                    ConnectionState = ConnectionStateEnum.Initialized;
                    break;
                case SocketConnection.SocketConnectionStateEnum.Idle:
                        // Idle becomes Connected only when a send has just finished. An Idle
                        // reached while connecting is left to the states, and StateConnectRemoting
                        // sets Connected after the first data arrives.
                        if (ConnectionState == ConnectionStateEnum.SendingData)
                        {
                            ConnectionState = ConnectionStateEnum.Connected;
                        }
 
                        break;
 
                case SocketConnection.SocketConnectionStateEnum.Connecting:
                    ConnectionState = ConnectionStateEnum.Connecting;
                    break;
 
                // Receiving keeps the current state, so incoming data does not overwrite
                // Connected.
                case SocketConnection.SocketConnectionStateEnum.Receiving:
                    break;
 
                case SocketConnection.SocketConnectionStateEnum.Sending:
                    ConnectionState = ConnectionStateEnum.SendingData;
                    break;
                
                case SocketConnection.SocketConnectionStateEnum.Error:
                    ConnectionState = ConnectionStateEnum.Error;
                    break;
            }
        }
 
        /// <summary>
        /// Initial leads to ConnectSocket, then ConnectRemoting, then Connected, each on the done
        /// flag. ConnectSocket and ConnectRemoting go to CloseConnection on the error flag.
        /// Connected goes to Disconnected on error, then to CloseConnection, then back to Initial,
        /// forming a retry loop.
        /// </summary>
        void SetupStateMachine()
        {
            m_defaultCondition = new BooleanCondition();
            m_errorCondition = new BooleanCondition();
 
            m_stateInitial = new StateInitial(m_defaultCondition, this);
            m_stateConnectSocket = new StateConnectSocket(m_defaultCondition, m_errorCondition, m_socketConnection);
            m_stateConnectRemoting = new StateConnectRemoting(m_defaultCondition, m_socketConnection, this);
            m_stateConnected = new StateConnected(m_defaultCondition, m_errorCondition, m_socketConnection, this);
            m_stateDisconnected = new StateDisconnected(m_defaultCondition, this);
            m_stateCloseConnection = new StateCloseConnection(m_defaultCondition, m_socketConnection);
 
            m_stateInitial.AddTransition(new Transition(m_defaultCondition, m_stateConnectSocket));
            m_stateConnectSocket.AddTransition(new Transition(m_defaultCondition, m_stateConnectRemoting));
            m_stateConnectSocket.AddTransition(new Transition(m_errorCondition, m_stateCloseConnection));
            m_stateConnectRemoting.AddTransition(new Transition(m_defaultCondition, m_stateConnected));
            m_stateConnectRemoting.AddTransition(new Transition(m_errorCondition, m_stateCloseConnection));
            // StateConnected never sets the done flag, so this error transition is its only way
            // out.
            m_stateConnected.AddTransition(new Transition(m_errorCondition, m_stateDisconnected));
 
            // after a disconnect, wait until the device has rebooted
            m_stateDisconnected.AddTransition(new Transition(m_defaultCondition, m_stateCloseConnection));            
            m_stateCloseConnection.AddTransition(new Transition(m_defaultCondition, m_stateInitial));
            
            InitialState = m_stateInitial;
        }
 
        void SetupTimer()
        {
            m_connectionStateMachineTimer = new DispatcherTimer();
            // Ticks every 100 ms. States that call WaitOne(10) block the dispatcher thread for up
            // to 10 ms per tick. The states' wall-clock timeouts are only noticed on the first
            // tick after they expire.
            m_connectionStateMachineTimer.Interval = new TimeSpan(0, 0, 0, 0, ConnectionQualityResponseTime_Optimum);
            m_connectionStateMachineTimer.Tick += new EventHandler(TimerConnectionStateMachineTick);
        }
 
        void TimerConnectionStateMachineTick(object sender, EventArgs e)
        {
            // One step of the base state machine per tick; every state check is polled here rather
            // than driven by events.
            Run();
        }
        #endregion
    }
}
