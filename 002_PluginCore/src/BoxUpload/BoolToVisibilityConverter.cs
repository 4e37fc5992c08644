/*
 * Converts a bool to a WPF Visibility for data binding: true gives Visible and false gives
 * Collapsed, and Invert flips the input before it is tested.
 */
namespace BoxUpload
{
	internal sealed partial class BoolToVisibilityConverter : System.Windows.Data.IValueConverter
	{
		private bool invert;
		public bool Invert
		{
			get
			{
				return invert;
			}
			set
			{
				if (invert == value)
				{
					return;
				}
				invert = value;
			}
		}
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A null input returns null rather than a Visibility. Any other input must be a bool,
			// or the casts below throw InvalidCastException.
			if (value == null)
			{
				return null;
			}
			if (Invert)
			{
				// For example, with Invert set, true becomes false here and the method returns
				// Collapsed.
				value = !(bool)value;
			}
			if ((bool)value)
			{
				return System.Windows.Visibility.Visible;
			}
			return System.Windows.Visibility.Collapsed;
		}
		/// <summary>
		/// The reverse of Convert: Visible gives true, any other Visibility false, Invert flipping it.
		/// </summary>
		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (!(value is System.Windows.Visibility))
			{
				return null;
			}
			bool visible = (System.Windows.Visibility)value == System.Windows.Visibility.Visible;
			return Invert ? !visible : visible;
		}
	}
}
