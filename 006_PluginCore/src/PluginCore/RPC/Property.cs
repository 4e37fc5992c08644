/*
 * Groups three references, a PropertyValue, a ViewPropertyDefinition and a selected
 * EnumerationItem, with no link enforced between them. Each starts as null, and each setter stores
 * the given reference as is.
 */
using System.Runtime.InteropServices;



namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class Property
    {
        private PropertyValue propertyValue;

        private ViewPropertyDefinition definition;

        /// <summary>
        /// Stays null unless assigned. Nothing here checks that it matches Definition or Value.
        /// </summary>
        private EnumerationItem selectedEnumerationItem;

        public PropertyValue Value
        {
            get
            {
                return propertyValue;
            }
            set
            {
                propertyValue = value;
            }
        }

        public ViewPropertyDefinition Definition
        {
            get
            {
                return definition;
            }
            set
            {
                definition = value;
            }
        }

        public EnumerationItem SelectedEnumerationItem
        {
            get
            {
                return selectedEnumerationItem;
            }
            set
            {
                selectedEnumerationItem = value;
            }
        }
    }
}
