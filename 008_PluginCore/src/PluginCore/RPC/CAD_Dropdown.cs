/*
 * Holds one dropdown's state: its entry list, a text value, the selected entry and two nullable
 * keys.
 */
using System.Collections.Generic;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CAD_Dropdown
    {
        private string _Value;
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        /// <summary>
        /// SelectedKey, OriginalKey and SelectedEntry are stored independently, so changing one
        /// does not update the others; callers must keep them consistent with Entries.
        /// </summary>
        private int? _SelectedKey;
        public int? SelectedKey
        {
            get { return _SelectedKey; }
            set { _SelectedKey = value; }
        }

        private int? _OriginalKey;
        public int? OriginalKey
        {
            get { return _OriginalKey; }
            set { _OriginalKey = value; }
        }

        private CAD_DropdownEntry _SelectedEntry;
        public CAD_DropdownEntry SelectedEntry
        {
            get { return _SelectedEntry; }
            set { _SelectedEntry = value; }
        }

        private List<CAD_DropdownEntry> _Entries;
        public List<CAD_DropdownEntry> Entries
        {
            get { return _Entries; }
            set { _Entries = value; }
        }
    }
}
