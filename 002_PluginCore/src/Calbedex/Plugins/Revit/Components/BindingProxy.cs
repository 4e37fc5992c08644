using System.Windows;

namespace Calbedex.Plugins.Revit.Components
{
	/// <summary>
	/// Freezable objects inherit the data context even outside the visual tree, which lets XAML
	/// resources bind through Data.
	/// </summary>
	public class BindingProxy : Freezable
	{
		#region Overrides of Freezable

		protected override Freezable CreateInstanceCore()
		{
			// Freezable requires this override to clone the proxy.
			return new BindingProxy();
		}

		#endregion

		#region Data

		public object Data
		{
			get => GetValue(DataProperty);
			set => SetValue(DataProperty, value);
		}

		// Using a DependencyProperty as the backing store for Data.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty DataProperty =
			DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

		#endregion
	}
}
