/*
 * Ties the trigger model to the device link in both directions, with slot 0 of m_triggerConfigs
 * for adult, 1 for pediatric and 2 for high frequency. A change reported by the remote object is
 * converted, assigned into its slot and then raised under the model's own property name. An
 * assignment at a slot index picks the matching send call.
 */
using System.ComponentModel;
using Bradetix.ConfigurationWeb.Remoting;

namespace Bradetix.ProfileEditor.Model
{
    /// <summary>
    /// The configurator's part of the trigger model: the device's trigger reports are assigned into
    /// the three existing configs, and each config a view assigns or the reset writes is sent.
    /// </summary>
    public partial class DeviceTriggerConfigModel
    {
        private TriggerConfigRemoteObject m_remoteObject;

        /// <summary>
        /// Chains to the parameterless constructor before subscribing, so its setup is done before
        /// any device report can arrive.
        /// </summary>
        public DeviceTriggerConfigModel(TriggerConfigRemoteObject remoteObject)
            : this()
        {
            m_remoteObject = remoteObject;
            m_remoteObject.PropertyChangedHandler.PropertyChanged += OnDeviceTriggerChanged;
        }

        private void OnDeviceTriggerChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names other than the three trigger names are ignored.
            switch (e.PropertyName)
            {
                case TriggerConfigRemoteObject.PROPERTY_ADULT_TRIGGER:
                    // The slot is assigned before the model's property is raised, so a listener
                    // that reads it on notification sees the device's new values.
                    m_triggerConfigs[0].Assign(m_remoteObject.DeviceAdultTrigger.ToTriggerConfig());
                    NotifyPropertyChanged(PROPERTY_ADULT_TRIGGER);
                    break;
                case TriggerConfigRemoteObject.PROPERTY_PEDIATRIC_TRIGGER:
                    m_triggerConfigs[1].Assign(m_remoteObject.DevicePediatricTrigger.ToTriggerConfig());
                    NotifyPropertyChanged(PROPERTY_PEDIATRIC_TRIGGER);
                    break;
                case TriggerConfigRemoteObject.PROPERTY_HIGH_FREQUENCY_TRIGGER:
                    m_triggerConfigs[2].Assign(m_remoteObject.DeviceHighFrequencyTrigger.ToTriggerConfig());
                    NotifyPropertyChanged(PROPERTY_HIGH_FREQUENCY_TRIGGER);
                    break;
            }
        }

        partial void OnTriggerConfigAssigned(int index, TriggerConfig value)
        {
            // An index outside 0 to 2 sends nothing.
            switch (index)
            {
                case 0:
                    m_remoteObject.SendTriggerConfigAdult(value);
                    break;
                case 1:
                    m_remoteObject.SendTriggerConfigPediatric(value);
                    break;
                case 2:
                    m_remoteObject.SendTriggerConfigHighFrequency(value);
                    break;
            }
        }
    }
}
