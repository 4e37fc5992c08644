/*
 * A WPF Freezable that stores any object in the Data dependency property; as a Freezable it can
 * sit in a resource dictionary and pass a bound value to elements outside the visual tree.
 */
using System.Windows;

namespace Calbedex.Plugins.Revit.Components
{
    public class BindingProxy : Freezable
    {
        #region Overrides of Freezable

        /// <summary>
        /// Freezable requires this override so that copies can be created as new BindingProxy
        /// instances.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion

        public static readonly DependencyProperty DataProperty = 
        DependencyProperty.Register("Data", typeof(object), 
                                    typeof(BindingProxy), 
                                    new UIPropertyMetadata(null));

        public object Data
        {
            get { return (object)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

    }
}
