/*
 * Displays and edits one trigger configuration's start and end triggers, and redraws a diagram of
 * indicator lines and one measurement line to match each trigger's signal, edge and level sign.
 * Assigning TriggerConfig moves the PropertyChanged subscription to the new config, runs
 * UpdateTriggerPoints and UpdateTriggerSource, and then rebinds DataContext to the control itself.
 * After that, StartTrigger, EndTrigger and TriggerSource notifications from that config rerun the
 * matching update. UpdateTriggerPoints first clears every diagram element, then walks a decision
 * tree of start signal, start edge, end edge, end signal and both level signs. Each leaf of that
 * tree marks one start and one end indicator, or one shared indicator, and shows exactly one
 * measurement line. A device type change on the shared DeviceModel instance can collapse the
 * trigger source fields, and Enter or Escape in the level and delay boxes commits or reloads the
 * bound values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.ComponentModel;
using Bradetix.ConfigurationWeb.Model;
using Telerik.Windows.Data;

namespace Bradetix.ConfigurationWeb.Controls
{
   public partial class TriggerConfigurationControl : UserControl
   {
      /// <summary>
      /// Guards every Is… property below, so with no config all of them are false.
      /// UpdateTriggerPoints then only clears the diagram, and UpdateTriggerSource collapses the
      /// source-dependent fields, instead of reading through a null config.
      /// </summary>
      bool IsConfigDefined
      {
         get
         {
            return TriggerConfig != null;
         }
      }

      /// <summary>
      /// Start and end signal tests read TriggerSignal from StartTrigger or EndTrigger. Pressure
      /// and Flow are the two signals the diagram code branches on; a start signal matching neither
      /// leaves the diagram cleared and the start unit text as it was.
      /// </summary>
      bool IsStartPressureSignal
      {
         get
         {
            return IsConfigDefined && TriggerConfig.StartTrigger.TriggerSignal == TriggerSignalEnum.Pressure;
         }
      }

      bool IsStartFlowSignal
      {
         get
         {
            return IsConfigDefined && TriggerConfig.StartTrigger.TriggerSignal == TriggerSignalEnum.Flow;
         }
      }

      /// <summary>
      /// Rising and Falling are the two edges the branch methods test. A start edge matching
      /// neither still sets the unit text, but leaves the start signal's branch method with nothing
      /// to draw.
      /// </summary>
      bool IsStartRisingEdge
      {
         get
         {
            return IsConfigDefined && TriggerConfig.StartTrigger.TriggerEdge == TriggerEdgeEnum.Rising;
         }
      }

      bool IsStartFallingEdge
      {
         get
         {
            return IsConfigDefined && TriggerConfig.StartTrigger.TriggerEdge == TriggerEdgeEnum.Falling;
         }
      }

      /// <summary>
      /// The end signal picks the end unit text in UpdateTriggerPoints. Inside each start branch
      /// method it also decides whether the end indicator is a pressure line or a flow line.
      /// </summary>
      bool IsEndPressureSignal
      {
         get
         {
            return IsConfigDefined && TriggerConfig.EndTrigger.TriggerSignal == TriggerSignalEnum.Pressure;
         }
      }

      bool IsEndFlowSignal
      {
         get
         {
            return IsConfigDefined && TriggerConfig.EndTrigger.TriggerSignal == TriggerSignalEnum.Flow;
         }
      }


      /// <summary>
      /// The end edge decides, inside each start branch method, whether the end indicator is a
      /// rising or a falling line. Whether it equals the start edge also decides between an
      /// m_measureStart… line and an m_measureError… line.
      /// </summary>
      bool IsEndRisingEdge
      {
         get
         {
            return IsConfigDefined && TriggerConfig.EndTrigger.TriggerEdge == TriggerEdgeEnum.Rising;
         }
      }

      bool IsEndFallingEdge
      {
         get
         {
            return IsConfigDefined && TriggerConfig.EndTrigger.TriggerEdge == TriggerEdgeEnum.Falling;
         }
      }

      /// <summary>
      /// Zero counts as positive: a start level of 0 gives true here, while a level of -0.5 gives
      /// false and makes IsStartLevelNegative true.
      /// </summary>
      bool IsStartLevelPositive
      {
         get
         {
            return IsConfigDefined && TriggerConfig.StartTrigger.TriggerLevel >= 0;
         }
      }

      /// <summary>
      /// Guarded separately rather than written as plain negation, so that with no config both this
      /// and IsStartLevelPositive are false. With a config, exactly one of the two is true.
      /// </summary>
      bool IsStartLevelNegative
      {
         get
         {
            return IsConfigDefined && !IsStartLevelPositive;
         }
      }

      /// <summary>
      /// Same rule as for the start level: an end level of 0 is positive, and anything below 0 is
      /// negative.
      /// </summary>
      bool IsEndLevelPositive
      {
         get
         {
            return IsConfigDefined && TriggerConfig.EndTrigger.TriggerLevel >= 0;
         }
      }

      /// <summary>
      /// As with the start pair, exactly one of IsEndLevelPositive and IsEndLevelNegative is true
      /// when a config is set, and both are false when none is.
      /// </summary>
      bool IsEndLevelNegative
      {
         get
         {
            return IsConfigDefined && !IsEndLevelPositive;
         }
      }

      /// <summary>
      /// The shared DeviceModel.Instance, held so UpdateDeviceType can read
      /// DeviceParameter.DeviceType. The constructor subscribes to its DeviceParameter's
      /// PropertyChanged.
      /// </summary>
      private DeviceModel m_deviceModel;

      #region TriggerConfig

      /// <summary>
      /// The config currently shown, and the one whose PropertyChanged is subscribed. The setter
      /// compares each incoming value against it with Equals.
      /// </summary>
      TriggerConfig m_triggerConfig = null;
      /// <summary>
      /// Setting this is how a config is shown. The setter keeps one invariant: the control is
      /// subscribed to PropertyChanged of the config it holds and of no other, so only
      /// notifications from the shown config redraw it.
      /// </summary>
      public TriggerConfig TriggerConfig
      {
         get
         {
            return m_triggerConfig;
         }

         set
         {
            // Assigning a config equal to the current one does nothing. No handler is moved and
            // the diagram is not redrawn. A null config clears the control unless it is already
            // clear.
            if (value != null ? !value.Equals(m_triggerConfig) : m_triggerConfig != null)
            {
               // Bindings are detached before the field changes and reattached by setting
               // DataContext back to this once the diagram and visibilities are updated.
               // Reassigning the same object without going through null would not make the
               // bindings read their values again.
               DataContext = null;
               // Changes on previous one aren't handled anymore.
               if (m_triggerConfig != null)
               {
                  m_triggerConfig.PropertyChanged -= OnPropertyChanged;
               }

               // Must be stored before the two update calls, because both read the new config
               // through m_triggerConfig and the Is… properties.
               m_triggerConfig = value;

               // UpdateTriggerPoints resets and redraws the diagram and unit texts;
               // UpdateTriggerSource then shows or hides the curve grid and the signal and level
               // fields. For a null config this leaves the diagram cleared and those fields
               // collapsed.
               UpdateTriggerPoints();
               UpdateTriggerSource();

               DataContext = this;

               // New Values should be handled
               if (m_triggerConfig != null)
               {
                  // From here on, TriggerSource, StartTrigger and EndTrigger changes on this
                  // config rerun the matching update through OnPropertyChanged.
                  m_triggerConfig.PropertyChanged += OnPropertyChanged;
               }
            }
         }
      }

      #endregion TriggerConfig

      /// <summary>
      /// Wires Enter and Escape handling to the four level and delay boxes, then subscribes to the
      /// shared device parameters before applying the current device type.
      /// </summary>
      public TriggerConfigurationControl()
      {
         // Required to initialize variables
         InitializeComponent();
         // InitializeComponent must run first, because it creates the named text boxes these
         // handlers attach to.
         m_textBoxStartLevel.KeyDown += OnKeyDown;
         m_textBoxStartDelay.KeyDown += OnKeyDown;
         m_textBoxEndLevel.KeyDown += OnKeyDown;
         m_textBoxEndDelay.KeyDown += OnKeyDown;

         m_deviceModel = DeviceModel.Instance;
         m_deviceModel.DeviceParameter.PropertyChanged += OnDeviceParameterPropertyChanged;
         // A device type known before this control was made applies as well.
         UpdateDeviceType();
      }

      /// <summary>
      /// Filters the shared device parameter notifications by name; any property other than
      /// DeviceType is ignored.
      /// </summary>
      void OnDeviceParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyName.Equals("DeviceType"))
         {
            UpdateDeviceType();
         }
      }

      /// <summary>
      /// Collapses the trigger source label and combo box for the Telvarel_H3 device type. No
      /// branch here sets them back to visible, so for any other type they keep whatever visibility
      /// they already have.
      /// </summary>
      void UpdateDeviceType()
      {
         RalmedexDeviceTypeEnum deviceType = m_deviceModel.DeviceParameter.DeviceType;
         if (deviceType == RalmedexDeviceTypeEnum.Telvarel_H3)
         {
            m_textBoxTriggerSource.Visibility = Visibility.Collapsed;
            m_comboBoxTriggerSource.Visibility = Visibility.Collapsed;
         }
      }

      /// <summary>
      /// Handles keys in the four level and delay text boxes. Enter commits the box's text to its
      /// bound property at once, without leaving the box. Escape rebinds the whole control so every
      /// box shows its source value again, replacing any text that was not committed. Other keys
      /// pass through untouched.
      /// </summary>
      void OnKeyDown(object sender, KeyEventArgs e)
      {
         if (e.Key == Key.Enter)
         {
            // Update binding for TextBox
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
               // Pushing the Text binding here writes the typed value into its source right away.
               // If that changes StartTrigger or EndTrigger, the config's notification redraws the
               // diagram through OnPropertyChanged.
               var bindingExpr = textBox.GetBindingExpression(TextBox.TextProperty);
               bindingExpr.UpdateSource();
            }
         }
         else if (e.Key == Key.Escape)
         {
            // Reset bindings (in case of errors)
            DataContext = null;
            // Going through null forces every binding of the control to re-read its source, so
            // each box falls back to the value its bound property holds.
            DataContext = this;
         }
      }

      /// <summary>
      /// Reacts only to notifications from the shown config, since the setter moves the
      /// subscription. Notifications under any other name are ignored. A change made inside a
      /// trigger object redraws the diagram only if the config announces it as StartTrigger or
      /// EndTrigger.
      /// </summary>
      void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         switch (e.PropertyName)
         {
            // A source change affects visibility only; the diagram itself is not redrawn.
            case "TriggerSource":
               {
                  UpdateTriggerSource();
                  break;
               }
            // A change to either trigger redraws the whole diagram, because every leaf of the
            // decision tree depends on both triggers.
            case "StartTrigger":
            case "EndTrigger":
               {
                  UpdateTriggerPoints();
                  break;
               }
         }
      }

      /// <summary>
      /// Called from the setter for each new config and on every TriggerSource notification. The
      /// same visibility value is applied to the start group and the end group, so they appear and
      /// disappear together.
      /// </summary>
      void UpdateTriggerSource()
      {
         // The curve and the signal and level fields are shown only for an internal trigger
         // source; any other source value, or no config, hides them. The delay fields are not
         // touched here and stay visible for every source.
         Visibility sourceVisibility = IsConfigDefined && m_triggerConfig.TriggerSource == TriggerSourceEnum.Internal ? Visibility.Visible : Visibility.Collapsed;

         // UpdateTriggerPoints does not read TriggerSource, so indicator and measurement states
         // keep following the triggers while these fields are collapsed.
         m_curveGrid.Visibility = sourceVisibility;
         m_textBoxStartSignal.Visibility = sourceVisibility;
         m_comboBoxStartSignal.Visibility = sourceVisibility;
         m_textBoxStartValue.Visibility = sourceVisibility;
         m_stackPanelStartValue.Visibility = sourceVisibility;

         // End-trigger counterparts of the start fields above, given the same visibility value.
         m_textBoxEndSignal.Visibility = sourceVisibility;
         m_comboBoxEndSignal.Visibility = sourceVisibility;
         m_textBoxEndValue.Visibility = sourceVisibility;
         m_stackPanelEndValue.Visibility = sourceVisibility;
      }

      /// <summary>
      /// Rebuilds the diagram and the two unit labels from the current config. Example: start Flow,
      /// Rising, level 5 and end Pressure, Falling, level -2 go through
      /// UpdateTriggerPointsWithFlowStart and UpdateTriggerPointsWithRisingFlowStart. They reach
      /// the branch that marks m_flowRisingPositive as start and m_errorPressureFallingNegative as
      /// end, and shows m_measureErrorStartRisingFlowPositive. The start unit becomes "l/min" and
      /// the end unit "mbar".
      /// </summary>
      void UpdateTriggerPoints()
      {
         // Clearing first is what lets each leaf below set only its own elements. Without it,
         // lines from the previous combination would stay visible next to the new ones.
         DisableAllTriggerVisualizations();

         // The start signal alone picks the branch method; the end signal, edges and signs are
         // read inside it. With no config neither test holds, so both unit texts keep their
         // previous values.
         if (IsStartPressureSignal)
         {
            UpdateTriggerPointsWithPressureStart();
            m_startLevelUnit.Text = "mbar";
         }
         else if (IsStartFlowSignal)
         {
            UpdateTriggerPointsWithFlowStart();
            m_startLevelUnit.Text = "l/min";
         }

         // The end trigger only sets its unit text here; its indicator is drawn by the start
         // branch above.
         if (IsEndPressureSignal)
         {
            m_endLevelUnit.Text = "mbar";
         }
         else if (IsEndFlowSignal)
         {
            m_endLevelUnit.Text = "l/min";
         }
      }

      /// <summary>
      /// Resets all eight indicators to NoneTriggerIndicator and collapses every measurement line.
      /// Each element the branch methods set appears in this list, so an element added to a branch
      /// must also be added here, or it will outlive the combination that showed it.
      /// </summary>
      void DisableAllTriggerVisualizations()
      {
         // Indicator Lines
         m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.NoneTriggerIndicator;
         // The eight indicators are: rising and falling pressure lines for levels of 0 or more,
         // the m_errorPressure… lines used for negative pressure levels, and rising and falling
         // flow lines for each sign.
         m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.NoneTriggerIndicator;
         m_flowRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.NoneTriggerIndicator;
         m_flowRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.NoneTriggerIndicator;
         m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.NoneTriggerIndicator;
         m_flowFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.NoneTriggerIndicator;
         m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.NoneTriggerIndicator;
         m_errorPressureFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.NoneTriggerIndicator;

         // Measurement Lines
         m_measureStartRisingPressureEndFallingPressure.Visibility = Visibility.Collapsed;
         // m_measureStart… lines cover combinations where the start and end edges differ and
         // neither level of a pressure trigger is below 0. m_measureError… lines cover every other
         // combination, and each leaf shows exactly one line from this group.
         m_measureStartFallingPressureEndRisingPressure.Visibility = Visibility.Collapsed;
         m_measureStartRisingPressureEndFallingFlowPositive.Visibility = Visibility.Collapsed;
         m_measureStartRisingPressureEndFallingFlowNegative.Visibility = Visibility.Collapsed;
         m_measureStartFallingPressureEndRisingFlowPositive.Visibility = Visibility.Collapsed;
         m_measureStartFallingPressureEndRisingFlowNegative.Visibility = Visibility.Collapsed;

         m_measureStartRisingFlowPositiveEndFallingFlowPositive.Visibility = Visibility.Collapsed;
         m_measureStartRisingFlowPositiveEndFallingFlowNegative.Visibility = Visibility.Collapsed;
         m_measureStartRisingFlowNegativeEndFallingFlowPositive.Visibility = Visibility.Collapsed;
         m_measureStartRisingFlowNegativeEndFallingFlowNegative.Visibility = Visibility.Collapsed;
         m_measureStartFallingFlowPositiveEndRisingFlowPositive.Visibility = Visibility.Collapsed;
         m_measureStartFallingFlowPositiveEndRisingFlowNegative.Visibility = Visibility.Collapsed;
         m_measureStartFallingFlowNegativeEndRisingFlowPositive.Visibility = Visibility.Collapsed;
         m_measureStartFallingFlowNegativeEndRisingFlowNegative.Visibility = Visibility.Collapsed;

         m_measureStartRisingFlowPositiveEndFallingPressurePositive.Visibility = Visibility.Collapsed;
         m_measureStartRisingFlowNegativeEndFallingPressurePositive.Visibility = Visibility.Collapsed;
         m_measureStartFallingFlowPositiveEndRisingPressurePositive.Visibility = Visibility.Collapsed;
         m_measureStartFallingFlowNegativeEndRisingPressurePositive.Visibility = Visibility.Collapsed;

         m_measureErrorStartRisingPressure.Visibility = Visibility.Collapsed;
         m_measureErrorStartRisingPressureNegative.Visibility = Visibility.Collapsed;
         m_measureErrorStartRisingPressureEndFlow.Visibility = Visibility.Collapsed;
         m_measureErrorStartFallingPressure.Visibility = Visibility.Collapsed;
         m_measureErrorStartRisingPressureNegativeFlow.Visibility = Visibility.Collapsed;
         m_measureErrorStartFallingPressureNegativeEndFlow.Visibility = Visibility.Collapsed;
         m_measureErrorStartRisingFlowPositive.Visibility = Visibility.Collapsed;
         m_measureErrorStartRisingFlowNegative.Visibility = Visibility.Collapsed;
         m_measureErrorStartFallingFlowPositive.Visibility = Visibility.Collapsed;
         m_measureErrorStartFallingFlowNegative.Visibility = Visibility.Collapsed;

         m_measureErrorStartFallingFlowPositive.Visibility = Visibility.Collapsed;
      }

      /// <summary>
      /// The start edge picks the rising or falling tree. The start indicator is an
      /// m_pressure…Positive line for a level of 0 or more and an m_errorPressure…Negative line
      /// below 0.
      /// </summary>
      void UpdateTriggerPointsWithPressureStart()
      {
         if (IsStartRisingEdge)
         {
            UpdateTriggerPointsWithRisingPressureStart();
         }
         else if (IsStartFallingEdge)
         {
            UpdateTriggerPointsWithFallingPressureStart();
         }
      }

      /// <summary>
      /// The start indicator is m_pressureRisingPositive for a level of 0 or more, or
      /// m_errorPressureRisingNegative below 0. The end indicator is chosen the same way from the
      /// end signal, edge and sign. When it would be the same element as the start indicator, that
      /// element gets BothTriggerIndicator instead of two roles.
      /// </summary>
      void UpdateTriggerPointsWithRisingPressureStart()
      {
         // An end edge equal to the start edge leads only to m_measureError… lines in this branch,
         // whatever the signals and signs.
         if (IsEndRisingEdge)
         {
            if (IsEndPressureSignal)
            {
               if (IsStartLevelPositive)
               {
                  if (IsEndLevelPositive)
                  {
                     // Start and end are both rising pressure at a level of 0 or more, so one line
                     // carries both markers. Example: start at 10 mbar rising, end at 20 mbar
                     // rising.
                     m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.BothTriggerIndicator;
                     m_measureErrorStartRisingPressure.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     // An end level below 0 moves the end marker to m_errorPressureRisingNegative.
                     // The measurement line stays m_measureErrorStartRisingPressure, the same as
                     // when both levels are positive.
                     m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartRisingPressure.Visibility = Visibility.Visible;
                  }
               }
               else
               {
                  if (IsEndLevelPositive)
                  {
                     // With a start level below 0, the start marker moves to the negative pressure
                     // line, and the measurement switches to the …Negative error line, chosen by
                     // the start sign.
                     m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartRisingPressureNegative.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.BothTriggerIndicator;
                     m_measureErrorStartRisingPressureNegative.Visibility = Visibility.Visible;
                  }
               }
            }
            else if (IsEndFlowSignal)
            {
               // With a flow end, the error line depends only on the start sign: …EndFlow for a
               // start level of 0 or more and …NegativeFlow below 0. The end marker goes to
               // m_flowRisingPositive or m_flowRisingNegative according to the end sign.
               if (IsStartLevelPositive)
               {
                  if (IsEndLevelPositive)
                  {
                     m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartRisingPressureEndFlow.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartRisingPressureEndFlow.Visibility = Visibility.Visible;
                  }
               }
               else
               {
                  if (IsEndLevelPositive)
                  {
                     m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartRisingPressureNegativeFlow.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartRisingPressureNegativeFlow.Visibility = Visibility.Visible;
                  }
               }
            }
         }
         else if (IsEndFallingEdge)
         {
            // A falling end is the opposite edge. The only leaves here that show an
            // m_measureStart… line have a start level of 0 or more and an end that is either flow,
            // or pressure at a level of 0 or more.
            if (IsEndPressureSignal)
            {
               if (IsStartLevelPositive)
               {
                  if (IsEndLevelPositive)
                  {
                     m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     // Example: start at 5 mbar rising, end at 3 mbar falling. Both levels are 0
                     // or more and the edges are opposite, so the pressure-end case shows its
                     // m_measureStart… line.
                     m_measureStartRisingPressureEndFallingPressure.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_errorPressureFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     // A negative end pressure level gives an error line even though the edges are
                     // opposite.
                     m_measureErrorStartRisingPressure.Visibility = Visibility.Visible;
                  }
               }
               else
               {
                  if (IsEndLevelPositive)
                  {
                     m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartRisingPressureNegative.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_errorPressureFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartRisingPressureNegative.Visibility = Visibility.Visible;
                  }
               }
            }
            else if (IsEndFlowSignal)
            {
               // With a flow end, the end sign does not block the measurement line. Both end signs
               // show an m_measureStart… line when the start level is 0 or more, and the
               // …NegativeFlow error line when it is below 0.
               if (IsStartLevelPositive)
               {
                  if (IsEndLevelPositive)
                  {
                     m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureStartRisingPressureEndFallingFlowPositive.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureStartRisingPressureEndFallingFlowNegative.Visibility = Visibility.Visible;
                  }
               }
               else
               {
                  if (IsEndLevelPositive)
                  {
                     m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartRisingPressureNegativeFlow.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartRisingPressureNegativeFlow.Visibility = Visibility.Visible;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Same structure as the rising tree, with m_pressureFallingPositive and
      /// m_errorPressureFallingNegative as start markers. Here a negative start level with a
      /// pressure end still shows m_measureErrorStartFallingPressure. A negative start with a flow
      /// end shows m_measureErrorStartFallingPressureNegativeEndFlow.
      /// </summary>
      void UpdateTriggerPointsWithFallingPressureStart()
      {
         // These are opposite edges. An m_measureStart… line appears for a start level of 0 or
         // more combined with either a flow end, or a pressure end whose level is also 0 or more.
         if (IsEndRisingEdge)
         {
            if (IsEndPressureSignal)
            {
               if (IsStartLevelPositive)
               {
                  if (IsEndLevelPositive)
                  {
                     m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     // Example: start at 8 mbar falling, end at 2 mbar rising. Both levels are 0
                     // or more and the edges differ, so
                     // m_measureStartFallingPressureEndRisingPressure is shown.
                     m_measureStartFallingPressureEndRisingPressure.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     // A negative end pressure gives the error line even though the edges differ.
                     m_measureErrorStartFallingPressure.Visibility = Visibility.Visible;
                  }
               }
               else
               {
                  if (IsEndLevelPositive)
                  {
                     m_errorPressureFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartFallingPressure.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_errorPressureFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartFallingPressure.Visibility = Visibility.Visible;
                  }
               }
            }
            else if (IsEndFlowSignal)
            {
               if (IsStartLevelPositive)
               {
                  if (IsEndLevelPositive)
                  {
                     m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureStartFallingPressureEndRisingFlowPositive.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureStartFallingPressureEndRisingFlowNegative.Visibility = Visibility.Visible;
                  }
               }
               else
               {
                  if (IsEndLevelPositive)
                  {
                     m_errorPressureFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartFallingPressureNegativeEndFlow.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_errorPressureFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartFallingPressureNegativeEndFlow.Visibility = Visibility.Visible;
                  }
               }
            }
         }
         else if (IsEndFallingEdge)
         {
            // The end edge matches the start edge, so every leaf below shows an error line. It is
            // m_measureErrorStartFallingPressure, except for a negative start with a flow end,
            // which shows …NegativeEndFlow.
            if (IsEndPressureSignal)
            {
               if (IsStartLevelPositive)
               {
                  if (IsEndLevelPositive)
                  {
                     // Both triggers map to the same element, so it carries both markers. Example:
                     // start at 4 mbar and end at 9 mbar, both falling, gives one line with
                     // BothTriggerIndicator.
                     m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.BothTriggerIndicator;
                     m_measureErrorStartFallingPressure.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_errorPressureFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartFallingPressure.Visibility = Visibility.Visible;
                  }
               }
               else
               {
                  if (IsEndLevelPositive)
                  {
                     m_errorPressureFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartFallingPressure.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_errorPressureFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.BothTriggerIndicator;
                     m_measureErrorStartFallingPressure.Visibility = Visibility.Visible;
                  }
               }
            }
            else if (IsEndFlowSignal)
            {
               // Even with a start level of 0 or more, a falling flow end still gives an error
               // line, because both edges are falling.
               if (IsStartLevelPositive)
               {
                  if (IsEndLevelPositive)
                  {
                     m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartFallingPressure.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartFallingPressure.Visibility = Visibility.Visible;
                  }
               }
               else
               {
                  if (IsEndLevelPositive)
                  {
                     m_errorPressureFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartFallingPressureNegativeEndFlow.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_errorPressureFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartFallingPressureNegativeEndFlow.Visibility = Visibility.Visible;
                  }
               }
            }
         }
      }

      /// <summary>
      /// The start edge picks the rising or falling tree. Flow has a line for each sign, so a
      /// negative start level uses an m_flow…Negative line rather than an error indicator. The
      /// error line chosen in these trees depends only on the start edge and the start sign.
      /// </summary>
      void UpdateTriggerPointsWithFlowStart()
      {
         if (IsStartRisingEdge)
         {
            UpdateTriggerPointsWithRisingFlowStart();
         }
         else if (IsStartFallingEdge)
         {
            UpdateTriggerPointsWithFallingFlowStart();
         }
      }

      /// <summary>
      /// The start marker is m_flowRisingPositive for a level of 0 or more and m_flowRisingNegative
      /// below 0. Both sub-trees use one error line per start sign:
      /// m_measureErrorStartRisingFlowPositive or m_measureErrorStartRisingFlowNegative.
      /// </summary>
      void UpdateTriggerPointsWithRisingFlowStart()
      {
         // Both ends have the same edge, so each leaf below shows the error line for the start
         // sign and none shows an m_measureStart… line.
         if (IsEndRisingEdge)
         {
            if (IsEndPressureSignal)
            {
               if (IsStartLevelPositive)
               {
                  if (IsEndLevelPositive)
                  {
                     m_flowRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartRisingFlowPositive.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_flowRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartRisingFlowPositive.Visibility = Visibility.Visible;
                  }
               }
               else
               {
                  if (IsEndLevelPositive)
                  {
                     m_flowRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartRisingFlowNegative.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_flowRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartRisingFlowNegative.Visibility = Visibility.Visible;
                  }
               }
            }
            else if (IsEndFlowSignal)
            {
               if (IsStartLevelPositive)
               {
                  if (IsEndLevelPositive)
                  {
                     // Start and end are both rising flow at a level of 0 or more, so one line
                     // gets both markers. Example: start at 15 l/min, end at 30 l/min, both
                     // rising.
                     m_flowRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.BothTriggerIndicator;
                     m_measureErrorStartRisingFlowPositive.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_flowRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartRisingFlowPositive.Visibility = Visibility.Visible;
                  }
               }
               else
               {
                  if (IsEndLevelPositive)
                  {
                     m_flowRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartRisingFlowNegative.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     // Both levels are below 0, for example a start at -5 and an end at -12 l/min,
                     // both rising. The negative rising flow line carries both markers.
                     m_flowRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.BothTriggerIndicator;
                     m_measureErrorStartRisingFlowNegative.Visibility = Visibility.Visible;
                  }
               }
            }
         }
         else if (IsEndFallingEdge)
         {
            // Opposite edges with a pressure end. A measurement line appears when the end pressure
            // level is 0 or more, for either start sign; a negative end pressure gives the error
            // line.
            if (IsEndPressureSignal)
            {
               if (IsStartLevelPositive)
               {
                  if (IsEndLevelPositive)
                  {
                     m_flowRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     // Example: start at 12 l/min rising, end at 6 mbar falling.
                     m_measureStartRisingFlowPositiveEndFallingPressurePositive.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_flowRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_errorPressureFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartRisingFlowPositive.Visibility = Visibility.Visible;
                  }
               }
               else
               {
                  if (IsEndLevelPositive)
                  {
                     m_flowRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     // A negative flow start still gets a measurement line, because in
                     // opposite-edge cases only pressure levels below 0 lead to error lines.
                     m_measureStartRisingFlowNegativeEndFallingPressurePositive.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_flowRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_errorPressureFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartRisingFlowNegative.Visibility = Visibility.Visible;
                  }
               }
            }
            else if (IsEndFlowSignal)
            {
               // Flow to flow with opposite edges: each of the four sign combinations shows its
               // own m_measureStart… line.
               if (IsStartLevelPositive)
               {
                  if (IsEndLevelPositive)
                  {
                     m_flowRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     // Example: start at 10 l/min rising, end at 4 l/min falling; both levels are
                     // 0 or more.
                     m_measureStartRisingFlowPositiveEndFallingFlowPositive.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_flowRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureStartRisingFlowPositiveEndFallingFlowNegative.Visibility = Visibility.Visible;
                  }
               }
               else
               {
                  if (IsEndLevelPositive)
                  {
                     m_flowRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureStartRisingFlowNegativeEndFallingFlowPositive.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_flowRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureStartRisingFlowNegativeEndFallingFlowNegative.Visibility = Visibility.Visible;
                  }
               }
            }
         }
      }

      /// <summary>
      /// The start marker is m_flowFallingPositive or m_flowFallingNegative according to the start
      /// sign. Error lines here are m_measureErrorStartFallingFlowPositive or
      /// m_measureErrorStartFallingFlowNegative, picked by the start sign alone.
      /// </summary>
      void UpdateTriggerPointsWithFallingFlowStart()
      {
         // A rising end is the opposite edge, so a measurement line appears in every leaf except
         // those with a pressure end below 0.
         if (IsEndRisingEdge)
         {
            if (IsEndPressureSignal)
            {
               if (IsStartLevelPositive)
               {
                  if (IsEndLevelPositive)
                  {
                     m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     // Example: start at 20 l/min falling, end at 3 mbar rising.
                     m_measureStartFallingFlowPositiveEndRisingPressurePositive.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartFallingFlowPositive.Visibility = Visibility.Visible;
                  }
               }
               else
               {
                  if (IsEndLevelPositive)
                  {
                     m_flowFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     // A negative flow start with a pressure end of 0 or more still gets a
                     // measurement line, since neither level of a pressure trigger is below 0.
                     m_measureStartFallingFlowNegativeEndRisingPressurePositive.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_flowFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartFallingFlowNegative.Visibility = Visibility.Visible;
                  }
               }
            }
            else if (IsEndFlowSignal)
            {
               // Flow to flow with opposite edges: each of the four sign combinations shows its
               // own m_measureStart… line.
               if (IsStartLevelPositive)
               {
                  if (IsEndLevelPositive)
                  {
                     m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureStartFallingFlowPositiveEndRisingFlowPositive.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureStartFallingFlowPositiveEndRisingFlowNegative.Visibility = Visibility.Visible;
                  }
               }
               else
               {
                  if (IsEndLevelPositive)
                  {
                     m_flowFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureStartFallingFlowNegativeEndRisingFlowPositive.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_flowFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureStartFallingFlowNegativeEndRisingFlowNegative.Visibility = Visibility.Visible;
                  }
               }
            }
         }
         else if (IsEndFallingEdge)
         {
            // Both ends have the same falling edge, so every leaf below shows the error line for
            // the start sign.
            if (IsEndPressureSignal)
            {
               if (IsStartLevelPositive)
               {
                  if (IsEndLevelPositive)
                  {
                     m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     // Even with both levels at 0 or more, the shared falling edge gives the error
                     // line.
                     m_measureErrorStartFallingFlowPositive.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_errorPressureFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartFallingFlowPositive.Visibility = Visibility.Visible;
                  }
               }
               else
               {
                  if (IsEndLevelPositive)
                  {
                     m_flowFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartFallingFlowNegative.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_flowFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_errorPressureFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartFallingFlowNegative.Visibility = Visibility.Visible;
                  }
               }
            }
            else if (IsEndFlowSignal)
            {
               if (IsStartLevelPositive)
               {
                  if (IsEndLevelPositive)
                  {
                     // Start and end are both falling flow at a level of 0 or more, so one line
                     // carries both markers.
                     m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.BothTriggerIndicator;
                     m_measureErrorStartFallingFlowPositive.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartFallingFlowPositive.Visibility = Visibility.Visible;
                  }
               }
               else
               {
                  if (IsEndLevelPositive)
                  {
                     m_flowFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                     m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                     m_measureErrorStartFallingFlowNegative.Visibility = Visibility.Visible;
                  }
                  else
                  {
                     // Both levels are below 0, for example a start at -3 and an end at -8 l/min,
                     // both falling. The negative falling flow line carries both markers.
                     m_flowFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.BothTriggerIndicator;
                     m_measureErrorStartFallingFlowNegative.Visibility = Visibility.Visible;
                  }
               }
            }
         }
      }
   }
}
