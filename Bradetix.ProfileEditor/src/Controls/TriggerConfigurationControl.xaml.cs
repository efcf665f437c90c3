/*
 * Edits one TriggerConfig in a WPF user control and draws a picture of its start and end triggers;
 * its level and delay text boxes take their values through data binding. Assigning the
 * TriggerConfig property is the entry point: it moves the PropertyChanged subscription to the new
 * object, redraws, and rebinds. After that, OnPropertyChanged redraws when the config reports a
 * new TriggerSource, StartTrigger or EndTrigger, and OnKeyDown lets Enter commit a box and Escape
 * reload every box. UpdateTriggerPoints clears every indicator and measurement element first, then
 * walks a nested decision tree over start signal, start edge, end edge, end signal and the sign of
 * both levels. The private Is... predicates read the current config and all return false when none
 * is set, so no branch of that tree is taken without a config.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Bradetix.ProfileEditor.Controls
{
    public partial class TriggerConfigurationControl : UserControl
    {
        /// <summary>
        /// The config being edited, or null. It is only replaced through the TriggerConfig setter,
        /// which keeps the PropertyChanged subscription attached to whichever object is stored
        /// here.
        /// </summary>
        private TriggerConfig m_triggerConfig;

        /// <summary>
        /// Builds the visual tree and routes key presses from the four level and delay boxes to
        /// OnKeyDown. No config is set yet, so the indicators keep whatever state the XAML gives
        /// them until TriggerConfig is first assigned.
        /// </summary>
        public TriggerConfigurationControl()
        {
            // Must run before the handlers are attached, because InitializeComponent is what
            // connects the named elements used below.
            InitializeComponent();

            m_textBoxStartLevel.KeyDown += OnKeyDown;
            m_textBoxStartDelay.KeyDown += OnKeyDown;
            m_textBoxEndLevel.KeyDown += OnKeyDown;
            m_textBoxEndDelay.KeyDown += OnKeyDown;
        }

        /// <summary>
        /// Setting this is the only way to hand the control a config. Assigning a value equal to
        /// the current one does nothing at all, so it neither redraws, rebinds nor re-subscribes.
        /// </summary>
        public TriggerConfig TriggerConfig
        {
            get { return m_triggerConfig; }
            set
            {
                // object.Equals treats two nulls as equal and otherwise defers to the value's own
                // Equals, so assigning null twice, or the same instance again, skips the whole
                // block.
                if (!Equals(value, m_triggerConfig))
                {
                    // WPF re-evaluates DataContext-relative bindings only when DataContext
                    // actually changes value. Because the control always uses itself as
                    // DataContext, passing through null here and back to this at the end is what
                    // forces every binding to re-read from the new config.
                    DataContext = null;
                    if (m_triggerConfig != null)
                    {
                        // Detaches from the outgoing config so that its later property changes can
                        // no longer redraw this control after it has been replaced.
                        m_triggerConfig.PropertyChanged -= OnPropertyChanged;
                    }
                    m_triggerConfig = value;
                    // The picture and the source-dependent visibility are computed from the new
                    // config before rebinding. With a null config every predicate is false, so all
                    // indicators are cleared and the source rows collapse.
                    UpdateTriggerPoints();
                    UpdateTriggerSource();
                    DataContext = this;
                    if (m_triggerConfig != null)
                    {
                        // Subscribes last, after the first redraw, so that from now on changes
                        // reported by the new config drive OnPropertyChanged.
                        m_triggerConfig.PropertyChanged += OnPropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Guard used by every predicate below. Each one returns false when no config is set, which
        /// is what lets the decision tree run against a null config without taking any branch.
        /// </summary>
        private bool IsConfigDefined
        {
            get { return TriggerConfig != null; }
        }

        /// <summary>
        /// The signal and edge predicates come in pairs. Both members of a pair are false when
        /// there is no config, and also when the value is anything other than the one tested by
        /// either; the else-if chains below then take neither branch and draw nothing for that
        /// side.
        /// </summary>
        private bool IsStartPressureSignal
        {
            get { return IsConfigDefined && TriggerConfig.StartTrigger.TriggerSignal == TriggerSignalEnum.Pressure; }
        }

        private bool IsStartFlowSignal
        {
            get { return IsConfigDefined && TriggerConfig.StartTrigger.TriggerSignal == TriggerSignalEnum.Flow; }
        }

        private bool IsStartRisingEdge
        {
            get { return IsConfigDefined && TriggerConfig.StartTrigger.TriggerEdge == TriggerEdgeEnum.Rising; }
        }

        private bool IsStartFallingEdge
        {
            get { return IsConfigDefined && TriggerConfig.StartTrigger.TriggerEdge == TriggerEdgeEnum.Falling; }
        }

        private bool IsEndPressureSignal
        {
            get { return IsConfigDefined && TriggerConfig.EndTrigger.TriggerSignal == TriggerSignalEnum.Pressure; }
        }

        private bool IsEndFlowSignal
        {
            get { return IsConfigDefined && TriggerConfig.EndTrigger.TriggerSignal == TriggerSignalEnum.Flow; }
        }

        private bool IsEndRisingEdge
        {
            get { return IsConfigDefined && TriggerConfig.EndTrigger.TriggerEdge == TriggerEdgeEnum.Rising; }
        }

        private bool IsEndFallingEdge
        {
            get { return IsConfigDefined && TriggerConfig.EndTrigger.TriggerEdge == TriggerEdgeEnum.Falling; }
        }

        /// <summary>
        /// Zero counts as positive: a level of 0.0 passes the &gt;= test, so it selects the same
        /// indicators and measurement element as a level of, for example, 3.5.
        /// </summary>
        private bool IsStartLevelPositive
        {
            get { return IsConfigDefined && TriggerConfig.StartTrigger.TriggerLevel >= 0.0; }
        }
        
        /// <summary>
        /// Defined as the complement of IsStartLevelPositive rather than as a &lt; 0 test, so a NaN
        /// level, which fails &gt;= 0.0, reads as negative here. With no config, both this and
        /// IsStartLevelPositive are false.
        /// </summary>
        private bool IsStartLevelNegative
        {
            get { return IsConfigDefined && !IsStartLevelPositive; }
        }

        /// <summary>
        /// Same sign rule for the end trigger: 0.0 is positive, and anything that fails &gt;= 0.0
        /// is not.
        /// </summary>
        private bool IsEndLevelPositive
        {
            get { return IsConfigDefined && TriggerConfig.EndTrigger.TriggerLevel >= 0.0; }
        }

        private bool IsEndLevelNegative
        {
            get { return IsConfigDefined && !IsEndLevelPositive; }
        }

        /// <summary>
        /// Handles keys for the four level and delay boxes. Only Enter and Escape are acted on;
        /// e.Handled is never set, so every key still continues through normal event routing.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // The handler is shared by all four boxes, so the box that fired is taken from
                // sender; a sender that is not a TextBox is ignored.
                var sourceTextBox = sender as TextBox;
                if (sourceTextBox != null)
                {
                    // Pushes the box's current text into its bound source at once, so Enter
                    // commits without waiting for the binding's own update trigger. If the config
                    // then reports StartTrigger or EndTrigger as changed, OnPropertyChanged
                    // redraws the picture.
                    sourceTextBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                }
            }
            else if (e.Key == Key.Escape)
            {
                // Escape rebinds the whole control, so every bound field is reloaded from the
                // config. Any text in the boxes that has not yet been written back is replaced by
                // the stored value.
                DataContext = null;
                DataContext = this;
            }
        }

        /// <summary>
        /// Listens to the current config only. Just three property names cause work; any other
        /// name, including a null or empty one, matches no case and nothing is redrawn.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A new source only changes which rows are visible. The trigger picture never
                // reads TriggerSource, so it is not recomputed here.
                case "TriggerSource":
                    UpdateTriggerSource();
                    break;
                // Either trigger changing redraws the whole picture, because every indicator and
                // measurement choice depends on the start and end triggers together.
                case "StartTrigger":
                case "EndTrigger":
                    UpdateTriggerPoints();
                    break;
            }
        }

        /// <summary>
        /// Called from the TriggerConfig setter and whenever the config reports a new
        /// TriggerSource.
        /// </summary>
        private void UpdateTriggerSource()
        {
            // The curve and the signal and level rows are shown only for the internal source; for any
            // other source, or with no config, they collapse. The edge and delay rows are not named
            // in the XAML and stay visible either way.
            Visibility visiblilty = IsConfigDefined && m_triggerConfig.TriggerSource == TriggerSourceEnum.Internal
                                        ? Visibility.Visible
                                        : Visibility.Collapsed;
            // One computed value drives the curve grid and the four start and four end elements
            // below, so both sides always appear and disappear together.
            m_curveGrid.Visibility = visiblilty;

            m_textBoxStartSignal.Visibility = visiblilty;
            m_comboBoxStartSignal.Visibility = visiblilty;
            m_textBoxStartValue.Visibility = visiblilty;
            m_stackPanelStartValue.Visibility = visiblilty;

            m_textBoxEndSignal.Visibility = visiblilty;
            m_comboBoxEndSignal.Visibility = visiblilty;
            m_textBoxEndValue.Visibility = visiblilty;
            m_stackPanelEndValue.Visibility = visiblilty;
        }

        /// <summary>
        /// Recomputes the trigger picture from scratch. When it returns, at most one of the 28
        /// measurement elements is visible: exactly one when the start signal, start edge, end edge
        /// and end signal each match a tested value, and none otherwise. Only the start signal
        /// chooses which subtree runs; the end signal is read again inside that subtree, and in
        /// this method it only picks the end unit.
        /// </summary>
        private void UpdateTriggerPoints()
        {
            // Clearing first is required because each leaf below only switches elements on.
            // Without it, indicators and measurements from a previous configuration would stay lit
            // beside the new ones.
            DisableAllTriggerVisualizations();

            // With no config, or with a start signal that is neither pressure nor flow, nothing is
            // switched on and m_startLevelUnit keeps the text it last had. The same holds for
            // m_endLevelUnit below.
            if (IsStartPressureSignal)
            {
                UpdateTriggerPointsWithPressureStart();
                m_startLevelUnit.Text = "mbar";
            } else if (IsStartFlowSignal)
            {
                UpdateTriggerPointsWithFlowStart();
                m_startLevelUnit.Text = "l/min";
            }

            // The end unit is chosen independently of the start unit. For example, a pressure
            // start with a flow end shows mbar for the start and l/min for the end.
            if (IsEndPressureSignal)
            {
                m_endLevelUnit.Text = "mbar";
            } else if (IsEndFlowSignal)
            {
                m_endLevelUnit.Text = "l/min";
            }
        }

        /// <summary>
        /// Returns the picture to a blank state: all eight trigger indicators are set to
        /// NoneTriggerIndicator and every measurement element is collapsed. Each element the branch
        /// methods can switch on is listed here, so any indicator or measurement element added to
        /// the tree must also be reset here, or it will outlive the configuration that showed it.
        /// </summary>
        private void DisableAllTriggerVisualizations()
        {
            m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.NoneTriggerIndicator;
            m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.NoneTriggerIndicator;

            m_flowRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.NoneTriggerIndicator;
            m_flowRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.NoneTriggerIndicator;
            m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.NoneTriggerIndicator;
            m_flowFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.NoneTriggerIndicator;

            // A pressure level below zero is drawn on these two indicators, while flow uses
            // ordinary Positive and Negative pairs. The sign predicates decide which one each side
            // uses.
            m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.NoneTriggerIndicator;
            m_errorPressureFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.NoneTriggerIndicator;

            m_measureStartRisingPressureEndFallingPressure.Visibility = Visibility.Collapsed;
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
        }

        /// <summary>
        /// Second level of the tree for a pressure start: it splits on the start edge. If the edge
        /// is neither rising nor falling, no indicator or measurement is switched on.
        /// </summary>
        private void UpdateTriggerPointsWithPressureStart()
        {
            if (IsStartRisingEdge)
            {
                UpdateTriggerPointsWithRisingPressureStart();
            } else if (IsStartFallingEdge)
            {
                UpdateTriggerPointsWithFallingPressureStart();
            }
        }

        /// <summary>
        /// Rising pressure start. Each leaf maps the start side to an indicator by its sign (&gt;=
        /// 0 gives m_pressureRisingPositive, below 0 gives m_errorPressureRisingNegative), maps the
        /// end side by its signal, edge and sign, and then shows one measurement element. Only a
        /// falling end edge with a start level &gt;= 0, plus an end level &gt;= 0 when the end is
        /// pressure, reaches an m_measureStart... element; every other leaf shows an
        /// m_measureError... element.
        /// </summary>
        private void UpdateTriggerPointsWithRisingPressureStart()
        {
            // Both edges rising: every leaf here shows an error element chosen by the start sign
            // and the end signal only. The end sign changes only which end indicator is marked.
            if (IsEndRisingEdge)
            {
                if (IsEndPressureSignal)
                {
                    if (IsStartLevelPositive)
                    {
                        if (IsEndLevelPositive)
                        {
                            // Start and end land on the same indicator here, so it gets
                            // BothTriggerIndicator instead of two separate marks. Example: start
                            // 2.0 and end 5.0, both rising pressure, both >= 0.
                            m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.BothTriggerIndicator;

                            m_measureErrorStartRisingPressure.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                            m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;
                            
                            m_measureErrorStartRisingPressure.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        if (IsEndLevelPositive)
                        {
                            // Indicators follow the sign, not the order. Start -1.0 marks
                            // m_errorPressureRisingNegative as start, and end 4.0 marks
                            // m_pressureRisingPositive as end.
                            m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                            m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;

                            m_measureErrorStartRisingPressureNegative.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            // Both levels are below zero and map to the same negative-pressure
                            // indicator, so that indicator carries both marks.
                            m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.BothTriggerIndicator;

                            m_measureErrorStartRisingPressureNegative.Visibility = Visibility.Visible;
                        }
                    }
                } else if (IsEndFlowSignal)
                {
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
                        // Negative start with a rising flow end: both end signs share one error
                        // element, m_measureErrorStartRisingPressureNegativeFlow; only the flow
                        // indicator differs.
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
            } else if (IsEndFallingEdge)
            {
                // Opposite edges, both on pressure: only the first leaf, with both levels >= 0,
                // gets a regular measurement. A negative level on either side falls back to an
                // error element chosen by the start sign.
                if (IsEndPressureSignal)
                {
                    if (IsStartLevelPositive)
                    {
                        if (IsEndLevelPositive)
                        {
                            m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                            m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;

                            // Example: start rising at 10 and end falling at 0.0. Both pass >=
                            // 0.0, so m_pressureRisingPositive is marked as start,
                            // m_pressureFallingPositive as end, and this measurement is shown.
                            m_measureStartRisingPressureEndFallingPressure.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                            m_errorPressureFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;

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
                    // Rising pressure start with a falling flow end. With a start level >= 0, the
                    // end flow sign selects between two regular measurements; with a start level
                    // below zero, both end signs give the same error measurement.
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
        /// Falling pressure start, the mirror of the rising case. The start side maps to
        /// m_pressureFallingPositive or m_errorPressureFallingNegative by sign, and a regular
        /// measurement needs a rising end edge, a start level &gt;= 0 and, for a pressure end, an
        /// end level &gt;= 0.
        /// </summary>
        private void UpdateTriggerPointsWithFallingPressureStart()
        {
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

                            m_measureStartFallingPressureEndRisingPressure.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                            m_errorPressureRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;

                            // A negative end pressure level under a positive start still shows the
                            // error element, while the indicators mark m_pressureFallingPositive
                            // as start and m_errorPressureRisingNegative as end.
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
                    // Falling pressure to rising flow: the two leaves with start >= 0 differ only
                    // in the flow indicator and measurement that the end sign selects. For
                    // example, end -0.5 picks m_flowRisingNegative and the
                    // ...EndRisingFlowNegative element.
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
                        // With a negative start and a rising flow end, both end signs give
                        // m_measureErrorStartFallingPressureNegativeEndFlow; only the end
                        // indicator changes.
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
            } else if (IsEndFallingEdge)
            {
                // Both edges falling: every leaf shows an error element. It is
                // m_measureErrorStartFallingPressure for a pressure end, or for a flow end with
                // start >= 0, and the NegativeEndFlow variant for a flow end with a negative
                // start.
                if (IsEndPressureSignal)
                {
                    if (IsStartLevelPositive)
                    {
                        if (IsEndLevelPositive)
                        {
                            // The same falling-pressure indicator serves both sides, so it gets
                            // BothTriggerIndicator. Its negative counterpart does the same in the
                            // last pressure leaf below.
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
                            // Both levels below zero share m_errorPressureFallingNegative, so it
                            // carries both marks.
                            m_errorPressureFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.BothTriggerIndicator;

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
        /// Pressure and flow starts share the same two-way split on the start edge; an unmatched
        /// edge leaves the cleared picture as it is.
        /// </summary>
        private void UpdateTriggerPointsWithFlowStart()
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
        /// Rising flow start. The start side maps to m_flowRisingPositive or m_flowRisingNegative
        /// by sign. Unlike a pressure start, the start sign alone never forces an error here: a
        /// regular measurement needs a falling end edge and, for a pressure end, an end level &gt;=
        /// 0, while a flow end with a falling edge accepts all four sign combinations.
        /// </summary>
        private void UpdateTriggerPointsWithRisingFlowStart()
        {
            // Both edges rising: every leaf shows m_measureErrorStartRisingFlowPositive or
            // m_measureErrorStartRisingFlowNegative, picked by the start sign alone.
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
                } else if (IsEndFlowSignal)
                {
                    if (IsStartLevelPositive)
                    {
                        if (IsEndLevelPositive)
                        {
                            // Both levels >= 0 on rising flow share one indicator. With start 1.0
                            // and end -1.0 instead, the next leaf splits them across the positive
                            // and negative rising-flow indicators.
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
                            m_flowRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.BothTriggerIndicator;

                            m_measureErrorStartRisingFlowNegative.Visibility = Visibility.Visible;
                        }
                    }
                }
            } else if (IsEndFallingEdge)
            {
                // Falling pressure end: the end sign decides between a regular element (level >=
                // 0) and an error element picked by the start sign.
                if (IsEndPressureSignal)
                {
                    if (IsStartLevelPositive)
                    {
                        if (IsEndLevelPositive)
                        {
                            m_flowRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                            m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;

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
                        // Start -1.0 with end 2.0 reaches
                        // m_measureStartRisingFlowNegativeEndFallingPressurePositive, so a
                        // negative flow start is accepted here, where a negative pressure start
                        // would not be.
                        if (IsEndLevelPositive)
                        {
                            m_flowRisingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                            m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;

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
                    // Opposite flow edges: each of the four sign combinations has its own regular
                    // measurement, named after both signs. Example: start -2.0 and end 3.0 give
                    // m_flowRisingNegative as start, m_flowFallingPositive as end, and the
                    // ...NegativeEndFallingFlowPositive element.
                    if (IsStartLevelPositive)
                    {
                        if (IsEndLevelPositive)
                        {
                            m_flowRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                            m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;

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
        /// Falling flow start, the mirror of the rising flow case. The start side maps to
        /// m_flowFallingPositive or m_flowFallingNegative, a rising end edge is needed for a
        /// regular measurement, and a pressure end must also have a level &gt;= 0.
        /// </summary>
        private void UpdateTriggerPointsWithFallingFlowStart()
        {
            if (IsEndRisingEdge)
            {
                // Rising pressure end. For example, start 0.0 with end -1.0 fails only the end
                // test, so the error element for a positive start is shown, while the indicators
                // still mark m_flowFallingPositive and m_errorPressureRisingNegative.
                if (IsEndPressureSignal)
                {
                    if (IsStartLevelPositive)
                    {
                        if (IsEndLevelPositive)
                        {
                            m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                            m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;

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
                        // Start -0.5 with end 2.0 still reaches a regular element,
                        // m_measureStartFallingFlowNegativeEndRisingPressurePositive, since only
                        // the pressure side must be >= 0.
                        if (IsEndLevelPositive)
                        {
                            m_flowFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                            m_pressureRisingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;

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
                    // Opposite flow edges again: one regular element per sign combination,
                    // mirroring the rising flow start.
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
            } else if (IsEndFallingEdge)
            {
                // Both edges falling: every leaf here shows the error element for the start sign,
                // m_measureErrorStartFallingFlowPositive or
                // m_measureErrorStartFallingFlowNegative, whatever the end signal.
                if (IsEndPressureSignal)
                {
                    if (IsStartLevelPositive)
                    {
                        if (IsEndLevelPositive)
                        {
                            m_flowFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.StartTriggerIndicator;
                            m_pressureFallingPositive.InicatorType = TriggerIndicatorControl.TriggerInicatorType.EndTriggerIndicator;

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
                            // The same falling-flow indicator serves both sides, so it gets
                            // BothTriggerIndicator.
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
                            // Both levels below zero share m_flowFallingNegative, which carries
                            // both marks in the last leaf of the tree.
                            m_flowFallingNegative.InicatorType = TriggerIndicatorControl.TriggerInicatorType.BothTriggerIndicator;

                            m_measureErrorStartFallingFlowNegative.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
        }
    }
}
