using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.ComponentModel.DataAnnotations;

namespace Bradetix.ProfileEditor.Model
{
    /// <summary>
    /// Root of the profile data. It owns one instance of each sub-model, created once in the
    /// constructor and never replaced, so the getters below never return null.
    /// </summary>
    public class DeviceModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Thread-static, so each thread that reads Instance gets its own DeviceModel with its own
        /// sub-models. State set on one thread is not seen from another.
        /// </summary>
        [ThreadStaticAttribute]
        private static DeviceModel s_instance = null;        
        /// <summary>
        /// Stores a description of the profile
        /// </summary>
        private string m_profileDescription = null;
        /// <summary>
        /// Description of the profile, stored in config.txt
        /// </summary>
        public string ProfileDescription
        {
            get
            {
                return m_profileDescription;
            }
            set
            {
                // Assigning the current value again skips both validation and notification.
                if(m_profileDescription != value)
                {                    
                    // Strips every character outside U+0020–U+007F, the space and the degree sign
                    // U+00B0. If anything was stripped, the value is rejected. For example, "Temp
                    // 20 °C" passes, while "Größe" or a tab character throws. A null value that
                    // differs from the current one throws from Regex.Replace.
                    if (Regex.Replace(value, @"[^\u0020-\u007F \u00B0]", String.Empty).Length < value.Length)
                        throw new ValidationException("Profile description should not contain any special characters (limited to ASCII characters)!");
                    // Reached only after validation, so a rejected value leaves the stored
                    // description unchanged and raises no PropertyChanged.
                    m_profileDescription = value;
                    NotifyPropertyChanged("ProfileDescription");
                }
            }
        }
        /// <summary>
        /// PropertyChanged event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Model for the device parameter
        /// </summary>
        private DeviceParameterModel m_deviceParameterModel = null;
        /// <summary>
        /// Model for the general device configuration
        /// </summary>
        private DeviceGeneralConfigModel m_deviceConfigModel = null;
        /// <summary>
        /// Model for the device display configuration
        /// </summary>
        private DeviceScreenConfigModel m_deviceScreenConfigModel = null;
        /// <summary>
        /// Model for the device trigger configuration
        /// </summary>
        private DeviceTriggerConfigModel m_deviceTriggerConfigModel = null;
        /// <summary>
        /// Model for the device measurement data (curve data)
        /// </summary>
        private DeviceMeasurementDataModel m_deviceMeasurementDataModel = null;


        /// <summary>
        /// Getter for the device parameter model
        /// </summary>
        public DeviceParameterModel DeviceParameter
        {
            get
            {
                return m_deviceParameterModel;
            }
        }
        /// <summary>
        /// Getter for the device general config model
        /// </summary>
        public DeviceGeneralConfigModel DeviceGeneralConfig
        {
            get
            {
                return m_deviceConfigModel;
            }
        }
        /// <summary>
        /// Getter for the device screen config model
        /// </summary>
        public DeviceScreenConfigModel DeviceScreenConfig
        {
            get
            {
                return m_deviceScreenConfigModel;
            }
        }
        /// <summary>
        /// Getter for the device trigger config model
        /// </summary>
        public DeviceTriggerConfigModel DeviceTriggerConfig
        {
            get
            {
                return m_deviceTriggerConfigModel;
            }
        }
        /// <summary>
        /// Getter for the device measurement data model
        /// </summary>
        public DeviceMeasurementDataModel DeviceMeasurementData
        {
            get
            {
                return m_deviceMeasurementDataModel;
            }
        }
        /// <summary>
        /// Getter for the device model object (singleton)
        /// </summary>
        public static DeviceModel Instance
        {
            get
            {
                // Lazy creation on first access. Because the field is per thread, each thread
                // creates its own instance on its first read.
                if (s_instance == null)
                {
                    s_instance = new DeviceModel();
                }
                return s_instance;
            }
        }
        /// <summary>
        /// Constructor, private, so that only this object can create itself (singlethon)
        /// </summary>
        private DeviceModel()
        {
            CreateModels();
            
        }
        /// <summary>
        /// Creates model objects for device configuration/parameter/data
        /// </summary>
        private void CreateModels()
        {
            m_deviceParameterModel = new DeviceParameterModel();
            m_deviceConfigModel = new DeviceGeneralConfigModel();
            m_deviceScreenConfigModel = new DeviceScreenConfigModel();
            m_deviceTriggerConfigModel = new DeviceTriggerConfigModel();
            m_deviceMeasurementDataModel = new DeviceMeasurementDataModel();
        }
      
        /// <summary>
        /// Notifies that a model value has changed
        /// </summary>
        /// <param name="propertyName">Which property is changed</param>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }   
    }
}
