/*
 * Maps a boolean binding value to Visible for true and Collapsed for false, flipping it first when
 * IsInverted is set, and passes a null value through as null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PririLor.Ui
{
    internal sealed partial class BoolToVisibilityConverter : IValueConverter
    {
        bool _IsInverted;
        public bool IsInverted
        {
            get { return _IsInverted; }
            set
            {
                if (_IsInverted == value)
                {
                    return;
                }
                _IsInverted = value;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            // Inversion happens before the mapping, so with IsInverted true a true input yields
            // Collapsed. Any non-bool input makes the cast throw InvalidCastException.
            if (IsInverted)
            {
                value = !(bool)value;
            }
            if ((bool)value)
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }
    }
}
