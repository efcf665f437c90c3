/*
 * Keeps ten screen layouts in step with a device in both directions: four curve screens and six
 * value screens, each a ScreenConfig whose fields pair a measured value with a display unit. The
 * constructor fills every screen with defaults and then wires two kinds of handler. Reports from
 * the device arrive through the remote object's PropertyChanged. They are collected slot by slot
 * into parallel value and unit lists and applied to the matching screen with UpdateAllFields,
 * after which this model raises a group notification. Edits go the other way: a screen raising
 * "FieldValueAndUnit" makes its own handler push that whole screen to the device through
 * SendScreenConfig.
 */
using Bradetix.ConfigurationWeb.Remoting;
using System.ComponentModel;
using System.Collections.Generic;


namespace Bradetix.ConfigurationWeb.Model
{

   /// <summary>
   /// The getters return the stored ScreenConfig references themselves. A caller holding one
   /// therefore works on the same object whose FieldValueAndUnit notifications this class forwards
   /// to the device.
   /// </summary>
   public class DeviceScreenConfigModel : INotifyPropertyChanged
   {

      // ----------- Public Methods ------------

      public DeviceScreenConfigModel(ScreenConfigRemoteObject remoteObject)
      {
         // The remote object is stored first because the subscription below and every handler use
         // it, in both directions.
         m_remoteObject = remoteObject;
         // Must run before the subscriptions that follow, because they attach to the ScreenConfig
         // fields this call creates; with the order swapped every += would dereference a null
         // field.
         InitializeDefaultScreenConfigs();

         // Incoming path: each property the device reports through the remote object's handler
         // lands in OnDevicePropertyChanged, which picks the screen by property name.
         m_remoteObject.PropertyChangedHandler.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnDevicePropertyChanged);

