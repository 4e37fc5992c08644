using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using System.Windows.Controls;

namespace App.Bim.Properties
{
    public sealed class VisibilityToGridLengthConverter : System.Windows.Data.IValueConverter
    {

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is System.Windows.Visibility) || (System.Windows.Visibility)value != System.Windows.Visibility.Visible || !(parameter is string))
            {
                return new System.Windows.GridLength(0);
            }
            string text = parameter as string;
            if (text.Equals("Auto")) return new System.Windows.GridLength(0, System.Windows.GridUnitType.Auto);
            if (text.Equals("*")) return new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
            if (text.EndsWith("*")) return new System.Windows.GridLength(double.Parse(text.Substring(0, text.Length - 1)), System.Windows.GridUnitType.Star);
            return new System.Windows.GridLength(double.Parse(text));
        }
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
