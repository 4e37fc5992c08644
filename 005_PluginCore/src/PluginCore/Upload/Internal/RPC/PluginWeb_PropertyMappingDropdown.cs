/*
 * Holds one property's dropdown state: master identifier, current value, selected value, entry
 * list and a custom-value flag.
 */
using System.Collections.Generic;

namespace PluginCore.Upload.Internal.RPC
{
    internal class PluginWeb_PropertyMappingDropdown
    {
        public int PropertyMasterID;
        public string PropertyValue;
        public string SelectedValue;
        public bool AllowCustomValue;
        public List<string> Entries;

        /// <summary>
        /// Fills four fields and returns this same instance for chaining, leaving AllowCustomValue
        /// unchanged and storing entries by reference.
        /// </summary>
        public PluginWeb_PropertyMappingDropdown SetValue(int id, string propertyValue, List<string> entries,
            string selectedValue = null)
        {
            PropertyMasterID = id;
            PropertyValue = propertyValue;
            Entries = entries;
            SelectedValue = selectedValue;
            return this;
        }
    }
}
