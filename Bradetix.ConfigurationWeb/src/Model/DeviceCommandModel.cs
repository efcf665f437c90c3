/*
 * Forwards each option-activation request, with its short code, unchanged to the
 * CommandRemoteObject passed in at construction. It keeps no other state and does no checking of
 * the code, so every rule about the code lies with the remote object.
 */
using Bradetix.ConfigurationWeb.Remoting;
using Bradetix.ConfigurationWeb.Model;


namespace Bradetix.ConfigurationWeb.Model
{
    public class DeviceCommandModel
    {
        private CommandRemoteObject m_commandRemoteObject;

        /// <summary>
        /// The remote object is stored as given; each Active method depends on it.
        /// </summary>
        public DeviceCommandModel(CommandRemoteObject commandRemoteObject)
        {
            m_commandRemoteObject = commandRemoteObject;
        }

        public void ActiveOxygenOption(short code)
        {
            m_commandRemoteObject.SendActivateOxygenOption(code);
        }

        public void ActiveMonitoringOption(short code)
        {
            m_commandRemoteObject.SendActivateMonitoringOption(code);
        }

        public void ActiveTSI4000ProtocolOption(short code)
        {
            m_commandRemoteObject.SendActivateTSI4000ProtocolOption(code);
        }

        public void ActiveFlowLabOption(short code)
        {
            m_commandRemoteObject.SendActivateFlowLabOption(code);
        }

    }
}
