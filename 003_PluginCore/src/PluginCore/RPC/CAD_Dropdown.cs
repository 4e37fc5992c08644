using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// Represents a dropdown.
    /// </summary>
    [ComVisible(false)]
    public class CAD_Dropdown
    {
        /// <summary>
        /// Key fields are nullable, so null means nothing chosen. Keep them distinct from a real
        /// key of 0.
        /// </summary>
        string _Value;
        int? _SelectedKey;
        int? _OriginalKey;
        CAD_DropdownEntry _SelectedEntry;
        List<CAD_DropdownEntry> _Entries;

        /// <summary>
        /// Defines the dropdown value.
        /// </summary>
        public string Value { get { return _Value; } set { _Value = value; } }

        /// <summary>
        /// Defines the dropdown selected value.
        /// </summary>
        public int? SelectedKey { get { return _SelectedKey; } set { _SelectedKey = value; } }

        /// <summary>
        /// OriginalKey sits beside SelectedKey, so the two can be compared to see whether the
        /// choice was changed.
        /// </summary>
        public int? OriginalKey { get { return _OriginalKey; } set { _OriginalKey = value; } }

        /// <summary>
        /// Represents the entry for the selected dropdown value.
        /// </summary>
        public CAD_DropdownEntry SelectedEntry { get { return _SelectedEntry; } set { _SelectedEntry = value; } }

        /// <summary>
        /// Represents the entire items of the dropdown.
        /// </summary>
        public List<CAD_DropdownEntry> Entries { get { return _Entries; } set { _Entries = value; } }
    }
}
