using System.Windows.Controls;
using System.Windows;

namespace Bradetix.ConfigurationWeb.Controls
{
   /// <summary>
   /// Indicates the type of the start and end trigger indicator (none, start, end or both).
   /// </summary>
   public partial class TriggerIndicatorControl: UserControl
   {
      /// <summary>
      /// Selects which marker pairs UpdateVisibility shows: none, the start pair, the end pair, or
      /// both pairs with their overlapping layout.
      /// </summary>
      public enum TriggerInicatorType
      {
         NoneTriggerIndicator, StartTriggerIndicator, EndTriggerIndicator, BothTriggerIndicator
      };
      #region Properties
      #region Type
      /// <summary>
      /// Registered as "InicatorType", the name of its property, with None as the default. The
      /// change callback runs only when the value actually changes, so setting None on a new
      /// control calls nothing.
      /// </summary>
      public static readonly DependencyProperty InicatorTypeProperty = DependencyProperty.Register("InicatorType", typeof(TriggerInicatorType),
         typeof(TriggerIndicatorControl), new PropertyMetadata(TriggerInicatorType.NoneTriggerIndicator, OnTriggerIndicatorTypeChanged));

      /// <summary>
      /// Gets or sets the type of the indication
      /// </summary>
      /// <value>
      /// The type.
      /// </value>
      public TriggerInicatorType InicatorType
      {
         get { return (TriggerInicatorType)GetValue(InicatorTypeProperty); }
         set { SetValue(InicatorTypeProperty, value); }
      }
      #endregion Type
      #endregion Properties

      #region ctor
      /// <summary>
      /// Initializes a new instance of the <see cref="TriggerIndicatorControl"/> class.
      /// </summary>
      public TriggerIndicatorControl()
      {
         InitializeComponent();
         // Needed because the default None never raises the change callback. Without this call the
         // markers would keep the visibility the XAML gives them until the type first changes.
         UpdateVisibility();
      }	
      #endregion ctor

      #region Event Handler
      /// <summary>
      /// Called when the indicator type has changed; updates the visibility of the indicators.
      /// </summary>
      /// <param name="d">The control whose type has changed.</param>
      /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
      private static void OnTriggerIndicatorTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         TriggerIndicatorControl control = d as TriggerIndicatorControl;
         // The callback is registered only for InicatorTypeProperty on this class; the checks just
         // guard the cast.
         if(e.Property == InicatorTypeProperty && control != null)
         {
            control.UpdateVisibility();
         }
      }
      #endregion Event Handler

      #region Private Methods
      private void UpdateVisibility()
      {
         switch(InicatorType)
         {
            case TriggerInicatorType.StartTriggerIndicator:
               m_startLeft.Visibility = Visibility.Visible;
               // Every case that shows the start markers sets their size as well as their margin,
               // because Start and Both use different diameter resources. Otherwise a switch would
               // keep the previous diameter. The end markers only take margins.
               m_startLeft.Margin = m_grid.FindResource<Thickness>("StartLeftMarginDefault");
               m_startLeft.Height = m_grid.FindResource<double>("TriggerStartPointDiameterDefault");
               m_startLeft.Width  = m_grid.FindResource<double>("TriggerStartPointDiameterDefault");

               m_startRight.Visibility = Visibility.Visible;
               m_startRight.Margin = m_grid.FindResource<Thickness>("StartRightMarginDefault");
               m_startRight.Height = m_grid.FindResource<double>("TriggerStartPointDiameterDefault");
               m_startRight.Width = m_grid.FindResource<double>("TriggerStartPointDiameterDefault");

               m_endLeft.Visibility = Visibility.Collapsed;
               m_endRight.Visibility = Visibility.Collapsed;
               break;

            case TriggerInicatorType.EndTriggerIndicator:
                m_startLeft.Visibility = Visibility.Collapsed;
                m_startRight.Visibility = Visibility.Collapsed;

               m_endLeft.Visibility = Visibility.Visible;
               m_endLeft.Margin = m_grid.FindResource<Thickness>("EndLeftMarginDefault");
               m_endRight.Visibility = Visibility.Visible;
               m_endRight.Margin = m_grid.FindResource<Thickness>("EndRightMarginDefault");
               break;

            case TriggerInicatorType.BothTriggerIndicator:
                m_startLeft.Visibility = Visibility.Visible;
                // With both pairs visible, all four markers use the Overlapping resource set
                // instead of the Default one.
                m_startLeft.Margin = m_grid.FindResource<Thickness>("StartLeftMarginOverlapping");
                m_startLeft.Height = m_grid.FindResource<double>("TriggerStartPointDiameterOverlapping");
                m_startLeft.Width = m_grid.FindResource<double>("TriggerStartPointDiameterOverlapping");

                m_startRight.Visibility = Visibility.Visible;
                m_startRight.Margin = m_grid.FindResource<Thickness>("StartRightMarginOverlapping");
                m_startRight.Height = m_grid.FindResource<double>("TriggerStartPointDiameterOverlapping");
                m_startRight.Width = m_grid.FindResource<double>("TriggerStartPointDiameterOverlapping");

               m_endLeft.Visibility = Visibility.Visible;
               m_endLeft.Margin = m_grid.FindResource<Thickness>("EndLeftMarginOverlapping");
               m_endRight.Visibility = Visibility.Visible;
               m_endRight.Margin = m_grid.FindResource<Thickness>("EndRightMarginOverlapping");
               break;

            case TriggerInicatorType.NoneTriggerIndicator:
            // Also catches values outside the four names, such as an int cast to the enum, and
            // hides every marker.
            default:
               m_startLeft.Visibility = Visibility.Collapsed;
               m_startRight.Visibility = Visibility.Collapsed;
               m_endLeft.Visibility = Visibility.Collapsed;
               m_endRight.Visibility = Visibility.Collapsed;
               break;

         }
      }		
      #endregion Private Methods
   }
}
