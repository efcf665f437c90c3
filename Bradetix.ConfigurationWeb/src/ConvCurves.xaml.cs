/*
 * Binds this control's XAML to the shared DeviceModel's DeviceScreenConfig, set as the data
 * context right after the markup loads, so its bindings read and write that object.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using Bradetix.ConfigurationWeb.Model;

namespace Bradetix.ConfigurationWeb
{
  public partial class ConvCurves : UserControl
  {
    #region construction
    /// <summary>
    /// ctor
    /// </summary>
    public ConvCurves()
    {
      InitializeComponent();

      DataContext = DeviceModel.Instance.DeviceScreenConfig;
    }
    #endregion
  }
}
