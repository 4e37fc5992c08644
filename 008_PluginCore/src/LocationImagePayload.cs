/*
 * Pairs a PostLocationImage with a list of string key/value properties; hidden from COM.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PluginCore.RPC;

[ComVisible(false)]
public sealed class LocationImagePayload
{
    public PostLocationImage Location;
    public List<KeyValueStringString> Properties;
}
