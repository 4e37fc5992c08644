using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// A property of an element with its value and definition.
    /// </summary>
    [ComVisible(false)]
    public class Property
    {
        /// <summary>
        /// Get or Set the Value of Property.
        /// </summary>
        public PropertyValue Value
        {
            // Null unless assigned; no default value object is created.
            get;
            set;
        }

        /// <summary>
        /// Get or Set the definition of the property.
        /// </summary>
        public ViewPropertyDefinition Definition
        {
            // Describes how Value is to be read; both are set independently and nothing here ties
            // them together.
            get;
            set;
        }

        /// <summary>
        /// Get or Set the SelectedEnumerationItem of the property (should only be defined if the type of the property is Enumeration)
        /// </summary>
        public EnumerationItem SelectedEnumerationItem
        {
            // Nothing here enforces the enumeration-only rule; callers must leave this null for
            // other property types.
            get;
            set;
        }
    }
}
