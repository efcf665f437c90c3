namespace Bradetix.ConfigurationWeb.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using Telerik.Windows.Controls;
    using Bradetix.ConfigurationWeb.Model;

    /// <summary> Interaction logic for SettingsControl.xaml.</summary>
    public partial class SettingsControl : UserControl
    {
        /// <summary> True if the connected device is an H3 device. </summary>
        static bool m_isH3 = false;
        /// <summary> The screen config. </summary>
        private ScreenConfig m_screenConfig;

        /// <summary> True if [m is update in progress] [the synchronize]. </summary>
        private bool m_isUpdateInProgress;

        /// <summary> The m_settings index on screen. </summary>
        private int m_settingsIndexOnScreen;

        /// <summary>
        /// The Config Device.
        /// </summary>
        private Model.DeviceModel m_deviceModel;

        /// <summary> Initializes a new instance of the <see cref="SettingsControl"/> class. </summary>
        public SettingsControl()
        {
            this.InitializeComponent();

            if (!DesignTimeEnvironment.DesignTime)
            {
                this.Loaded += this.OnLoaded;
                this.m_valueBox.SelectionChanged += this.OnSelectedValueChanged;
                this.m_unitBox.SelectionChanged += this.OnSelectedUnitChanged;
            }
            this.m_deviceModel = DeviceModel.Instance;

            //event management for change of status on device model. The mothod OnDevice.... reacts only at particular status.
            this.m_deviceModel.DeviceParameter.PropertyChanged += OnDeviceParameterPropertyChanged;
            // A device type known before this control was made sets the flag as well.
            this.UpdateDeviceType();
        }

        /// <summary> Gets or sets the configuration screen. </summary>
        public ScreenConfig ScreenConfig
        {
            get
            {
                return this.m_screenConfig;
            }

            set
            {
                // Handlers come off the old config first, so its later changes no longer refresh
                // this control. A null config is accepted and leaves the boxes untouched.
                if (this.m_screenConfig != null)
                {
                    foreach (var v in this.m_screenConfig.FieldValues)
                    {
                        v.PropertyChanged -= this.OnFieldPropertyChanged;
                    }

                    foreach (var u in this.m_screenConfig.FieldUnits)
                    {
                        u.PropertyChanged -= this.OnFieldPropertyChanged;
                    }
                }

                this.m_screenConfig = value;
                if (this.m_screenConfig != null)
                {
                    foreach (var v in this.m_screenConfig.FieldValues)
                    {
                        v.PropertyChanged += this.OnFieldPropertyChanged;
                    }

                    foreach (var u in this.m_screenConfig.FieldUnits)
                    {
                        u.PropertyChanged += this.OnFieldPropertyChanged;
                    }

                    // From here on, any change to a field value or unit refreshes both boxes.
                    this.UpdateControls();
                }
            }
        }

        /// <summary> Gets or sets the index of the settings on screen. </summary>
        public int SettingsIndexOnScreen
        {
            get
            {
                // The stored index is capped at the last index of the shorter of the value and unit
                // lists. Reading it requires a ScreenConfig to be set.
                int compatibleCount = Math.Min(this.ScreenConfig.FieldValues.Count, this.ScreenConfig.FieldUnits.Count);
                return Math.Min(this.m_settingsIndexOnScreen, compatibleCount - 1);
            }

            set
            {
                // The boxes are refreshed only on a real change.
                if (value != this.m_settingsIndexOnScreen)
                {
                    this.m_settingsIndexOnScreen = value;
                    this.UpdateControls();
                }
            }
        }

        /// <summary> Handles the Loaded event of the SettingsControl control. </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e">      The <see cref="RoutedEventArgs"/> instance containing the event data. </param>
        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.UpdateControls();
        }

        /// <summary>
        /// Method invoked when the DeviceType has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDeviceParameterPropertyChanged(
            System.Object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only DeviceType matters here; other parameter changes are ignored.
            if (e.PropertyName.Equals("DeviceType"))
            {
                this.UpdateDeviceType();
            }
        }

        /// <summary> Method update the value for DeviceType shown inside User Interface.</summary>
        private void UpdateDeviceType()
        {
            RalmedexDeviceTypeEnum currentDevice = m_deviceModel.DeviceParameter.DeviceType;
            if (currentDevice == RalmedexDeviceTypeEnum.Telvarel_H3)
            {
                // The flag is static, so one device-type change switches the lists of every
                // SettingsControl. Each control with a config shows the new list at once, so its
                // boxes match the list the selection handlers read.
                SettingsControl.m_isH3 = true;
            }
            else
            {
                SettingsControl.m_isH3 = false;
            }

            if (this.ScreenConfig != null)
            {
                this.UpdateControls();
            }
        }
        /// <summary> Handles changed selection inside the value control. </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">     The <see cref="Telerik.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data. </param>
        private void OnSelectedValueChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
        {
            int selectedIndex = this.m_valueBox.SelectedIndex;
            // The list is rebuilt as in UpdateControls so the index points at the same value. On
            // H3 the list with VM_None is used; VM_None comes last, so the other entries keep
            // their box positions.
            IList<Value> valueList = SettingsControl.CreateAllValues();
            if (SettingsControl.m_isH3)
                valueList = SettingsControl.CreateH3Values(false);

            if (selectedIndex >= 0 && selectedIndex < valueList.Count)
            {
                Value value = valueList[selectedIndex];
                // Reselecting the current value does nothing. The flag stops selection events
                // raised while UpdateField runs from writing back.
                if (!this.m_isUpdateInProgress &&
                    this.ScreenConfig.FieldValues[this.SettingsIndexOnScreen].ValueId != value.ValueId)
                {
                    this.m_isUpdateInProgress = true;
                    // A new value starts with the first entry of its ValidUnits, which must not be
                    // empty.
                    this.ScreenConfig.UpdateField(this.SettingsIndexOnScreen, value.ValueId, value.ValidUnits[0].UnitId);
                    this.m_isUpdateInProgress = false;
                }
            }
        }

        /// <summary> Handles changed selection inside the unit control. </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e">      The <see cref="Telerik.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data. </param>
        private void OnSelectedUnitChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
        {
            int selectedIndex = this.m_unitBox.SelectedIndex;
            Value currentValue = this.ScreenConfig.FieldValues[this.SettingsIndexOnScreen];
            IList<Unit> unitList = currentValue.ValidUnits;
            // On H3 the index is read against ValidUnitsH3, the same list UpdateControls puts in
            // the box.
            if (SettingsControl.m_isH3)
                unitList = currentValue.ValidUnitsH3;

            // Unlike a value change, this writes even when the chosen unit is already set.
            if (!this.m_isUpdateInProgress && selectedIndex >= 0 && selectedIndex < unitList.Count)
            {
                Unit unit = unitList[selectedIndex];
                this.m_isUpdateInProgress = true;
                this.ScreenConfig.UpdateField(this.SettingsIndexOnScreen, currentValue.ValueId, unit.UnitId);
                this.m_isUpdateInProgress = false;
            }
        }

        /// <summary> The value changed. </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e">      The <see cref="PropertyChangedEventArgs"/> instance containing the event data. </param>
        private void OnFieldPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.UpdateControls();
        }

        /// <summary> Synchronizes the value and unit controls. </summary>
        private void UpdateControls()
        {
            //// update value multi controlbox

            IList<Value> valueList = SettingsControl.CreateAllValues();
            if (SettingsControl.m_isH3)
                valueList = SettingsControl.CreateH3Values(false);

            // Value objects are rebuilt on every call, so matching is by ValueId. A value missing
            // from the list gives null, IndexOf returns -1 and nothing is selected.
            Value valueToShow = this.ScreenConfig.FieldValues[this.SettingsIndexOnScreen];

            var selectedValue = valueList.FirstOrDefault(v => v.ValueId == valueToShow.ValueId);
            bool isNone = selectedValue != null && selectedValue.ValueId == ValueId.VM_None;
            if (isNone)
            {
                this.m_valueBox.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.m_valueBox.Visibility = Visibility.Visible;
            }
            // On H3 the box lists values without VM_None, while the index comes from the list that
            // ends with it. Only VM_None falls past the shown items, and then the box is
            // collapsed.
            if (SettingsControl.m_isH3)
                this.m_valueBox.ItemsSource = SettingsControl.CreateH3Values(true);
            else
                this.m_valueBox.ItemsSource = valueList;
            this.m_valueBox.SelectedIndex = valueList.IndexOf(selectedValue);

            //// update unit multi controlbox

            IList<Unit> unitlist = valueToShow.ValidUnits;
            if (SettingsControl.m_isH3)
                unitlist = valueToShow.ValidUnitsH3;

            this.m_unitBox.ItemsSource = unitlist;

            Unit unitToShow = this.ScreenConfig.FieldUnits[this.SettingsIndexOnScreen];
            Unit selectedUnit = unitlist.FirstOrDefault(unit => unit.UnitId == unitToShow.UnitId);

            // For VM_None both boxes are collapsed, and the unit selection is left as it was.
            if (isNone)
            {
                this.m_unitBox.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.m_unitBox.Visibility = Visibility.Visible;
                this.m_unitBox.SelectedIndex = unitlist.IndexOf(selectedUnit);
            }
        }

        /// <summary> Creates the list of all available values. </summary>
        /// <returns> New value list. </returns>
        private static IList<Value> CreateAllValues()
        {
            var values = new List<Value>();
            // Ranges are inclusive, and their order fixes the box positions. Engineering values
            // come last and only when enabled.
            for (ValueId v = MeasurementValues.First; v <= MeasurementValues.Last; v++)
            {
                values.Add(new Value(v));
            }

            for (ValueId v = RespiratoryValues.First; v <= RespiratoryValues.Last; v++)
            {
                values.Add(new Value(v));
            }

            if (ApplicationModel.Instance.ShowEngineeringValues)
            {
                for (ValueId v = EngineeringValues.First; v <= EngineeringValues.Last; v++)
                {
                    values.Add(new Value(v));
                }
            }

            return values;
        }

        /// <summary> Creates the list of all available values. Special to H3 devices.</summary>
        /// <returns> New value list. </returns>
        private static IList<Value> CreateH3Values(bool HideNone)
        {
            var values = new List<Value>();
            for (ValueId v = MeasurementValues.First; v <= MeasurementValues.Last; v++)
            {
                if(isValueValidH3(v))
                    values.Add(new Value(v));
            }

            for (ValueId v = RespiratoryValues.First; v <= RespiratoryValues.Last; v++)
            {
                if (isValueValidH3(v))
                    values.Add(new Value(v));
            }
            // HideNone drops only the trailing VM_None, so indices of the other entries match in
            // both variants.
            if (!HideNone)
            {
                values.Add(new Value(ValueId.VM_None));
            }

            return values;
        }
        /// <summary> Check if the value is valid for H3 device. Custom specs. </summary>
        /// <returns> Bool value. </returns>
        private static bool isValueValidH3(ValueId id)
        {
            switch (id)
            {
                case ValueId.VM_PressureDiff:
                case ValueId.VM_HighPressure:
                case ValueId.VM_ExpTime:

                case ValueId.VM_Vte:
                case ValueId.VM_Ve:
                case ValueId.VM_TiOverTcycle:
                case ValueId.VM_PlateauPressure:
                case ValueId.VM_Compliance:
                case ValueId.VM_InspiratoryPositiveAirwayPressure:
                    return false;
            }
            return true;
        }
    }
}
