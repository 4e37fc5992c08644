/*
 * Supplies a results page and two WPF binding converters: one turns a Visibility into a grid row
 * or column size picked by the converter parameter, and the other negates a boolean in both
 * directions.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BoxUpload
{
    public sealed partial class ResultsPage : Page
    {
        public ResultsPage() => InitializeComponent();
    }

    public sealed partial class VisibilityToGridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A hidden or collapsed element, or a missing or non-string parameter, gives a
            // zero-pixel size.
            if (!(value is Visibility) || (Visibility)value != Visibility.Visible || !(parameter is string))
                return new GridLength(0.0);
            string key = parameter as string;
            if (key.Equals(StringResolver.Decode(344088437)))
            {
                return new GridLength(0.0, GridUnitType.Auto);
            }
            if (key.Equals(StringResolver.Decode(344088418)))
            {
                return new GridLength(1.0, GridUnitType.Star);
            }
            // Checked after the exact match, so the bare key never reaches this parse; the final
            // character is dropped and the rest becomes the star weight.
            if (key.EndsWith(StringResolver.Decode(344088418)))
            {
                return new GridLength(double.Parse(key.Substring(0, key.Length - 1)), GridUnitType.Star);
            }
            // Any other parameter is parsed in the current culture as pixels, so "40" gives a
            // 40-pixel size; unparseable text throws FormatException.
            return new GridLength(double.Parse(key));
        }

        /// <summary>
        /// The reverse of Convert: a zero-sized row or column is Collapsed, any other Visible.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is GridLength length && length.IsAbsolute && length.Value == 0.0 ? Visibility.Collapsed : Visibility.Visible;
        }
    }

    internal sealed class InverseBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Unboxing expects a bool, so null or any other type throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;
    }
}
