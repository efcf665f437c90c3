/*
 * Keeps one model per thread that wires a connection state machine to six sub-models and exposes
 * the connection status as display text. Construction creates the state machine first, because
 * each sub-model is built from a remote object that the state machine provides. Connection state
 * events are turned into status strings, and each change raises PropertyChanged so bound views can
 * refresh. The profile description is checked against a character whitelist before it is stored.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.ComponentModel.DataAnnotations;
using Bradetix.ConfigurationWeb.Remoting;

namespace Bradetix.ConfigurationWeb.Model
{
    public class DeviceModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Because the field is per thread, each thread that reads Instance builds its own
        /// DeviceModel, with its own state machine and sub-models.
        /// </summary>
        [ThreadStatic]
        static DeviceModel s_instance;

        string m_profileDescription;

        DeviceParameterModel m_deviceParameterModel;
        DeviceGeneralConfigModel m_deviceConfigModel;
        DeviceScreenConfigModel m_deviceScreenConfigModel;
        DeviceTriggerConfigModel m_deviceTriggerConfigModel;
        DeviceMeasurementDataModel m_deviceMeasurementDataModel;
        DeviceCommandModel m_deviceCommandModel;
        ConnectionStateMachine m_connectionStateMachine;
        string m_deviceConnectionState;
        
        public event PropertyChangedEventHandler PropertyChanged;

        public ConnectionStateMachine ConnectionStateMachine
        {
            get
            {
                return m_connectionStateMachine;
            }
        }

        /// <summary>
        /// Set only from OnConnectionStateChanged; an event is raised only when the text actually
        /// differs, so two Connected events in a row notify once.
        /// </summary>
        public string DeviceConnectionState
        {
            private set
            {
                if (m_deviceConnectionState != value)
                {
                    m_deviceConnectionState = value;
                    NotifyPropertyChanged("DeviceConnectionState");
                }
            }
            get
            {
                return m_deviceConnectionState;
            }
        }

        public string ProfileDescription
        {
            get
            {
                return m_profileDescription;
            }
            set
            {
                if (m_profileDescription != value)
                {
                    // Strips every character outside U+0020–U+007F except the degree sign, so a
                    // shorter result means something was rejected. For example, "Temp 20°C" passes
                    // unchanged, while "Temp ≥ 20" shrinks from 9 to 8 characters and throws. A
                    // null value that differs from the stored one makes Regex.Replace throw
                    // ArgumentNullException.
                    string convertedValue = Regex.Replace(value, @"[^\u0020-\u007F \u00B0]", string.Empty);
                    if (convertedValue.Length < value.Length)
                    {
                        // Throwing before assignment leaves the previous description and raises no
                        // change notification.
                        throw new ValidationException("Profile description should not contain any special characters (limited to ASCII characters)!");
                    }
                    m_profileDescription = value;
                    NotifyPropertyChanged("ProfileDescription");
                }
            }
        }

        public DeviceParameterModel DeviceParameter
        {
            get
            {
                return m_deviceParameterModel;
            }
        }

        public DeviceGeneralConfigModel DeviceGeneralConfig
        {
            get
            {
                return m_deviceConfigModel;
            }
        }

        public DeviceScreenConfigModel DeviceScreenConfig
        {
            get
            {
                return m_deviceScreenConfigModel;
            }
        }

        public DeviceTriggerConfigModel DeviceTriggerConfig
        {
            get
            {
                return m_deviceTriggerConfigModel;
            }
        }

        public DeviceMeasurementDataModel DeviceMeasurementData
        {
            get
            {
                return m_deviceMeasurementDataModel;
            }
        }

        public DeviceCommandModel DeviceCommand
        {
            get
            {
                return m_deviceCommandModel;
            }
        }

        /// <summary>
        /// Creation is lazy and unlocked, which relies on the per-thread field so no two threads
        /// share or race on one instance.
        /// </summary>
        public static DeviceModel Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new DeviceModel();
                }

                return s_instance;
            }
        }

        /// <summary>
        /// The constructor is private, so Instance is the only way to obtain a model; the call
        /// order matters because CreateModels reads remote objects from m_connectionStateMachine.
        /// </summary>
        DeviceModel()
        {
            CreateConnectionStateMachine();
            CreateModels();
        }

        void CreateModels()
        {
            m_deviceParameterModel = new DeviceParameterModel(m_connectionStateMachine.DeviceParamRemoteObject);
            m_deviceConfigModel = new DeviceGeneralConfigModel(m_connectionStateMachine.DeviceGeneralConfigRemoteObject);
            m_deviceScreenConfigModel = new DeviceScreenConfigModel(m_connectionStateMachine.DeviceScreenConfigRemoteObject);
            m_deviceTriggerConfigModel = new DeviceTriggerConfigModel(m_connectionStateMachine.DeviceTriggerConfigRemoteObject);
            m_deviceMeasurementDataModel = new DeviceMeasurementDataModel(m_connectionStateMachine.DeviceLiveDataRemoteObject);
            m_deviceCommandModel = new DeviceCommandModel(m_connectionStateMachine.DeviceCommandRemoteObject);
        }

        void CreateConnectionStateMachine()
        {
            m_connectionStateMachine = new ConnectionStateMachine();
            // Assigned through the field rather than the property, so no notification is raised
            // during construction.
            m_deviceConnectionState = "Initialized";
            // The handler is attached only after the state machine exists; state changes it raises
            // before this line would not reach the model.
            m_connectionStateMachine.ConnectionStateChanged += new ConnectionStateMachine.ConnectionStateChangedEventHandler(OnConnectionStateChanged);
        }

        /// <summary>
        /// Only Initialized and Connecting include ConnectionHost in the text; any enum value not
        /// listed leaves the current status text unchanged.
        /// </summary>
        void OnConnectionStateChanged(object sender, ConnectionStateMachine.ConnectionStateEnum newState)
        {
            switch (newState)
            {
                case ConnectionStateMachine.ConnectionStateEnum.Initialized:
                    DeviceConnectionState = string.Format("Create connection to {0}", m_connectionStateMachine.ConnectionHost);
                    break;
                case ConnectionStateMachine.ConnectionStateEnum.Connecting:
                    DeviceConnectionState = string.Format("Trying to connect to {0}", m_connectionStateMachine.ConnectionHost);
                    break;
                case ConnectionStateMachine.ConnectionStateEnum.Synchronizing:
                    DeviceConnectionState = "Synchronizing..";
                    break;
                case ConnectionStateMachine.ConnectionStateEnum.Connected:
                    DeviceConnectionState = "Connected";
                    break;
                case ConnectionStateMachine.ConnectionStateEnum.Disconnected:
                    DeviceConnectionState = "Disconnected";
                    break;
                case ConnectionStateMachine.ConnectionStateEnum.SendingData:
                    DeviceConnectionState = "Saving..";
                    break;
                case ConnectionStateMachine.ConnectionStateEnum.Error:
                    DeviceConnectionState = "Communication problems!";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The null check skips raising the event when no handler is attached.
        /// </summary>
        void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
