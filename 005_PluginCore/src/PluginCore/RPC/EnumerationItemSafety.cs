/*
 * Holds a key and value with a SeverityEnum level and a non-nullable ParentID that defaults to 0.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class EnumerationItemSafety
    {
        public string Key { get; set; }

        public string Value { get; set; }

        public SeverityEnum SeverityLevel { get; set; }

        public int ParentID { get; set; }
    }
}
