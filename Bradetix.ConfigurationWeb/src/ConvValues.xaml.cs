/*
 * Binds this control's XAML to the shared DeviceModel's DeviceScreenConfig once the markup is
 * loaded.
 */
using System.Windows.Controls;

using Bradetix.ConfigurationWeb.Model;

namespace Bradetix.ConfigurationWeb
{
  public partial class ConvValues : UserControl
  {
    #region construction
    /// <summary>
    /// ctor
    /// </summary>
    public ConvValues()
    {
      InitializeComponent();

      DataContext = DeviceModel.Instance.DeviceScreenConfig;
    }
    #endregion
  }
}
