using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// This class is similar to the PropertyValue, however it also has a definition and selected enumeration item
    /// </summary>
    [ComVisible(false)]
    public class Property
    {
        /// <summary>
        /// All three parts start as null, and the empty constructor sets none of them, so callers
        /// must null-check Definition and SelectedEnumerationItem before use.
        /// </summary>
        private PropertyValue _value;
        private ViewPropertyDefinition _definition;
        private EnumerationItem _selectedEnumerationItem;

        /// <summary>
        /// This is the property value object
        /// </summary>
        public PropertyValue Value { get { return _value; } set { _value = value; } }
        /// <summary>
        /// This is the definition for the property.
        /// </summary>
        public ViewPropertyDefinition Definition { get { return _definition; } set { _definition = value; } }
        /// <summary>
        /// This will have the enumeration item, if a enumeration is selected
        /// </summary>
        public EnumerationItem SelectedEnumerationItem { get { return _selectedEnumerationItem; } set { _selectedEnumerationItem = value; } }

        /// <summary>
        /// The explicit parameterless constructor keeps the class constructible by serializers and
        /// object initializers if other constructors are added later.
        /// </summary>
        public Property()
        {
        }
    };
}
