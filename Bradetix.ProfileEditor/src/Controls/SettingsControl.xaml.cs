using System;
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Bradetix.ProfileEditor.Model;
using Telerik.Windows.Controls;

namespace Bradetix.ProfileEditor.Controls
{
    /// <summary>
    /// Control for changing the unit and value of one field at a particular index in the settings. These values are
    /// shown on a detail monitoring screen.
    /// </summary>
    public partial class SettingsControl : System.Windows.Controls.UserControl
    {
        #region Properties
        private ScreenConfig m_screenConfig;
        /// <summary>
        /// Gets or sets the screen configuration.
        /// </summary>
        /// <value>The screen configuration.</value>
        public ScreenConfig ScreenConfig
        {
            get { return m_screenConfig; }
            // The handler is moved from the old items to the new ones so that a replaced
            // configuration no longer refreshes this control. The controls are refreshed only when
            // the new configuration is not null.
            set
            {
                // detach from events of previous screen configuration
                if (m_screenConfig != null)
                {
                    foreach(var v in m_screenConfig.FieldValues)
                    {
                        v.PropertyChanged -= OnFieldPropertyChanged;
                    }
                    foreach (var u in m_screenConfig.FieldUnits)
                    {
                        u.PropertyChanged -= OnFieldPropertyChanged;
                    }
                }
                m_screenConfig = value;
                // attach to events of new screen configuration
                if (m_screenConfig != null)
                {
                    foreach (var v in m_screenConfig.FieldValues)
                    {
                        v.PropertyChanged += OnFieldPropertyChanged;
                    }
                    foreach (var u in m_screenConfig.FieldUnits)
                    {
                        u.PropertyChanged += OnFieldPropertyChanged;
                    }
                    UpdateControls();
                }
            }
        }


        private bool m_isUpdateInProgress = false;
        private int m_settingsIndexOnScreen;
        /// <summary>
        /// Gets or sets the settings index corresponding to the ScreenConfig.
        /// </summary>
        /// <value>The settings index.</value>
        public int SettingsIndexOnScreen
        {
            get
            {
                // The stored index is clamped to the last field present in both lists. For
                // example, 5 values, 4 units and a stored index of 7 give 3. With empty lists this
                // returns -1. A ScreenConfig must be set before this is read.
                int fieldCount = Math.Min(ScreenConfig.FieldValues.Count, ScreenConfig.FieldUnits.Count);
                return Math.Min(m_settingsIndexOnScreen, fieldCount - 1);
            }

            set
            {
                // The unclamped value is stored, and clamping happens on every read.
                if (value != m_settingsIndexOnScreen)
                {
                    m_settingsIndexOnScreen = value;
                    UpdateControls();
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsControl"/> class.
        /// </summary>
        public SettingsControl()
        {
            InitializeComponent();
            // Handlers are attached only at run time, so the designer never reaches the model.
            if (DesignTimeEnvironment.DesignTime == false)
            {
                Loaded += OnLoaded;
                this.m_valueBox.SelectionChanged += OnSelectedValueChanged;
                this.m_unitBox.SelectionChanged += OnSelectedUnitChanged;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Called when the UserControl has been loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdateControls();
        }


        /// <summary>
        /// Called when the selected value in the m_valueBox has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Telerik.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void OnSelectedValueChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
        {
            var valueBoxIndex = (m_valueBox as RadComboBox).SelectedIndex;
            // The list is rebuilt in the same order UpdateControls used, so the combo box index
            // maps to the same value.
            var allValues = CreateAllValues();
            if (valueBoxIndex >= 0 && valueBoxIndex < allValues.Count)
            {
                var selectedValue = allValues[valueBoxIndex];
                // The flag makes selection events raised while UpdateField runs (for example
                // through a refresh that sets SelectedIndex) do nothing. An unchanged value id is
                // also skipped.
                if (m_isUpdateInProgress == false && ScreenConfig.FieldValues[SettingsIndexOnScreen].ValueId != selectedValue.ValueId)
                {
                    m_isUpdateInProgress = true;
                    // A new value always starts with its first valid unit, so ValidUnits must not
                    // be empty.
                    ScreenConfig.UpdateField(SettingsIndexOnScreen, selectedValue.ValueId, selectedValue.ValidUnits[0].UnitId);
                    m_isUpdateInProgress = false;
                }
            }
        }


        /// <summary>
        /// Called when the selected value in the m_unitBox has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Telerik.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void OnSelectedUnitChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
        {
            var unitBoxIndex = (m_unitBox as RadComboBox).SelectedIndex;
            // The units come from the field's current value, matching the items UpdateControls put
            // into the unit box.
            var selectedValue = ScreenConfig.FieldValues[SettingsIndexOnScreen];
            var validUnits = selectedValue.ValidUnits;
            if (m_isUpdateInProgress == false && unitBoxIndex >= 0 && unitBoxIndex < validUnits.Count)
            {
                var selectedUnit = validUnits[unitBoxIndex];
                m_isUpdateInProgress = true;
                ScreenConfig.UpdateField(SettingsIndexOnScreen, selectedValue.ValueId, selectedUnit.UnitId);
                m_isUpdateInProgress = false;
            }
        }


        /// <summary>
        /// Called when a property has changed. This allows updating the controls.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnFieldPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateControls();
        }


        /// <summary>
        /// Updates the controls.
        /// </summary>
        private void UpdateControls()
        {
            var allValues = CreateAllValues();
            m_valueBox.ItemsSource = allValues;
            var valueToShow = this.ScreenConfig.FieldValues[this.SettingsIndexOnScreen];
            // The field's value must be among the listed values, because First throws otherwise.
            // This includes an engineering value while ShowEngineeringValues is off.
            var selectedValue = allValues.First(v => v.ValueId == valueToShow.ValueId);
            m_valueBox.SelectedIndex = allValues.IndexOf(selectedValue);

            var allUnits = valueToShow.ValidUnits;
            // ItemsSource is replaced before SelectedIndex, so the index refers to the new items.
            m_unitBox.ItemsSource = allUnits;
            var unitToShow = this.ScreenConfig.FieldUnits[this.SettingsIndexOnScreen];
            var selectedUnit = allUnits.First(unit => unit.UnitId == unitToShow.UnitId);
            m_unitBox.SelectedIndex = allUnits.IndexOf(selectedUnit);
        }
        #endregion

        /// <summary>
        /// Create a list of all known values.
        /// </summary>
        private static IList<Value> CreateAllValues()
        {
            var list = new List<Value>();

            // The group order defines the combo box indices: measurement, then respiratory, then
            // engineering values. The bounds are inclusive. Values are new instances, so lookups
            // compare by ValueId.
            for (ValueId vId = MeasurementValues.First; vId <= MeasurementValues.Last; vId++)
            {
                list.Add(new Value(vId));
            }

            for (ValueId vId = RespiratoryValues.First; vId <= RespiratoryValues.Last; vId++)
            {
                list.Add(new Value(vId));
            }
            
            if (ApplicationModel.Instance.ShowEngineeringValues)
            {
                for (ValueId vId = EngineeringValues.First; vId <= EngineeringValues.Last; vId++)
                {
                    list.Add(new Value(vId));
                }
            }
            return list;
        }
    }
}
