/*
 * Models a dropdown with its entries, its selected entry, its selected and original keys, and a
 * text value.
 */
using System.Collections.Generic;

namespace PluginCore.RPC
{
    public class CAD_Dropdown
    {
        public string Value { get; set; }
        public int? SelectedKey { get; set; }
        public int? OriginalKey { get; set; }
        public CAD_DropdownEntry SelectedEntry { get; set; }
        public List<CAD_DropdownEntry> Entries { get; set; }
    }
}
