/*
 * Code-behind for a user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace Bradetix.ConfigurationWeb
{
    public partial class DeviceLogs : UserControl
    {
        public DeviceLogs()
        {
            InitializeComponent();
        }
    }
}
