/*
 * One key/value entry carrying a severity level and a required integer ParentID.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class EnumerationItemSafety
{
    public string Key { get; set; }

    public string Value { get; set; }

    public SeverityEnum SeverityLevel { get; set; }

    public int ParentID { get; set; }
}
