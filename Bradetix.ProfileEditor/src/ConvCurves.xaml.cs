/*
 * Code-behind for a user control that, once its XAML is loaded, uses the device model's screen
 * configuration as its data context.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


namespace Bradetix.ProfileEditor
{
    public partial class ConvCurves : UserControl
    {
    
        #region Constructor
       
        public ConvCurves()
        {			
            InitializeComponent();
			this.DataContext = Model.DeviceModel.Instance.DeviceScreenConfig;
        }

		#endregion Constructor
    }
	
	
}
