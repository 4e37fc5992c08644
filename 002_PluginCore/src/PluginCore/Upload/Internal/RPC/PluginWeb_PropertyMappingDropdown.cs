/*
 * Dropdown state for mapping one property: its master ID, current value, selected value, entry
 * list and custom-value flag.
 */
using PluginCore.RPC;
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
        /// Returns this for chaining. AllowCustomValue is left unchanged, and the entries list is
        /// stored as the reference passed in.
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
