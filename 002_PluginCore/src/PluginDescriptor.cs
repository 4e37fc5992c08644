/*
 * File node for a path whose tag and node names come from fixed encoded strings, which
 * StringResolver resolves on every call.
 */
using PluginCore;
using PluginCore.Upload;
using PluginCore.Upload.RPC.Models;

public sealed class PluginDescriptor : FileNode
{
    public PluginDescriptor(string filePath) : base(filePath)
    {
    }

    public override string GetTagName()
    {
        return StringResolver.Decode(344093577);
    }

    public override string GetNodeName()
    {
        return StringResolver.Decode(344093607);
    }
}
