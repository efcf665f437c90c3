/*
 * Code-behind for a user control; its constructor only loads the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bradetix.ConfigurationWeb
{
    public partial class OnlineNews : UserControl
    {

        public OnlineNews()
        {
            InitializeComponent();
        }
    }
}
