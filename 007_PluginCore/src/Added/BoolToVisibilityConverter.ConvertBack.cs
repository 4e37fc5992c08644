using System;
using System.Globalization;
using System.Windows;

namespace PririLor.Ui
{
    /// <summary>
    /// The missing half of the partial converter: the reverse of Convert.
    /// </summary>
    internal sealed partial class BoolToVisibilityConverter
    {
        /// <summary>
        /// Visible gives true and any other Visibility false, flipped when inverted; a value that is
        /// not a Visibility gives null, as Convert does for null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Visibility))
            {
                return null;
            }
            bool visible = (Visibility)value == Visibility.Visible;
            return IsInverted ? !visible : visible;
        }
    }
}
