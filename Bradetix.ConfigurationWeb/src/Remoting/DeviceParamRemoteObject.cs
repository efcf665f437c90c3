/*
 * Decodes a device-parameters record from a Serializer into eight read-only properties and raises
 * a change notification for each property whose value actually changed. Deserialize pops the
 * fields in one fixed order and turns some of them into display strings (software version, serial
 * number, MAC address) or a DateTime (calibration date, unpacked by GetYear, GetMonth and GetDay).
 * It then assigns each value through a private setter. Every setter calls the dispatcher that the
 * constructor creates, so decoding depends on the constructor having run. Serialize writes nothing
 * and returns false.
 */
using System;
using Welvirel.Base.Remoting.Interfaces;

namespace Bradetix.ConfigurationWeb.Remoting
{
    public class DeviceParamRemoteObject : RemoteObjectAbs
    {
        #region fields

        /// <summary>
        /// Set once in the constructor and never replaced, so subscribers attached through
        /// PropertyChangedHandler stay attached across every Deserialize call.
        /// </summary>
        private PropertyChangedSmartDispatcher m_dispatcher;

        public const int FRAME_SIZE = 100;
        public const int NUMBER_OF_BYTES_USED = 44;

        private byte m_hardwareRevision;
        private string m_softwareVersion;
        private string m_serialNumber;
        private RalmedexDeviceTypeEnum m_deviceType;
        private string m_ethernetMACAddress;
        private DateTime m_nextCalibrationDate;
        private float m_batteryCapacityInPercent;
        private bool m_batteryIsCharging;

        #endregion ///////////////////////////////// fields

        #region properties

        public PropertyChangedSmartDispatcher PropertyChangedHandler
        {
            get { return m_dispatcher; }
        }

        public byte HardwareRevision
        {
            get { return m_hardwareRevision; }
            // Private, so only Deserialize changes it, and a notification is sent only when the
            // new value differs from the stored one. The same pattern holds for every property
            // below.
            private set
            {
                if (m_hardwareRevision != value)
                {
                    m_hardwareRevision = value;
                    PropertyChangedHandler.NotifyPropertyChanged("HardwareRevision");
                }
            }
        }

        public string SoftwareVersion
        {
            get { return m_softwareVersion; }
            private set
            {
                if (m_softwareVersion != value)
                {
                    m_softwareVersion = value;
                    PropertyChangedHandler.NotifyPropertyChanged("SoftwareVersion");
                }
            }
        }

        public string SerialNumber
        {
            get { return m_serialNumber; }
            private set
            {
                if (m_serialNumber != value)
                {
                    m_serialNumber = value;
                    PropertyChangedHandler.NotifyPropertyChanged("SerialNumber");
                }
            }
        }

        public RalmedexDeviceTypeEnum DeviceType
        {
            get { return m_deviceType; }
            private set
            {
                if (m_deviceType != value)
                {
                    m_deviceType = value;
                    PropertyChangedHandler.NotifyPropertyChanged("DeviceType");
                }
            }
        }

        public string EthernetMACAddress
        {
            get { return m_ethernetMACAddress; }
            private set
            {
                if (m_ethernetMACAddress != value)
                {
                    m_ethernetMACAddress = value;
                    PropertyChangedHandler.NotifyPropertyChanged("EthernetMACAddress");
                }
            }
        }

        public DateTime NextCalibrationDate
        {
            get { return m_nextCalibrationDate; }
            private set
            {
                if (m_nextCalibrationDate != value)
                {
                    m_nextCalibrationDate = value;
                    PropertyChangedHandler.NotifyPropertyChanged("NextCalibrationDate");
                }
            }
        }

        public float BatteryCapacityInPercent
        {
            get { return m_batteryCapacityInPercent; }
            // Uses float inequality, so a NaN value always counts as changed and notifies on every
            // decode.
            private set
            {
                if (m_batteryCapacityInPercent != value)
                {
                    m_batteryCapacityInPercent = value;
                    PropertyChangedHandler.NotifyPropertyChanged("BatteryCapacityInPercent");
                }
            }
        }

        public bool BatteryIsCharging
        {
            get { return m_batteryIsCharging; }
            private set
            {
                if (m_batteryIsCharging != value)
                {
                    m_batteryIsCharging = value;
                    PropertyChangedHandler.NotifyPropertyChanged("BatteryIsCharging");
                }
            }
        }

        #endregion ///////////////////////////////// properties

        #region constructors

