/*
 * A Freezable that carries one object in its Data dependency property. Freezable objects placed in
 * resources can receive bindings, so XAML that sits outside the visual tree can bind through Data.
 */
using System.Windows;

namespace Calbedex.Plugins.Revit.Components
{
    public class BindingProxy : Freezable
    {
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(object),
            typeof(BindingProxy), new UIPropertyMetadata(null));

        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get
            {
                return GetValue(DataProperty);
            }
            set
            {
                SetValue(DataProperty, value);
            }
        }
    }
}
