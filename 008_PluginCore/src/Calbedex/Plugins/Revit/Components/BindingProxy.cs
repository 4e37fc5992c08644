using System.Windows;

namespace Calbedex.Plugins.Revit.Components
{
    /// <summary>
    /// Freezable proxy that carries a bound data object to elements outside the visual tree.
    /// </summary>
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Freezable requires this override to create copies of the proxy.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get { return (object)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        /// <summary>
        /// Being a Freezable, the proxy inherits the data context even when placed in resources,
        /// which lets bindings reach it from outside the visual tree.
        /// </summary>
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy),
            new UIPropertyMetadata(null));
    }
}
