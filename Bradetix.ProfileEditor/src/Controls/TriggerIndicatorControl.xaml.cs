/*
 * Draws start and end trigger markers whose layout depends on the InicatorType dependency
 * property. Every change to that property reaches UpdateVisibility through a static callback. The
 * constructor also calls UpdateVisibility once so the markers match the default type. For each
 * type, UpdateVisibility sets the visibility of all four markers, then takes their margins and
 * start-point diameters from resources on m_grid. It uses "Default" resources when only one kind
 * of marker is shown and "Overlapping" resources when both are shown.
 */
using System.Windows;

namespace Bradetix.ProfileEditor.Controls
{
    public partial class TriggerIndicatorControl
    {
        #region triggger indicator types
        /// <summary>
        /// Selects which markers are visible. Start shows the two start points, End shows the two
        /// end markers, Both shows all four with the overlapping layout, and None hides everything.
        /// </summary>
        public enum TriggerInicatorType
        {
            NoneTriggerIndicator,
            StartTriggerIndicator,
            EndTriggerIndicator,
            BothTriggerIndicator
        }
        #endregion

        #region dependency properties
        /// <summary>
        /// Registered under the name of its property, InicatorType. None is the default, so a new
        /// control shows no markers.
        /// </summary>
        public static readonly DependencyProperty InicatorTypeProperty =
            DependencyProperty.Register(
                "InicatorType",
                typeof(TriggerInicatorType),
                typeof(TriggerIndicatorControl),
                new PropertyMetadata(
                    TriggerInicatorType.NoneTriggerIndicator,
                    OnTriggerIndicatorTypeChanged)
                );

        public TriggerInicatorType InicatorType
        {
            get { return (TriggerInicatorType)GetValue(InicatorTypeProperty); }
            set { SetValue(InicatorTypeProperty, value); }
        }
        #endregion

        #region constructors
        /// <summary>
        /// The constructor call applies the None layout, because WPF does not invoke the change
        /// callback for a property's default value.
        /// </summary>
        public TriggerIndicatorControl()
        {
            InitializeComponent();
            UpdateVisibility();
        }
        #endregion

        #region private methods

        /// <summary>
        /// Ignores any sender that is not a TriggerIndicatorControl, so only this control's markers
        /// are refreshed.
        /// </summary>
        private static void OnTriggerIndicatorTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as TriggerIndicatorControl;
            if (e.Property == InicatorTypeProperty && control != null)
            {
                control.UpdateVisibility();
            }
        }


        private void UpdateVisibility()
        {
            switch (InicatorType)
            {
                // Height and Width are set again here, not just the margins, because an earlier
                // Both state leaves the start points at the overlapping diameter.
                case TriggerInicatorType.StartTriggerIndicator:
                    // the little start point at the left
                    m_startLeft.Visibility = System.Windows.Visibility.Visible;
                    m_startLeft.Margin = m_grid.FindResource<Thickness>("StartLeftMarginDefault");
                    m_startLeft.Height = m_grid.FindResource<double>("TriggerStartPointDiameterDefault");
                    m_startLeft.Width = m_grid.FindResource<double>("TriggerStartPointDiameterDefault");
                    // the little start point at the right
                    m_startRight.Visibility = System.Windows.Visibility.Visible;
                    m_startRight.Margin = m_grid.FindResource<Thickness>("StartRightMarginDefault");
                    m_startRight.Height = m_grid.FindResource<double>("TriggerStartPointDiameterDefault");
                    m_startRight.Width = m_grid.FindResource<double>("TriggerStartPointDiameterDefault");
                    // no end point indicators
                    m_endLeft.Visibility = System.Windows.Visibility.Collapsed;
                    m_endRight.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                // Only the margins are reset to the Default keys, which undoes the overlapping
                // margins from a previous Both state. The end markers' sizes are never changed by
                // this method.
                case TriggerInicatorType.EndTriggerIndicator:
                    // no start point indicators
                    m_startLeft.Visibility = System.Windows.Visibility.Collapsed;
                    m_startRight.Visibility = System.Windows.Visibility.Collapsed;
                    // the end point indicator at the left
                    m_endLeft.Visibility = System.Windows.Visibility.Visible; 
                    m_endLeft.Margin = m_grid.FindResource<Thickness>("EndLeftMarginDefault");
                    // the end point indicator at the right
                    m_endRight.Visibility = System.Windows.Visibility.Visible;
                    m_endRight.Margin = m_grid.FindResource<Thickness>("EndRightMarginDefault");
                    break;
                // When start and end markers appear together, the start points and all margins
                // switch to the "Overlapping" resources so the two kinds of marker fit side by
                // side.
                case TriggerInicatorType.BothTriggerIndicator:
                    // both start indicators
                    // the little start point at the left
                    m_startLeft.Visibility = System.Windows.Visibility.Visible;
                    m_startLeft.Margin = m_grid.FindResource<Thickness>("StartLeftMarginOverlapping");
                    m_startLeft.Height = m_grid.FindResource<double>("TriggerStartPointDiameterOverlapping");
                    m_startLeft.Width = m_grid.FindResource<double>("TriggerStartPointDiameterOverlapping");
                    // the little start point at the right
                    m_startRight.Visibility = System.Windows.Visibility.Visible;
                    m_startRight.Margin = m_grid.FindResource<Thickness>("StartRightMarginOverlapping");
                    m_startRight.Height = m_grid.FindResource<double>("TriggerStartPointDiameterOverlapping");
                    m_startRight.Width = m_grid.FindResource<double>("TriggerStartPointDiameterOverlapping");

                    // both end indicators
                    // the end point indicator at the left
                    m_endLeft.Visibility = System.Windows.Visibility.Visible;
                    m_endLeft.Margin = m_grid.FindResource<Thickness>("EndLeftMarginOverlapping");
                    // the end point indicator at the right
                    m_endRight.Visibility = System.Windows.Visibility.Visible;
                    m_endRight.Margin = m_grid.FindResource<Thickness>("EndRightMarginOverlapping");
                    break;
                // A value outside the named cases, such as an integer cast to the enum, falls
                // through to this branch and hides every marker.
                case TriggerInicatorType.NoneTriggerIndicator:
                default:
                    // no start point indicators
                    m_startLeft.Visibility = System.Windows.Visibility.Collapsed;
                    m_startRight.Visibility = System.Windows.Visibility.Collapsed;
                    // no end point indicators
                    m_endLeft.Visibility = System.Windows.Visibility.Collapsed;
                    m_endRight.Visibility = System.Windows.Visibility.Collapsed;
                    break;
            }
        }
        #endregion
    }
}
