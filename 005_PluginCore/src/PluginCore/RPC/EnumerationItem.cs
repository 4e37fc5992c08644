/*
 * Holds a key, a value and a description string, plus an ExtraObjectID that is null when absent.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class EnumerationItem
    {
        public int? ExtraObjectID { get; set; }

        public string Key { get; set; }

        public string Value { get; set; }

        public string Description { get; set; }
    }
}