         // Outgoing path for curve screens: there is one handler per screen, so each knows its own
         // ScreenIdEnum without looking at the sender.
         m_screenConfigCurve1.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnScreenConfigCurve1PropertyChanged);
         m_screenConfigCurve2.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnScreenConfigCurve2PropertyChanged);
         m_screenConfigCurve3.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnScreenConfigCurve3PropertyChanged);
         m_screenConfigCurve4.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnScreenConfigCurve4PropertyChanged);

         // Same wiring for the six value screens; a screen left unsubscribed here would still
         // update from the device, but its edits would never be sent.
         m_screenConfigValue1.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnScreenConfigValue1PropertyChanged);
         m_screenConfigValue2.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnScreenConfigValue2PropertyChanged);
         m_screenConfigValue3.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnScreenConfigValue3PropertyChanged);
         m_screenConfigValue4.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnScreenConfigValue4PropertyChanged);
         m_screenConfigValue5.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnScreenConfigValue5PropertyChanged);
         m_screenConfigValue6.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnScreenConfigValue6PropertyChanged);
      }

      /// <summary>
      /// Raised with the group names "ScreenConfigCurves" or "ScreenConfigValues" rather than the
      /// name of one getter, so a listener learns only which group changed and re-reads the screens
      /// of that group.
      /// </summary>
      public event PropertyChangedEventHandler PropertyChanged;

      /// <summary>
      /// Read-only: the screen objects are created once during construction and never reassigned,
      /// so these references stay valid for the model's lifetime.
      /// </summary>
      public ScreenConfig ScreenConfigCurve1
      {
         get { return m_screenConfigCurve1; }
      }

      public ScreenConfig ScreenConfigCurve2
      {
         get { return m_screenConfigCurve2; }
      }
      
      public ScreenConfig ScreenConfigCurve3
      {
         get { return m_screenConfigCurve3; }
      }

      public ScreenConfig ScreenConfigCurve4
      {
         get { return m_screenConfigCurve4; }
      }

      /// <summary>
      /// The value getters follow the same pattern; ScreenConfigValue1 to ScreenConfigValue6 are
      /// sent as ScreenIdEnum.Value_1 to Value_6 by the handlers below.
      /// </summary>
      public ScreenConfig ScreenConfigValue1
      {
         get { return m_screenConfigValue1; }
      }

      public ScreenConfig ScreenConfigValue2
      {
         get { return m_screenConfigValue2; }
      }

      public ScreenConfig ScreenConfigValue3
      {
         get { return m_screenConfigValue3; }
      }

      public ScreenConfig ScreenConfigValue4
      {
         get { return m_screenConfigValue4; }
      }

      public ScreenConfig ScreenConfigValue5
      {
         get { return m_screenConfigValue5; }
      }

      public ScreenConfig ScreenConfigValue6
      {
         get { return m_screenConfigValue6; }
      }

      // ------- Methods ---------------

      #region Private Methods

      private void InitializeDefaultScreenConfigs()
      {
         // Initialize ScreenConfigs
         m_screenConfigCurve1 = new ScreenConfig("Screen 1", 1);
         // For each screen, the second argument equals the number of field indexes filled below
         // and the number of device slots OnDevicePropertyChanged reads for it: curves 1 and 2
         // take one, curves 3 and 4 take two.
         m_screenConfigCurve2 = new ScreenConfig("Screen 2", 1);
         m_screenConfigCurve3 = new ScreenConfig("Screen 3", 2);
         m_screenConfigCurve4 = new ScreenConfig("Screen 4", 2);

         // Value screens follow the same pattern with 1, 2, 4, 6, 6 and 6. The labels restart at
         // "Screen 1", so a label alone does not tell a curve screen from a value screen; only the
         // field and its ScreenIdEnum do.
         m_screenConfigValue1 = new ScreenConfig("Screen 1", 1);
         m_screenConfigValue2 = new ScreenConfig("Screen 2", 2);
         m_screenConfigValue3 = new ScreenConfig("Screen 3", 4);
         m_screenConfigValue4 = new ScreenConfig("Screen 4", 6);
         m_screenConfigValue5 = new ScreenConfig("Screen 5", 6);
         m_screenConfigValue6 = new ScreenConfig("Screen 6", 6);

         // Each field index gets its value and its unit in a pair of calls, counting from 0 up to
         // one less than the screen's count. These defaults stand until the device reports its
         // slots and they are passed to UpdateAllFields.
         m_screenConfigCurve1.InitializeFieldValue(0, new Value(ValueId.VM_Flow));
         m_screenConfigCurve1.InitializeFieldUnit(0, new Unit(UnitId.units_Flow_lPerMin));

         m_screenConfigCurve2.InitializeFieldValue(0, new Value(ValueId.VM_PressureFlowChannel));
         m_screenConfigCurve2.InitializeFieldUnit(0, new Unit(UnitId.units_Pressure_mbar));

         // Index 0 of curve 3 holds the pressure and index 1 the flow, the same positions
         // Graphic3_Chart1 and Graphic3_Chart2 take when the device handler builds its lists.
         m_screenConfigCurve3.InitializeFieldValue(0, new Value(ValueId.VM_PressureFlowChannel));
         m_screenConfigCurve3.InitializeFieldUnit(0, new Unit(UnitId.units_Pressure_mbar));
         m_screenConfigCurve3.InitializeFieldValue(1, new Value(ValueId.VM_Flow));
         m_screenConfigCurve3.InitializeFieldUnit(1, new Unit(UnitId.units_Flow_lPerMin));

         m_screenConfigCurve4.InitializeFieldValue(0, new Value(ValueId.VM_Flow));
         m_screenConfigCurve4.InitializeFieldUnit(0, new Unit(UnitId.units_Flow_lPerMin));
         m_screenConfigCurve4.InitializeFieldValue(1, new Value(ValueId.VM_Volume));
         m_screenConfigCurve4.InitializeFieldUnit(1, new Unit(UnitId.units_Volume_ml));

         m_screenConfigValue1.InitializeFieldValue(0, new Value(ValueId.VM_Flow));
         m_screenConfigValue1.InitializeFieldUnit(0, new Unit(UnitId.units_Flow_lPerMin));

         m_screenConfigValue2.InitializeFieldValue(0, new Value(ValueId.VM_PeakPressure));
         m_screenConfigValue2.InitializeFieldUnit(0, new Unit(UnitId.units_Pressure_mbar));
         m_screenConfigValue2.InitializeFieldValue(1, new Value(ValueId.VM_PeepOverPCAP));
         m_screenConfigValue2.InitializeFieldUnit(1, new Unit(UnitId.units_Pressure_mbar));

         // The four indexes line up with Numeric3_Value1 to Numeric3_Value4, in that order, when
         // the device handler rebuilds this screen.
         m_screenConfigValue3.InitializeFieldValue(0, new Value(ValueId.VM_BreathRate));
         m_screenConfigValue3.InitializeFieldUnit(0, new Unit(UnitId.units_Breathrate_bPerMin));
         m_screenConfigValue3.InitializeFieldValue(1, new Value(ValueId.VM_ITOE));
         m_screenConfigValue3.InitializeFieldUnit(1, new Unit(UnitId.units_None));
         m_screenConfigValue3.InitializeFieldValue(2, new Value(ValueId.VM_InspTime));
         m_screenConfigValue3.InitializeFieldUnit(2, new Unit(UnitId.units_Time_s));
         m_screenConfigValue3.InitializeFieldValue(3, new Value(ValueId.VM_ExpTime));
         m_screenConfigValue3.InitializeFieldUnit(3, new Unit(UnitId.units_Time_s));

         // Units are set per field, not per kind of value: here Vti and Vte get a volume unit
         // while Vi and Ve below get a flow unit.
         m_screenConfigValue4.InitializeFieldValue(0, new Value(ValueId.VM_Vti));
         m_screenConfigValue4.InitializeFieldUnit(0, new Unit(UnitId.units_Volume_ml));
         m_screenConfigValue4.InitializeFieldValue(1, new Value(ValueId.VM_Vte));
         m_screenConfigValue4.InitializeFieldUnit(1, new Unit(UnitId.units_Volume_ml));
         m_screenConfigValue4.InitializeFieldValue(2, new Value(ValueId.VM_Vi));
         m_screenConfigValue4.InitializeFieldUnit(2, new Unit(UnitId.units_Flow_lPerMin));
         m_screenConfigValue4.InitializeFieldValue(3, new Value(ValueId.VM_Ve));
         m_screenConfigValue4.InitializeFieldUnit(3, new Unit(UnitId.units_Flow_lPerMin));
         m_screenConfigValue4.InitializeFieldValue(4, new Value(ValueId.VM_PeakFlowInsp));
         m_screenConfigValue4.InitializeFieldUnit(4, new Unit(UnitId.units_Flow_lPerMin));
         m_screenConfigValue4.InitializeFieldValue(5, new Value(ValueId.VM_PeakFlowExp));
         m_screenConfigValue4.InitializeFieldUnit(5, new Unit(UnitId.units_Flow_lPerMin));

         m_screenConfigValue5.InitializeFieldValue(0, new Value(ValueId.VM_PressureFlowChannel));
         m_screenConfigValue5.InitializeFieldUnit(0, new Unit(UnitId.units_Pressure_mbar));
         // Fields in one screen may mix units of one quantity, here bar for index 1 and mbar for
         // the other pressure fields.
         m_screenConfigValue5.InitializeFieldValue(1, new Value(ValueId.VM_HighPressure));
         m_screenConfigValue5.InitializeFieldUnit(1, new Unit(UnitId.units_Pressure_bar));
         m_screenConfigValue5.InitializeFieldValue(2, new Value(ValueId.VM_PressureDiff));
         m_screenConfigValue5.InitializeFieldUnit(2, new Unit(UnitId.units_Pressure_mbar));
         m_screenConfigValue5.InitializeFieldValue(3, new Value(ValueId.VM_PressureAmbient));
         m_screenConfigValue5.InitializeFieldUnit(3, new Unit(UnitId.units_Pressure_mbar));
         m_screenConfigValue5.InitializeFieldValue(4, new Value(ValueId.VM_MeanPressure));
         m_screenConfigValue5.InitializeFieldUnit(4, new Unit(UnitId.units_Pressure_mbar));
         m_screenConfigValue5.InitializeFieldValue(5, new Value(ValueId.VM_PlateauPressure));
         m_screenConfigValue5.InitializeFieldUnit(5, new Unit(UnitId.units_Pressure_mbar));

         m_screenConfigValue6.InitializeFieldValue(0, new Value(ValueId.VM_Temperature));
         m_screenConfigValue6.InitializeFieldUnit(0, new Unit(UnitId.units_Temperature_C));
         m_screenConfigValue6.InitializeFieldValue(1, new Value(ValueId.VM_Humidity));
         m_screenConfigValue6.InitializeFieldUnit(1, new Unit(UnitId.units_Relativity_PerCent));
         m_screenConfigValue6.InitializeFieldValue(2, new Value(ValueId.VM_Oxygen));
         m_screenConfigValue6.InitializeFieldUnit(2, new Unit(UnitId.units_Relativity_PerCent));
         m_screenConfigValue6.InitializeFieldValue(3, new Value(ValueId.VM_Volume));
         m_screenConfigValue6.InitializeFieldUnit(3, new Unit(UnitId.units_Volume_ml));
         m_screenConfigValue6.InitializeFieldValue(4, new Value(ValueId.VM_TiOverTcycle));
         m_screenConfigValue6.InitializeFieldUnit(4, new Unit(UnitId.units_Relativity_PerCent));
         m_screenConfigValue6.InitializeFieldValue(5, new Value(ValueId.VM_Compliance));
         m_screenConfigValue6.InitializeFieldUnit(5, new Unit(UnitId.units_Compliance_mlPermbar));
      }

      /// <summary>
      /// Turns one device notification into a full-screen update. The property name selects the
      /// screen. The current value and unit of every slot of that screen are then read from the
      /// remote object in slot order into two parallel lists, so index i of changedValues and
      /// changedUnits describes field i. Only a true result from UpdateAllFields raises the group
      /// notification. Names not listed in the switch fall through with no effect.
      /// </summary>
      private void OnDevicePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         // Fresh lists on each call; nothing is kept between notifications, so every update
         // carries the complete screen rather than only the slot that changed.
         List<ValueId> changedValues = new List<ValueId>();
         List<UnitId> changedUnits = new List<UnitId>();

         switch (e.PropertyName)
         {
            // Single-slot screens need no completeness test: the one slot arriving is the whole
            // screen.
            case "Graphic1":
               changedValues.Add(m_remoteObject.Graphic1.Value);
               changedUnits.Add(m_remoteObject.Graphic1.Unit);
               if (m_screenConfigCurve1.UpdateAllFields(changedValues, changedUnits))
                  NotifyPropertyChanged("ScreenConfigCurves");
               break;

            case "Graphic2":
               changedValues.Add(m_remoteObject.Graphic2.Value);
               changedUnits.Add(m_remoteObject.Graphic2.Unit);
               if (m_screenConfigCurve2.UpdateAllFields(changedValues, changedUnits))
                  NotifyPropertyChanged("ScreenConfigCurves");
               break;

            // Both chart names lead to the same rebuild of curve 3, so it does not matter which
            // slot's notification triggered it.
            case "Graphic3_Chart1":
            case "Graphic3_Chart2":
               // The device fills the slots on the receiving thread one by one, so until this
               // screen's last slot has arrived, its own notification brings the whole screen.
               if (m_remoteObject.Graphic3_Chart2 == null) break;
               // Example: once Graphic3_Chart2 is set, the lists become [Chart1 value, Chart2
               // value] and [Chart1 unit, Chart2 unit], matching field indexes 0 and 1 from
               // InitializeDefaultScreenConfigs.
               changedValues.Add(m_remoteObject.Graphic3_Chart1.Value);
               changedValues.Add(m_remoteObject.Graphic3_Chart2.Value);
               changedUnits.Add(m_remoteObject.Graphic3_Chart1.Unit);
               changedUnits.Add(m_remoteObject.Graphic3_Chart2.Unit);
               if (m_screenConfigCurve3.UpdateAllFields(changedValues, changedUnits))
                  NotifyPropertyChanged("ScreenConfigCurves");
               break;

            case "Graphic4_Chart1":
            case "Graphic4_Chart2":
               // As for curve 3, only the last slot of the screen is tested, following the arrival
               // order described above.
               if (m_remoteObject.Graphic4_Chart2 == null) break;
               changedValues.Add(m_remoteObject.Graphic4_Chart1.Value);
               changedValues.Add(m_remoteObject.Graphic4_Chart2.Value);
               changedUnits.Add(m_remoteObject.Graphic4_Chart1.Unit);
               changedUnits.Add(m_remoteObject.Graphic4_Chart2.Unit);
               if (m_screenConfigCurve4.UpdateAllFields(changedValues, changedUnits))
                  NotifyPropertyChanged("ScreenConfigCurves");
               break;

            // Value screens raise "ScreenConfigValues" instead of "ScreenConfigCurves", so
            // listeners can tell which group to refresh.
            case "Numeric1":
               changedValues.Add(m_remoteObject.Numeric1.Value);
               changedUnits.Add(m_remoteObject.Numeric1.Unit);
               if (m_screenConfigValue1.UpdateAllFields(changedValues, changedUnits))
                  NotifyPropertyChanged("ScreenConfigValues");
               break;

            case "Numeric2_Value1":
            case "Numeric2_Value2":
               // Example: "Numeric2_Value1" arriving while Numeric2_Value2 is still null just
               // breaks; the later "Numeric2_Value2" notification then reads both slots and
               // updates value screen 2 once.
               if (m_remoteObject.Numeric2_Value2 == null) break;
               changedValues.Add(m_remoteObject.Numeric2_Value1.Value);
               changedValues.Add(m_remoteObject.Numeric2_Value2.Value);
               changedUnits.Add(m_remoteObject.Numeric2_Value1.Unit);
               changedUnits.Add(m_remoteObject.Numeric2_Value2.Unit);
               if (m_screenConfigValue2.UpdateAllFields(changedValues, changedUnits))
                  NotifyPropertyChanged("ScreenConfigValues");
               break;

            case "Numeric3_Value1":
            case "Numeric3_Value2":
            case "Numeric3_Value3":
            case "Numeric3_Value4":
               // With four slots, up to three notifications for this screen are skipped before
               // Numeric3_Value4 is present. After that, any change to one slot rebuilds all four
               // fields.
               if (m_remoteObject.Numeric3_Value4 == null) break;
               changedValues.Add(m_remoteObject.Numeric3_Value1.Value);
               changedValues.Add(m_remoteObject.Numeric3_Value2.Value);
               changedValues.Add(m_remoteObject.Numeric3_Value3.Value);
               changedValues.Add(m_remoteObject.Numeric3_Value4.Value);
               changedUnits.Add(m_remoteObject.Numeric3_Value1.Unit);
               changedUnits.Add(m_remoteObject.Numeric3_Value2.Unit);
               changedUnits.Add(m_remoteObject.Numeric3_Value3.Unit);
               changedUnits.Add(m_remoteObject.Numeric3_Value4.Unit);
               if (m_screenConfigValue3.UpdateAllFields(changedValues, changedUnits))
                  NotifyPropertyChanged("ScreenConfigValues");
               break;

            case "Numeric4_Value1":
            case "Numeric4_Value2":
            case "Numeric4_Value3":
            case "Numeric4_Value4":
            case "Numeric4_Value5":
            case "Numeric4_Value6":
               // Six-slot screens work the same way, keyed on the sixth slot; the lists always
               // hold six entries in slot order, matching the six field indexes of value screen 4.
               if (m_remoteObject.Numeric4_Value6 == null) break;
               changedValues.Add(m_remoteObject.Numeric4_Value1.Value);
               changedValues.Add(m_remoteObject.Numeric4_Value2.Value);
               changedValues.Add(m_remoteObject.Numeric4_Value3.Value);
               changedValues.Add(m_remoteObject.Numeric4_Value4.Value);
               changedValues.Add(m_remoteObject.Numeric4_Value5.Value);
               changedValues.Add(m_remoteObject.Numeric4_Value6.Value);
               changedUnits.Add(m_remoteObject.Numeric4_Value1.Unit);
               changedUnits.Add(m_remoteObject.Numeric4_Value2.Unit);
               changedUnits.Add(m_remoteObject.Numeric4_Value3.Unit);
               changedUnits.Add(m_remoteObject.Numeric4_Value4.Unit);
               changedUnits.Add(m_remoteObject.Numeric4_Value5.Unit);
               changedUnits.Add(m_remoteObject.Numeric4_Value6.Unit);
               if (m_screenConfigValue4.UpdateAllFields(changedValues, changedUnits))
                  NotifyPropertyChanged("ScreenConfigValues");
               break;

            case "Numeric5_Value1":
            case "Numeric5_Value2":
            case "Numeric5_Value3":
            case "Numeric5_Value4":
            case "Numeric5_Value5":
            case "Numeric5_Value6":
               // Value screen 5 mixes bar and mbar defaults, but whatever units the device reports
               // here are passed through as they are.
               if (m_remoteObject.Numeric5_Value6 == null) break;
               changedValues.Add(m_remoteObject.Numeric5_Value1.Value);
               changedValues.Add(m_remoteObject.Numeric5_Value2.Value);
               changedValues.Add(m_remoteObject.Numeric5_Value3.Value);
               changedValues.Add(m_remoteObject.Numeric5_Value4.Value);
               changedValues.Add(m_remoteObject.Numeric5_Value5.Value);
               changedValues.Add(m_remoteObject.Numeric5_Value6.Value);
               changedUnits.Add(m_remoteObject.Numeric5_Value1.Unit);
               changedUnits.Add(m_remoteObject.Numeric5_Value2.Unit);
               changedUnits.Add(m_remoteObject.Numeric5_Value3.Unit);
               changedUnits.Add(m_remoteObject.Numeric5_Value4.Unit);
               changedUnits.Add(m_remoteObject.Numeric5_Value5.Unit);
               changedUnits.Add(m_remoteObject.Numeric5_Value6.Unit);
               if (m_screenConfigValue5.UpdateAllFields(changedValues, changedUnits))
                  NotifyPropertyChanged("ScreenConfigValues");
               break;

            case "Numeric6_Value1":
            case "Numeric6_Value2":
            case "Numeric6_Value3":
            case "Numeric6_Value4":
            case "Numeric6_Value5":
            case "Numeric6_Value6":
               // Last case of the switch. A further screen would need its own case listing every
               // slot name, the null test on its last slot and its own ScreenConfig field.
               if (m_remoteObject.Numeric6_Value6 == null) break;
               changedValues.Add(m_remoteObject.Numeric6_Value1.Value);
               changedValues.Add(m_remoteObject.Numeric6_Value2.Value);
               changedValues.Add(m_remoteObject.Numeric6_Value3.Value);
               changedValues.Add(m_remoteObject.Numeric6_Value4.Value);
               changedValues.Add(m_remoteObject.Numeric6_Value5.Value);
               changedValues.Add(m_remoteObject.Numeric6_Value6.Value);
               changedUnits.Add(m_remoteObject.Numeric6_Value1.Unit);
               changedUnits.Add(m_remoteObject.Numeric6_Value2.Unit);
               changedUnits.Add(m_remoteObject.Numeric6_Value3.Unit);
               changedUnits.Add(m_remoteObject.Numeric6_Value4.Unit);
               changedUnits.Add(m_remoteObject.Numeric6_Value5.Unit);
               changedUnits.Add(m_remoteObject.Numeric6_Value6.Unit);
               if (m_screenConfigValue6.UpdateAllFields(changedValues, changedUnits))
                  NotifyPropertyChanged("ScreenConfigValues");
               break;
         }
      }

      /// <summary>
      /// Raises this model's PropertyChanged; with no subscribers the event is null and the call
      /// does nothing.
      /// </summary>
      private void NotifyPropertyChanged(string propertyName)
      {
         if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }

      #endregion

      #region Event Handler

      /// <summary>
      /// Outgoing half for curve 1. Only a "FieldValueAndUnit" change sends; any other property
      /// name from the screen is ignored. The whole screen object goes to the device under a fixed
      /// ScreenIdEnum, not just the changed field.
      /// </summary>
      private void OnScreenConfigCurve1PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         if (e.PropertyName.Equals("FieldValueAndUnit"))
            m_remoteObject.SendScreenConfig(ScreenIdEnum.Curve_1, m_screenConfigCurve1);
      }

      /// <summary>
      /// The pairing of field and ScreenIdEnum in each handler is what routes an edit to the right
      /// device screen, so the two must change together.
      /// </summary>
      private void OnScreenConfigCurve2PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         if (e.PropertyName.Equals("FieldValueAndUnit"))
            m_remoteObject.SendScreenConfig(ScreenIdEnum.Curve_2, m_screenConfigCurve2);
      }

      private void OnScreenConfigCurve3PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         if (e.PropertyName.Equals("FieldValueAndUnit"))
            m_remoteObject.SendScreenConfig(ScreenIdEnum.Curve_3, m_screenConfigCurve3);
      }

      private void OnScreenConfigCurve4PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         if (e.PropertyName.Equals("FieldValueAndUnit"))
            m_remoteObject.SendScreenConfig(ScreenIdEnum.Curve_4, m_screenConfigCurve4);
      }

      /// <summary>
      /// Value screens use ScreenIdEnum.Value_1 to Value_6 in the same way as the curve handlers
      /// above.
      /// </summary>
      private void OnScreenConfigValue1PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         if (e.PropertyName.Equals("FieldValueAndUnit"))
            m_remoteObject.SendScreenConfig(ScreenIdEnum.Value_1, m_screenConfigValue1);
      }

      private void OnScreenConfigValue2PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         if (e.PropertyName.Equals("FieldValueAndUnit"))
            m_remoteObject.SendScreenConfig(ScreenIdEnum.Value_2, m_screenConfigValue2);
      }

      private void OnScreenConfigValue3PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         if (e.PropertyName.Equals("FieldValueAndUnit"))
            m_remoteObject.SendScreenConfig(ScreenIdEnum.Value_3, m_screenConfigValue3);
      }

      private void OnScreenConfigValue4PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         if (e.PropertyName.Equals("FieldValueAndUnit"))
            m_remoteObject.SendScreenConfig(ScreenIdEnum.Value_4, m_screenConfigValue4);
      }

      private void OnScreenConfigValue5PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         if (e.PropertyName.Equals("FieldValueAndUnit"))
            m_remoteObject.SendScreenConfig(ScreenIdEnum.Value_5, m_screenConfigValue5);
      }

      /// <summary>
      /// Last outgoing handler; each handler reads its screen from the field rather than from
      /// sender, so the subscription in the constructor and the field used here must name the same
      /// screen.
      /// </summary>
      private void OnScreenConfigValue6PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         if (e.PropertyName.Equals("FieldValueAndUnit"))
            m_remoteObject.SendScreenConfig(ScreenIdEnum.Value_6, m_screenConfigValue6);
      }

      #endregion

      // ----------- Private Attributes ---------

      private ScreenConfigRemoteObject m_remoteObject;
      /// <summary>
      /// Curve screens 1 to 4, sent as ScreenIdEnum.Curve_1 to Curve_4 and filled from the Graphic1
      /// to Graphic4 device slots; assigned only in InitializeDefaultScreenConfigs.
      /// </summary>
      private ScreenConfig m_screenConfigCurve1;
      private ScreenConfig m_screenConfigCurve2;
      private ScreenConfig m_screenConfigCurve3;
      private ScreenConfig m_screenConfigCurve4;
      /// <summary>
      /// Value screens 1 to 6, sent as ScreenIdEnum.Value_1 to Value_6 and filled from the Numeric1
      /// to Numeric6 device slot groups.
      /// </summary>
      private ScreenConfig m_screenConfigValue1;
      private ScreenConfig m_screenConfigValue2;
      private ScreenConfig m_screenConfigValue3;
      private ScreenConfig m_screenConfigValue4;
      private ScreenConfig m_screenConfigValue5;
      private ScreenConfig m_screenConfigValue6;
   }

}
