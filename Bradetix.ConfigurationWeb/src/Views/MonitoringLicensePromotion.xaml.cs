using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Bradetix.ConfigurationWeb.Views
{
	/// <summary>
	/// View used to display the promotion for monitoring options
	/// </summary>
	public partial class MonitoringLicensePromotion : UserControl
	{
		public MonitoringLicensePromotion()
		{
			// Loads the XAML, creating LayoutRoot and the image it holds.
			InitializeComponent();
		}
	}
}
