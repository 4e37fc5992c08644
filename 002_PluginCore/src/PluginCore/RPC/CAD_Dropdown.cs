/*
 * Models a dropdown for RPC: its list of entries, the entry and key currently selected, the
 * original key, and a text value. No code here keeps these members consistent with each other.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class CAD_Dropdown
    {
        /// <summary>
        /// The setter writes this.value because the bare name value refers to the setter's
        /// parameter.
        /// </summary>
        private string value;
        public string Value { get => value; set => this.value = value; }

        private int? selectedKey;
        public int? SelectedKey { get => selectedKey; set => selectedKey = value; }

        /// <summary>
        /// OriginalKey is stored apart from SelectedKey, and nothing here compares them.
        /// </summary>
        private int? originalKey;
        public int? OriginalKey { get => originalKey; set => originalKey = value; }

        private CAD_DropdownEntry selectedEntry;
        public CAD_DropdownEntry SelectedEntry { get => selectedEntry; set => selectedEntry = value; }

        private List<CAD_DropdownEntry> entries;
        public List<CAD_DropdownEntry> Entries { get => entries; set => entries = value; }
    }
}
