/*
 * Holds one dropdown entry for RPC: a nullable integer Key, a string Id, the text to show and
 * extra details, all set without checks.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class CAD_DropdownEntry
    {
        private int? key;
        public int? Key { get => key; set => key = value; }

        private string displayValue;
        public string DisplayValue { get => displayValue; set => displayValue = value; }

        private string details;
        public string Details { get => details; set => details = value; }

        private string id;
        public string Id { get => id; set => id = value; }
    }
}
