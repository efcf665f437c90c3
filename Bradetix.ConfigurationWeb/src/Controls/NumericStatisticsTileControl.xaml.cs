/*
 * A code-behind that only loads its XAML layout; its data comes from the DataContext assigned by
 * CurveChartControl.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Bradetix.ConfigurationWeb.Model;
using Bradetix.ProfileEditor.Resources;

namespace Bradetix.ConfigurationWeb.Controls
{
    public partial class NumericStatisticsTileControl : UserControl
    {
        public NumericStatisticsTileControl()
        {
            InitializeComponent();
        }
    }
}
