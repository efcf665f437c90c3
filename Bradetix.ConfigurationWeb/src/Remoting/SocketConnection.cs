using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using System.Threading;
using Welvirel.Base.Remoting.Interfaces;

namespace Bradetix.ConfigurationWeb.Remoting
{
    /// <summary>
    /// Gestion de la connexion TCP bas niveau.
    /// </summary>
    public class SocketConnection : DataSenderIfc
    {
        public enum SocketConnectionStateEnum
        {
            Initialized = 0,
            Connecting = 1, 
            Idle = 2,
            Receiving = 3,
            Sending = 4,
            Error = 5
        }

        /// <summary>
        /// Port de connexion du TCP pour le service wifi.
        /// </summary>
        public const int TCP_SOCKET_PORT = 4530;

        /// <summary>
        /// Signal appelé à chaque fois qu'une donnée est reçu.
        /// </summary>
        public AutoResetEvent DataReceivedEvent { get; private set; }
        public DateTime DataReceivedDate { get; private set; }

        private DataReceiverIfc m_dataReceiver;

        private Socket m_socket;

        public delegate void SocketStateChangedEventHandler(object sender, SocketConnectionStateEnum newState);
        public event SocketStateChangedEventHandler SocketStateChanged;

        private SocketConnectionStateEnum m_state;

        private List<double> m_dataUpdatePeriodList = new List<double>();
        private double m_averageDataUpdatePeriodMs;
        private const int MAX_DATA_UPDATE_PERIOD_COUNT = 8;

        /// <summary>
        /// Mean of the last eight intervals between receive completions, in milliseconds.
        /// </summary>
        public double AverageDataUpdatePeriodMs { get { return m_averageDataUpdatePeriodMs; } }

        public AutoResetEvent SocketClosedEvent { get; private set; }

        public SocketConnectionStateEnum SocketState
        {
            get
            {
                return m_state;
            }
            private set
            {
                // Notifies only on real changes. The constructor's Initialized equals the default
                // of m_state, so it raises nothing.
                if (m_state != value)
                {
                    m_state = value;
                    NotifyStateChangedSmartDispatcher(m_state);
                }
            }
        }

        public SocketError LastSocketError { get; private set; }

        public string Host { get; private set; }

        public SocketConnection(DataReceiverIfc dataReceiver)
        {
            m_dataReceiver = dataReceiver;
            DataReceivedEvent = new AutoResetEvent(false);
            DataReceivedDate = DateTime.MinValue;
            SocketClosedEvent = new AutoResetEvent(false);
            SocketState = SocketConnectionStateEnum.Initialized;
            LastSocketError = SocketError.NotConnected;
        }

        public void ConnectAsync()
        {
            // Connects back to the host that served the page. When the page URI has no host, a
            // fixed address is used.
            Host = System.Windows.Browser.HtmlPage.Document.DocumentUri.DnsSafeHost;
            if (Host.Equals(""))
            {
                Host = "192.168.1.1";
            }

            // Silverlight only allows sockets to ports 4502 to 4534, and 4530 is in that range.
            DnsEndPoint hostEntry = new DnsEndPoint(Host, TCP_SOCKET_PORT);

            // Socket for TCP stream.
            m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Disables Nagle batching so small frames go out at once.
            m_socket.NoDelay = true;

            // Connect with remote.
            SocketAsyncEventArgs socketEventArg = new SocketAsyncEventArgs();
            // Silverlight asks the host for its socket access policy over TCP, on port 943, before
            // connecting. The connect fails if none is granted.
            socketEventArg.SocketClientAccessPolicyProtocol = SocketClientAccessPolicyProtocol.Tcp;
            socketEventArg.UserToken = m_socket;
            socketEventArg.RemoteEndPoint = hostEntry;
            socketEventArg.Completed += new EventHandler<SocketAsyncEventArgs>(OnSocketConnectCompleted);
            SocketState = SocketConnectionStateEnum.Connecting;
            // False means the call completed at once and raises no Completed event.
            if (!m_socket.ConnectAsync(socketEventArg))
                OnSocketConnectCompleted(m_socket, socketEventArg);
        }

        /// <summary>
        /// No-op when never connected or already closed. Otherwise it signals SocketClosedEvent and
        /// resets state and error as before a first connect.
        /// </summary>
        public void CloseSocket()
        {
            if (m_socket != null)
            {
                // Cleared before the close, so the receive that the close aborts finds its socket
                // gone and leaves the reset below as it is.
                Socket socket = m_socket;
                m_socket = null;
                socket.Close();
                socket.Dispose();
                SocketClosedEvent.Set();
                SocketState = SocketConnectionStateEnum.Initialized;
                LastSocketError = SocketError.NotConnected;
            }
        }

