/*
 * Holds one arbitrary object in the Data dependency property; being a Freezable, an instance can
 * be declared as a WPF resource and have Data set through a binding.
 */
using System.Windows;

namespace Calbedex.Plugins.Revit.Components
{
    public class BindingProxy : Freezable
    {
        #region Overrides of Freezable

        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion

        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
    }
}
