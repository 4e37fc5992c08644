/*
 * Groups one property's value with its definition and the enumeration item selected for it, as
 * three independent references that start null and are set separately; nothing here keeps them
 * consistent with each other.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class Property
    {
        //--> Request properties
        private PropertyValue _propertyValue;
        private ViewPropertyDefinition _definition;
        private EnumerationItem _selectedEnumerationItem;
        public PropertyValue Value { get { return _propertyValue; } set { _propertyValue = value; } }
        public ViewPropertyDefinition Definition { get { return _definition; } set { _definition = value; } }
        public EnumerationItem SelectedEnumerationItem { get { return _selectedEnumerationItem; } set { _selectedEnumerationItem = value; } }
        //<-- Request properties
    }
}