        /// <summary>
        /// Requires a prior ConnectAsync, since m_socket is null otherwise. Each call uses its own
        /// event args.
        /// </summary>
        public void SendData(byte[] sendData)
        {
            SocketState = SocketConnectionStateEnum.Sending;

            SocketAsyncEventArgs socketEventArg = new SocketAsyncEventArgs();
            socketEventArg.SetBuffer(sendData, 0, sendData.Length);
            socketEventArg.Completed += new EventHandler<SocketAsyncEventArgs>(OnSocketSend);
            if (!m_socket.SendAsync(socketEventArg))
                OnSocketSend(m_socket, socketEventArg);
        }


        #region Gestion des evenements

        private void OnSocketConnectCompleted(object sender, SocketAsyncEventArgs e)
        {
            LastSocketError = e.SocketError;
            if (e.SocketError == SocketError.Success)
            {
                SocketState = SocketConnectionStateEnum.Idle;

                // On démarre l'écoute
                byte[] receivedData = new byte[1024];
                // The connect args are reused for receiving: the buffer is attached and the
                // handler swapped so later completions go to OnSocketReceive.
                e.SetBuffer(receivedData, 0, receivedData.Length);
                e.Completed -= new EventHandler<SocketAsyncEventArgs>(OnSocketConnectCompleted);
                e.Completed += new EventHandler<SocketAsyncEventArgs>(OnSocketReceive);
                DataReceivedDate = DateTime.MinValue;
                DataReceivedEvent.Reset();
                // If ReceiveAsync throws here, no receive is pending; on a socket that is still
                // this connection's, that is reported as Error.
                try
                {
                    if (!((Socket)e.UserToken).ReceiveAsync(e))
                        OnSocketReceive(sender, e);
                }
                catch (SocketException socketException)
                {
                    // Lorsque le STM arrete le socket
                    // c'est généralement ici que c'est capté.
                    if (e.UserToken == m_socket)
                    {
                        LastSocketError = socketException.SocketErrorCode;
                        SocketState = SocketConnectionStateEnum.Error;
                    }
                }
            }
            else
            {
                SocketState = SocketConnectionStateEnum.Error;
            }
        }

