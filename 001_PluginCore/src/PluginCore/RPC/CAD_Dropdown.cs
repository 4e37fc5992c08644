/*
 * Holds the state of one dropdown: its list of entries, the selected key and entry, the original
 * key and a text value. None of these are linked. Setting SelectedKey does not change
 * SelectedEntry, Value or Entries, so callers have to keep them in step.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class CAD_Dropdown
    {
        private string _value;

        private int? _selectedKey;

        /// <summary>
        /// Stays null when no key has been recorded.
        /// </summary>
        private int? _originalKey;

        private CAD_DropdownEntry _selectedEntry;

        private List<CAD_DropdownEntry> _entries;

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public int? SelectedKey
        {
            get { return _selectedKey; }
            set { _selectedKey = value; }
        }

        public int? OriginalKey
        {
            get { return _originalKey; }
            set { _originalKey = value; }
        }

        public CAD_DropdownEntry SelectedEntry
        {
            get { return _selectedEntry; }
            set { _selectedEntry = value; }
        }

        public List<CAD_DropdownEntry> Entries
        {
            get { return _entries; }
            set { _entries = value; }
        }
    }
}
