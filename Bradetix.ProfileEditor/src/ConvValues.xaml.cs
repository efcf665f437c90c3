/*
 * Code-behind for a user control whose XAML bindings read the device model's screen configuration,
 * set as data context after loading.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


namespace Bradetix.ProfileEditor
{
	public partial class ConvValues : UserControl
	{
        #region Constructor

		public ConvValues()
		{
			InitializeComponent();
			this.DataContext = Model.DeviceModel.Instance.DeviceScreenConfig;
		}

		#endregion Constructor


	}
}
