/*
 * Holds any object in a Data dependency property on a Freezable, so it can be declared as a WPF
 * resource and bound to.
 */
using System.Windows;

namespace Calbedex.Plugins.Revit.Components
{
    public class BindingProxy : Freezable
    {
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register(nameof(Data), typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        /// <summary>
        /// Freezable requires this override so WPF can create new instances when it clones the
        /// object.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data { get => GetValue(DataProperty); set => SetValue(DataProperty, value); }
    }
}