        public DeviceParamRemoteObject()
            : base((int)RemoteObjectIds.DeviceParameters)
        {
            // Must exist before any setter runs, because each setter dereferences
            // PropertyChangedHandler without a null check.
            m_dispatcher = new PropertyChangedSmartDispatcher();
        }

        #endregion ///////////////////////////////// constructors

        #region overridden methods

        protected override bool Serialize(Serializer serializer)
        {
            return false;
        }

        /// <summary>
        /// The pop order below is the wire layout and must match the sender exactly: a revision
        /// byte, three UInt32 version parts, 8 serial bytes, a UInt32 device type, 6 MAC bytes, a
        /// UInt32 date stamp, a float and a bool. Reordering or skipping a pop shifts every later
        /// field.
        /// </summary>
        protected override void Deserialize(Serializer serializer)
        {
            byte hardwareRevision = 0;
            serializer.Pop(out hardwareRevision);
            HardwareRevision = hardwareRevision;
            
            UInt32 majorVer = 0;
            UInt32 minorVer = 0;
            UInt32 patchVer = 0;
            serializer.Pop(out majorVer);
            serializer.Pop(out minorVer);
            serializer.Pop(out patchVer);
            // The patch part is zero-padded to three digits, so parts 2, 1 and 7 give "2.1.007".
            SoftwareVersion = String.Format("{0}.{1}.{2:D3}", majorVer, minorVer, patchVer);

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            byte sn;
            byte i;
            // Runs exactly 8 times (i from 8 down to 1). Each byte is cast directly to a char, so
            // zero bytes stay in the string as '\0' characters instead of ending it.
            for (i = 8; i > 0; i--)
            {
                serializer.Pop(out sn);
                sb.Append((char)sn);
            }
            SerialNumber = sb.ToString();

            UInt32 deviceType = 0;
            serializer.Pop(out deviceType);
            // Plain cast with no range check, so an unknown numeric value is stored as-is.
            DeviceType = (RalmedexDeviceTypeEnum)deviceType;
            
            byte mac1 = 0;
            byte mac2 = 0;
            byte mac3 = 0;
            byte mac4 = 0;
            byte mac5 = 0;
            byte mac6 = 0;
            serializer.Pop(out mac1);
            serializer.Pop(out mac2);
            serializer.Pop(out mac3);
            serializer.Pop(out mac4);
            serializer.Pop(out mac5);
            serializer.Pop(out mac6);

            // Each byte becomes two uppercase hex digits, so 0x0A becomes "0A" and the result is
            // always 17 characters long.
            EthernetMACAddress = String.Format("{0:X2}-{1:X2}-{2:X2}-{3:X2}-{4:X2}-{5:X2}", 
                mac1, mac2, mac3, mac4, mac5, mac6);
            
            UInt32 dateStampValue = 0;
            serializer.Pop(out dateStampValue);
            // A zero stamp leaves NextCalibrationDate at whatever it held before, which is its
            // default value on the first decode.
            if (dateStampValue != 0)
            {
                try
                {
                    // An impossible combination throws, for example day 0, month 13 or year 0. A
                    // stamp of 0x1F020000 gives day 31, month 2, year 0 and throws.
                    NextCalibrationDate = new DateTime(GetYear(dateStampValue), GetMonth(dateStampValue), GetDay(dateStampValue));
                }
                catch (System.ArgumentOutOfRangeException)
                {
                    // On an invalid stamp the current local time is used instead of leaving the
                    // old value.
                    NextCalibrationDate = System.DateTime.UtcNow.ToLocalTime();
                }

            }
            
            float batteryCapacityInPercent = 0;
            serializer.Pop(out batteryCapacityInPercent);
            BatteryCapacityInPercent = batteryCapacityInPercent;

            bool batteryIsCharging = false;
            serializer.Pop(out batteryIsCharging);
            BatteryIsCharging = batteryIsCharging;
        }

        /// <summary>
        /// Stamp layout: bits 24–31 hold the day, bits 16–23 the month, and bits 0–15 the year.
        /// </summary>
        int GetDay(uint dateStampValue)
        {
            return (int)((dateStampValue & 0xFF000000u) >> 24);
        }

        int GetMonth(uint dateStampValue)
        {
            return (int)((dateStampValue & 0x00FF0000u) >> 16);
        }

        int GetYear(uint dateStampValue)
        {
            return (int)(dateStampValue & 0x0000FFFFu);
        }

        #endregion ///////////////////////////////// overridden methods

    }
}
