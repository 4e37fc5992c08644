/*
 * Pairs a property's value with its view definition and the enumeration item chosen for it. All
 * three references start null and are set independently.
 */
using System.Runtime.InteropServices;


namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class Property
    {
        /// <summary>
        /// Because the field is named value, the accessors below must write this.value. Without it
        /// the setter would assign its own implicit parameter to itself.
        /// </summary>
        private PropertyValue value;

        public PropertyValue Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        private ViewPropertyDefinition definition;

        public ViewPropertyDefinition Definition
        {
            get { return definition; }
            set { definition = value; }
        }

        private EnumerationItem selectedEnumerationItem;

        public EnumerationItem SelectedEnumerationItem
        {
            get { return selectedEnumerationItem; }
            set { selectedEnumerationItem = value; }
        }
    }
}
