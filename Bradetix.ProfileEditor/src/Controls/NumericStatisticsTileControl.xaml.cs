/*
 * WPF user control code-behind whose constructor just builds the layout declared in its paired
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Bradetix.ProfileEditor.Controls
{
    public partial class NumericStatisticsTileControl : UserControl
    {
        public NumericStatisticsTileControl()
        {
            // Generated from the XAML; named child elements are unset until this call runs.
            InitializeComponent();
        }
    }
}
