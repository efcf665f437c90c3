/*
 * Mirrors device identity and battery values reported by a DeviceParamRemoteObject into bindable
 * properties. The constructor subscribes to the remote object's change notifications. The handler
 * maps each remote property name to a local property, then reads and converts the current remote
 * value. Each private setter stores the value and raises PropertyChanged only when it differs, so
 * repeated identical reports stay silent. Until a property is first reported it holds its type's
 * default: null, zero, false or the enum's default.
 */
using System;
using System.ComponentModel;
using Bradetix.ConfigurationWeb.Remoting;
namespace Bradetix.ConfigurationWeb.Model
{
  public class DeviceParameterModel : INotifyPropertyChanged
  {
    /// <summary>
    /// Used both to match the incoming remote name and as the outgoing notification name, so the
    /// remote and local names for the device type must stay equal.
    /// </summary>
    public const string PROPERTY_DEVICE_TYPE = "DeviceType";

    private DeviceParamRemoteObject m_remoteObject;
    private string m_hardwareRevision;
    private string m_softwareVersion;
    private string m_serialNumber;
    private RalmedexDeviceTypeEnum m_deviceType;
    private string m_ethernetMacAddress;
    private string m_nextCalibrationDate;
    private float m_batteryCapacityPercent;
    private bool m_batteryIsCharching;

    public event PropertyChangedEventHandler PropertyChanged;

    public string HardwareRevision
    {
      get { return m_hardwareRevision; }
      private set
      {
        // Strings compare by value here, so assigning equal text raises no event.
        if(value != m_hardwareRevision)
        {
          m_hardwareRevision = value;
          NotifyPropertyChanged("HardwareRevision");
        }
      }
    }

    public string SoftwareVersion
    {
      get { return m_softwareVersion; }
      private set
      {
        if(value != m_softwareVersion)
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
        if(value != m_serialNumber)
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
        if(value != m_deviceType)
        {
          m_deviceType = value;
          NotifyPropertyChanged(PROPERTY_DEVICE_TYPE);
        }
      }
    }

    public string EthernetMacAddress 
    { 
      get { return m_ethernetMacAddress; }
      private set
      {
        if(value != m_ethernetMacAddress)
        {
          m_ethernetMacAddress = value;
          NotifyPropertyChanged("EthernetMacAddress");
        }
      }
    }

    public string NextCalibrationDate
    {
      get { return m_nextCalibrationDate; }
      private set
      {
        if(value != m_nextCalibrationDate)
        {
          m_nextCalibrationDate = value;
          NotifyPropertyChanged("NextCalibrationDate");
        }
      }
    }

    public float BatteryCapacityPercent
    {
      get { return m_batteryCapacityPercent; }
      private set
      {
        // Exact float comparison: any change, however small, raises an event.
        if(value != m_batteryCapacityPercent)
        {
          m_batteryCapacityPercent = value;
          NotifyPropertyChanged("BatteryCapacityPercent");
        }
      }
    }

    public bool BatteryIsCharging
    {
      get { return m_batteryIsCharching; }
      private set
      {
        if(value != m_batteryIsCharching)
        {
          m_batteryIsCharching = value;
          NotifyPropertyChanged("BatteryIsCharging");
        }
      }
    }

    public DeviceParameterModel(DeviceParamRemoteObject remoteObject)
    {
      m_remoteObject = remoteObject;

      // Until the remote object reports a property, the matching local property keeps its default
      // value.
      m_remoteObject.PropertyChangedHandler.PropertyChanged += OnDevicePropertyChanged;
    }

    /// <summary>
    /// Remote names differ from local ones in two cases (EthernetMACAddress,
    /// BatteryCapacityInPercent), so the switch translates them; names not listed are ignored.
    /// </summary>
    private void OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch(e.PropertyName)
      {
        case "HardwareRevision":
          HardwareRevision = m_remoteObject.HardwareRevision.ToString(); break;
        case "SoftwareVersion":
          SoftwareVersion = m_remoteObject.SoftwareVersion; break;
        case "SerialNumber":
          SerialNumber = m_remoteObject.SerialNumber; break;
        case PROPERTY_DEVICE_TYPE:
          DeviceType = m_remoteObject.DeviceType; break;
        case "EthernetMACAddress":
          EthernetMacAddress = m_remoteObject.EthernetMACAddress; break;
        case "NextCalibrationDate":
          // Formats as full month name plus four-digit year under the current culture, so the text
          // follows the thread's language; day and time are dropped.
          NextCalibrationDate = m_remoteObject.NextCalibrationDate.ToString("MMMM yyyy");  break;
        case "BatteryCapacityInPercent":
          BatteryCapacityPercent = m_remoteObject.BatteryCapacityInPercent; break;
        case "BatteryIsCharging":
          BatteryIsCharging = m_remoteObject.BatteryIsCharging; break;
      }
    }

    private void NotifyPropertyChanged(String propertyName)
    {
      // Copies the delegate first so that a subscriber removing itself between the null check and
      // the call cannot cause a null invocation.
      PropertyChangedEventHandler handler = PropertyChanged;
      if(null != handler)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}
