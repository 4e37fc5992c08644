/*
 * Freezable holding one object in its Data dependency property, which can be bound like any
 * dependency property; CreateInstanceCore lets WPF create fresh copies.
 */
using System.Windows;

namespace Calbedex.Plugins.Revit.Components {
	public class BindingProxy : Freezable {
		#region Overrides of Freezable
		protected override Freezable CreateInstanceCore() {
			return new BindingProxy();
		}
		#endregion

		public static readonly DependencyProperty DataProperty =
			DependencyProperty.Register(ResourceStrings.Get(445998851), typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

		public object Data {
			get { return GetValue(DataProperty); }
			set { SetValue(DataProperty, value); }
		}
	}
}
