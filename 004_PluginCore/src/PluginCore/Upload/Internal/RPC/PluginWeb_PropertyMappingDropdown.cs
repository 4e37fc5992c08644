/*
 * Holds the dropdown state for one property mapping entry, filled through a chainable SetValue.
 */
using System.Collections.Generic;

namespace PluginCore.Upload.Internal.RPC
{
    class PluginWeb_PropertyMappingDropdown
    {
        public int PropertyMasterID;
        public string PropertyValue;
        public string SelectedValue;
        public bool AllowCustomValue;
        public List<string> Entries;

        /// <summary>
        /// Returns this so calls can be chained; AllowCustomValue is left untouched, and
        /// SelectedValue becomes null when it is omitted.
        /// </summary>
        public PluginWeb_PropertyMappingDropdown SetValue(int id, string propertyValue, List<string> entries, string selectedValue = null)
        {
            PropertyMasterID = id;
            PropertyValue = propertyValue;
            Entries = entries;
            SelectedValue = selectedValue;
            return this;
        }
    }
}
