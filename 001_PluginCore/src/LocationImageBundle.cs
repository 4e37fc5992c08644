using System.Collections.Generic;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class LocationImageBundle
{
    public PluginCore.RPC.PostLocationImage Image;
    public List<PluginCore.RPC.KeyValueStringString> Attributes;
}
