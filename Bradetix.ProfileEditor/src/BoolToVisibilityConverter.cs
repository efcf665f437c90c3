/*
 * Maps a bool to Visible or Collapsed for data binding, and maps back, ignoring the target type,
 * parameter and culture.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace Bradetix.ProfileEditor
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This unboxes directly, so a null or non-bool value throws.
            return ((bool)value) ? Visibility.Visible : Visibility.Collapsed;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((Visibility)value == Visibility.Visible);
        }
    }
}
