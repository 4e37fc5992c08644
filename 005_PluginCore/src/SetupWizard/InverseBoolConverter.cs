using System;
using System.Globalization;
using System.Windows.Data;

namespace SetupWizard
{
    internal sealed class InverseBoolConverter : IValueConverter
    {
        /// <summary>
        /// Maps a boolean to its inverse.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Throws if value is null or not a bool; bind it only to non-null booleans.
            return !(bool)value;
        }

        /// <summary>
        /// Maps a boolean back to its inverse.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Inverting is its own reverse, so the round trip gives back the original value.
            return !(bool)value;
        }
    }
}