        private void OnSocketReceive(object sender, SocketAsyncEventArgs e)
        {
            // A receive still pending when CloseSocket ran completes afterwards, aborted, on a
            // socket that is no longer this connection's; it changes nothing.
            if (e.UserToken != m_socket)
            {
                return;
            }

            // A frame may come in several pieces: the receive goes on into the rest of the buffer
            // until all 1024 bytes are in, so only whole frames are timed and parsed.
            if (e.SocketError == SocketError.Success && e.BytesTransferred > 0 && e.Offset + e.BytesTransferred < e.Buffer.Length)
            {
                e.SetBuffer(e.Offset + e.BytesTransferred, e.Buffer.Length - e.Offset - e.BytesTransferred);
                if (!((Socket)e.UserToken).ReceiveAsync(e))
                    OnSocketReceive(sender, e);
                return;
            }

            // Every completion that gets here adds a sample, failed ones included, but the first
            // after a connect: DataReceivedDate is MinValue then, so there is no interval to measure.
            if (DataReceivedDate != DateTime.MinValue)
            {
                double deltaMs = (DateTime.UtcNow - DataReceivedDate).TotalMilliseconds;
                m_dataUpdatePeriodList.Add(deltaMs);
                while (m_dataUpdatePeriodList.Count > MAX_DATA_UPDATE_PERIOD_COUNT)
                {
                    m_dataUpdatePeriodList.RemoveAt(0);
                }
                m_averageDataUpdatePeriodMs = m_dataUpdatePeriodList.Average();
            }

            LastSocketError = e.SocketError;
            // Zero bytes transferred means the peer closed the connection.
            if (e.SocketError == SocketError.Success && e.BytesTransferred > 0)
            {
                SocketState = SocketConnectionStateEnum.Receiving;

                byte[] receivedBytes = new byte[1024];

                // The buffer now holds one complete frame; parsing reads it at fixed offsets, and
                // the next receive starts again at the front of the buffer.
                Array.Copy(e.Buffer, 0, receivedBytes, 0, 1024);
                e.SetBuffer(0, e.Buffer.Length);

                // Used byte ranges are 0–43, 100–351, 400–454, 500–597 and 650–821, and the gaps
                // are skipped. The receiver gets the five blocks in this order.
                int remainingBytesToRead = DeviceParamRemoteObject.NUMBER_OF_BYTES_USED; // Nombre de données utiles sur 44 bytes
                int dataOffset = 0;

                // On traite la première portion de la trame
                byte[] bytesToRead = new byte[remainingBytesToRead];
                Array.Copy(receivedBytes, dataOffset, bytesToRead, 0, remainingBytesToRead);

                m_dataReceiver.OnDataReceived(bytesToRead);

                dataOffset += DeviceParamRemoteObject.FRAME_SIZE;
                remainingBytesToRead = ScreenConfigRemoteObject.NUMBER_OF_BYTES_USED; // Nombre de données utiles sur 252 bytes

                // On traite la seconde portion de la trame.
                byte[] bytesToRead2 = new byte[remainingBytesToRead];
                Array.Copy(receivedBytes, dataOffset, bytesToRead2, 0, remainingBytesToRead);

                m_dataReceiver.OnDataReceived(bytesToRead2);

                dataOffset += ScreenConfigRemoteObject.FRAME_SIZE;

                // On traite la portion de la trame pour la configuration du trigger
                remainingBytesToRead = TriggerConfigRemoteObject.NUMBER_OF_BYTES_USED;
                byte[] bytesToRead3 = new byte[remainingBytesToRead];
                Array.Copy(receivedBytes, dataOffset, bytesToRead3, 0, remainingBytesToRead);

                m_dataReceiver.OnDataReceived(bytesToRead3);

                dataOffset += TriggerConfigRemoteObject.FRAME_SIZE;

                // On traite la portion de la trame pour la configuration IHM->Device
                remainingBytesToRead = DeviceConfigRemoteObject.NUMBER_OF_BYTES_USED;
                byte[] bytesToRead4 = new byte[remainingBytesToRead];
                Array.Copy(receivedBytes, dataOffset, bytesToRead4, 0, remainingBytesToRead);

                m_dataReceiver.OnDataReceived(bytesToRead4);

                dataOffset += DeviceConfigRemoteObject.FRAME_SIZE;

                // On traite la portion de la trame pour les commandes Device->IHM
                remainingBytesToRead = LiveDataRemoteObject.NUMBER_OF_BYTES_USED;
                byte[] bytesToRead5 = new byte[remainingBytesToRead];
                Array.Copy(receivedBytes, dataOffset, bytesToRead5, 0, remainingBytesToRead);

                m_dataReceiver.OnDataReceived(bytesToRead5);

                // Set before the date update, so a waiter woken here may still read the previous
                // DataReceivedDate.
                DataReceivedEvent.Set();

                DataReceivedDate = DateTime.UtcNow;
                SocketState = SocketConnectionStateEnum.Idle;

                // On passe en écoute de la prochaine paquet.
                if (!((Socket)e.UserToken).ReceiveAsync(e))
                    OnSocketReceive(sender, e);
            }
            else
            {
                // Detaches the handler so these args stop driving receives. A new ConnectAsync is
                // needed to resume.
                e.Completed -= new EventHandler<SocketAsyncEventArgs>(OnSocketReceive);
                SocketState = SocketConnectionStateEnum.Error;
            }
        }

        private void OnSocketSend(object sender, SocketAsyncEventArgs e)
        {
            LastSocketError = e.SocketError;
            if (e.SocketError == SocketError.Success)
            {
                SocketState = SocketConnectionStateEnum.Idle;
            }
            else
            {
                SocketState = SocketConnectionStateEnum.Error;
            }
        }


        /// <summary>
        /// Notifier tous les événements en prenant en charge le thread si besoin
        /// </summary>
        /// <param name="newState"></param>
        private void NotifyStateChangedSmartDispatcher(SocketConnectionStateEnum newState)
        {
            // Local copy so an unsubscribe on another thread between the check and the call cannot
            // null the delegate.
            SocketStateChangedEventHandler handler = SocketStateChanged;
            if (handler != null)
            {
                // Socket completions run on worker threads, so the notification is marshalled to
                // the UI thread there.
                if (Deployment.Current.Dispatcher.CheckAccess())
                {
                    handler(this, newState);
                }
                else
                {
                    // C'est le thread UI qui est nécessaire pour pouvoir faire des modifications         
                    Deployment.Current.Dispatcher.BeginInvoke(() => { handler(this, newState); });
                }
            }
        }
        #endregion
    }   
}
