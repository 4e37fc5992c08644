/*
 * Turns a boolean binding value into Visible or Collapsed, flipping it first when Inverted is set,
 * and ignores conversion back to the source by returning Binding.DoNothing.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace SetupWizard
{
    internal sealed class BoolToVisibilityConverter : IValueConverter
    {
        private bool _inverted;
        public bool Inverted
        {
            get { return _inverted; }
            set
            {
                if (_inverted == value)
                    return;
                _inverted = value;
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value returns null rather than a Visibility, so the unboxing casts below
            // never see null.
            if (value == null)
                return null;

            if (Inverted)
                value = !(bool)value;

            if ((bool)value)
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
