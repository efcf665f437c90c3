/*
 * Holds identity and status facts about a device (hardware revision, software version, serial
 * number, type, MAC address, calibration date, battery state) as properties that raise
 * PropertyChanged. Every setter is private and stores a value only when it differs from the
 * current one, so listeners hear only of real changes. HardwareRevisionIsBelowG4 is computed from
 * the stored revision string instead of stored, which is why the HardwareRevision setter announces
 * it as well.
 */
using System.ComponentModel;
using System;

namespace Bradetix.ProfileEditor.Model
{
    public class DeviceParameterModel : INotifyPropertyChanged
    {
        #region Fields

        private string m_hardwareRevision;
        private string m_softwareVersion;
        private string m_serialNumber;
        private RalmedexDeviceTypeEnum m_deviceType;
        private string m_ethernetMacAddress;
        private string m_nextCalibrationDate;
        private float m_batteryCapacityPercent;
        private bool m_batteryIsCharching;

        #endregion

        #region Properties

        public string HardwareRevision
        {
            get { return m_hardwareRevision; }
            // Raises two notifications because HardwareRevisionIsBelowG4 derives from this field
            // and has no setter of its own; without the second call, bindings to it would keep the
            // old result.
            private set
            {
                if (value != m_hardwareRevision)
                {
                    m_hardwareRevision = value;
                    NotifyPropertyChanged("HardwareRevision");
                    NotifyPropertyChanged("HardwareRevisionIsBelowG4");
                }
            }
        }

        /// <summary>
        /// True when the revision does not parse as an integer or is below 4: "3" gives true, "4"
        /// and "12" give false, and null or "G4" fail parsing and give true.
        /// </summary>
        public bool HardwareRevisionIsBelowG4
        {
            get
            {
                int rev; 
                return (!int.TryParse(m_hardwareRevision, out rev)) || (rev < 4);
            }
        }

        public string SoftwareVersion
        {
            get { return m_softwareVersion; }
            // String != compares contents, so assigning an equal string held in a different object
            // raises nothing.
            private set
            {
                if (value != m_softwareVersion)
                {
                    m_softwareVersion = value;
                    NotifyPropertyChanged("SoftwareVersion");
                }
            }
        }

        public string SerialNumber
        {
            get { return m_serialNumber; }
            private set
            {
                if (value != m_serialNumber)
                {
                    m_serialNumber = value;
                    NotifyPropertyChanged("SerialNumber");
                }
            }
        }

        public RalmedexDeviceTypeEnum DeviceType
        {
            get { return m_deviceType; }
            private set
            {
                if (value != m_deviceType)
                {
                    m_deviceType = value;
                    NotifyPropertyChanged("DeviceType");
                }
            }
        }

        public string EthernetMacAddress
        {
            get { return m_ethernetMacAddress; }
            private set
            {
                if (value != m_ethernetMacAddress)
                {
                    m_ethernetMacAddress = value;
                    NotifyPropertyChanged("EthernetMacAddress");
                }
            }
        }

        public String NextCalibrationDate
        {
            get { return m_nextCalibrationDate; }
            private set
            {
                if (value != m_nextCalibrationDate)
                {
                    m_nextCalibrationDate = value;
                    NotifyPropertyChanged("NextCalibrationDate");
                }
            }
        }

        public float BatteryCapacityPercent
        {
            get { return m_batteryCapacityPercent; }
            // Exact float comparison: 50.0 after 50.0 raises nothing, any tiny difference raises,
            // and NaN never equals itself, so each NaN assignment raises.
            private set
            {
                if (value != m_batteryCapacityPercent)
                {
                    m_batteryCapacityPercent = value;
                    NotifyPropertyChanged("BatteryCapacityPercent");
                }
            }
        }

        public bool BatteryIsCharging
        {
            get { return m_batteryIsCharching; }
            // Same compare-then-notify pattern as the other setters; the property name differs
            // from its backing field's spelling, and the notification uses the property name.
            private set
            {
                if (value != m_batteryIsCharching)
                {
                    m_batteryIsCharching = value;
                    NotifyPropertyChanged("BatteryIsCharging");
                }
            }
        }
        #endregion

        /// <summary>
        /// Starts as Telvarel_H4, not Unknown. No handler can be attached yet, so this raises no
        /// event.
        /// </summary>
        public DeviceParameterModel()
        {
            DeviceType = RalmedexDeviceTypeEnum.Telvarel_H4;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Each setter calls this after storing the new value, so handlers that read the property
        /// see the updated state.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
