/*
 * Holds one arbitrary value in the Data dependency property of a Freezable, so bindings can set it
 * and read it back through the proxy object.
 */
using System.Windows;

namespace Calbedex.Plugins.Revit.Components
{
    public class BindingProxy : Freezable
    {
        #region Overrides of Freezable

        /// <summary>
        /// Freezable calls this when making copies, and Data starts null per the metadata default.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion

        #region Public Properties

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        #endregion
    }
}
