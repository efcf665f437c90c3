namespace Bradetix.ConfigurationWeb.Controls
{
    using System;
    using System.Windows.Data;

    /// <summary>Value converter to convert a value to a string cursor text with time inside.</summary>
    public class ChartCursorTimeConverter : IValueConverter
    {
        /// <summary>Converts a chart value to a text with time.</summary>
        /// <param name="value">The value to be converted.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to be used.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only int sample counts get a time text; any other value, including null, is returned
            // unchanged.
            if (value is int)
            {
                // Same forty-samples-per-second scale as the axis labels, but without fixed
                // decimals. For example, 100 gives "2.5s", 80 gives "2s" and 3 gives "0.075s".
                return string.Format("{0}s", ((int)value) / 40.0);
            }
            else
            {
                return value;
            }
        }

        /// <summary>Converts the input value back.</summary>
        /// <param name="value">The value to be converted.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to be used.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Cursor text is display-only, so the value is passed back as it is.
            return value;
        }
    }
}
