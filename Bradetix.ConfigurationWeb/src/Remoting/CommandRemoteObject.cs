/*
 * Sends option-activation commands to the connected device through the shared remoting service.
 * Each public Send method stores a command id and a short code in fields. It then asks the service
 * registered in ApplicationModel to send this object by its UniqueId, and Serialize reads those
 * fields back and writes them as the payload. Because the pending command lives in fields, the
 * values pushed are whatever the most recent Send call stored.
 */
using Welvirel.Base.Remoting.Interfaces;
using Welvirel.Base.Util;
using Bradetix.ConfigurationWeb.Model;
 
namespace Bradetix.ConfigurationWeb.Remoting
{
    public class CommandRemoteObject : RemoteObjectAbs
    {
        #region constants
        public const int FRAME_SIZE = 74;
        public const int NUMBER_OF_BYTES_USED = 8;
        #endregion
 
        #region members
        /// <summary>
        /// Set by each Send method and read by Serialize to choose the payload; its value decides
        /// whether Serialize pushes any data at all.
        /// </summary>
        private RemoteCommandIds m_cmdToSend;
        private short m_codeToSend;
        #endregion
 
        #region construction
        public CommandRemoteObject()
            : base((int)RemoteObjectIds.Command)
        {
        }    
        #endregion
 
        #region public methods
 
        public void SendActivateOxygenOption(short code)
        {
            m_cmdToSend = RemoteCommandIds.ActivateOptionOxygen;
            m_codeToSend = code;
            // Both fields must be set before this call. The service used here is the one
            // ConnectionStateMachine stores in ApplicationModel, so that machine must have been
            // constructed first.
            ApplicationModel.Instance.RemotingService.Send(UniqueId);
        }
 
        public void SendActivateMonitoringOption(short code)
        {
            m_cmdToSend = RemoteCommandIds.ActivateOptionMonitoring;
            m_codeToSend = code;
            ApplicationModel.Instance.RemotingService.Send(UniqueId);
        }
 
        public void SendActivateTSI4000ProtocolOption(short code)
        {
            m_cmdToSend = RemoteCommandIds.ActivateOptionTSI4000Protocol;
            m_codeToSend = code;
            ApplicationModel.Instance.RemotingService.Send(UniqueId);
        }

        public void SendActivateFlowLabOption(short code)
        {
            m_cmdToSend = RemoteCommandIds.ActivateOptionFlowLab;
            m_codeToSend = code;
            ApplicationModel.Instance.RemotingService.Send(UniqueId);
        }

        #endregion
 
        #region overrides
        protected override bool Serialize(Serializer serializer)
        {
            // make sure to place our data after the default serialization end 
            switch (m_cmdToSend)
            {
                case RemoteCommandIds.ActivateOptionOxygen:
                case RemoteCommandIds.ActivateOptionMonitoring:
                case RemoteCommandIds.ActivateOptionTSI4000Protocol:
                case RemoteCommandIds.ActivateOptionFlowLab:
                        
                    // order is significant! Our data must match the expected data on the server
                    serializer.Push((ushort)m_cmdToSend);
                    // The payload is two 16-bit values in this order: the command id cast to
                    // ushort, then the signed code.
                    serializer.Push(m_codeToSend);

                    return true;
                // Any other command id pushes nothing and returns false.
                default:
                    return false;
            }
        }
 
        protected override void Deserialize(Serializer serializer)
        {
            // not used
        }
        #endregion
    }
}
