/*
 * Models a selection list as plain data: a dropdown holds its entries and its current choice, and
 * each entry carries a nullable key with display text. The choice is stored twice, as SelectedKey
 * and as SelectedEntry, and nothing here keeps the two in step.
 */
using System.Collections.Generic;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CAD_Dropdown
    {
        private string _Value;
        public string Value { get => _Value; set => _Value = value; }
        /// <summary>
        /// Compare with OriginalKey to see whether the choice changed; for example, 5 against 5 is
        /// unchanged, 7 against 5 is changed, and null against 5 means the choice was cleared.
        /// </summary>
        private int? _SelectedKey;
        public int? SelectedKey { get => _SelectedKey; set => _SelectedKey = value; }
        private int? _OriginalKey;
        public int? OriginalKey { get => _OriginalKey; set => _OriginalKey = value; }
        private CAD_DropdownEntry _SelectedEntry;
        public CAD_DropdownEntry SelectedEntry { get => _SelectedEntry; set => _SelectedEntry = value; }
        private List<CAD_DropdownEntry> _Entries;
        public List<CAD_DropdownEntry> Entries { get => _Entries; set => _Entries = value; }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class CAD_DropdownEntry
    {
        /// <summary>
        /// Nullable, so an entry can stand for an empty choice; Id is a separate string, not
        /// derived from Key.
        /// </summary>
        private int? _Key;
        public int? Key { get => _Key; set => _Key = value; }
        private string _DisplayValue;
        public string DisplayValue { get => _DisplayValue; set => _DisplayValue = value; }
        private string _Details;
        public string Details { get => _Details; set => _Details = value; }
        private string _Id;
        public string Id { get => _Id; set => _Id = value; }
    }
}
