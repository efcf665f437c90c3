namespace Bradetix.ConfigurationWeb.Controls
{
    using System;
    using System.Windows.Data;

    /// <summary>Value converter to convert a second value to a signal chart axis label.</summary>
    public class ChartAxisLabelConverter : IValueConverter
    {
        /// <summary>Converts a second value to a chart axis label.</summary>
        /// <param name="value">The value to be converted.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to be used.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only int sample counts are converted; any other value, including null, passes
            // through unchanged.
            if (value is int)
            {
                // Forty samples make one second, shown with one decimal in the thread's current
                // culture. For example, 100 gives "2.5" and 20 gives "0.5".
                return string.Format("{0:0.0}", ((int)value) / 40.0);
            }
            else
            {
                return value;
            }
        }

        /// <summary>Method returns the input value.</summary>
        /// <param name="value">The value to be converted.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to be used.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Axis labels are display-only, so nothing is turned back into samples.
            return value;
        }
    }
}
