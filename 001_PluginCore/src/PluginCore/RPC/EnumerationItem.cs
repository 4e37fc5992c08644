/*
 * One key/value entry with a description and an optional extra-object ID.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class EnumerationItem
{
    public int? ExtraObjectID { get; set; }

    public string Key { get; set; }

    public string Value { get; set; }

    public string Description { get; set; }
}
