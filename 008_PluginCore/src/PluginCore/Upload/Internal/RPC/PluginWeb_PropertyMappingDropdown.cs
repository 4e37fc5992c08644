/*
 * Dropdown state for mapping a property value: a master ID, the current value, the choice entries,
 * the selected entry and a custom-value flag.
 */
namespace PluginCore.Upload.Internal.RPC
{
    using System.Collections.Generic;
    
    internal class PluginWeb_PropertyMappingDropdown
    {
        public int PropertyMasterID;
        public string PropertyValue;
        public string SelectedValue = null;
        public bool AllowCustomValue;
        public List<string> Entries;

        /// <summary>
        /// Overwrites ID, value, entries and selection but leaves AllowCustomValue unchanged, and
        /// returns this so the call can be chained after construction; omitting selectedValue
        /// resets the selection to null.
        /// </summary>
        public PluginWeb_PropertyMappingDropdown SetValue(int id, string propertyValue, List<string> entries, string selectedValue = null)
        {
            this.PropertyMasterID = id;
            this.PropertyValue = propertyValue;
            this.Entries = entries;
            this.SelectedValue = selectedValue;
            return this;
        }
    }
}
