/*
 * Hashed file element with a fixed resolved node name, whose XML output comes entirely from the
 * HashedFileElement base.
 */
using System.Xml.Linq;
using PluginCore.Upload;
using PluginCore.Upload.RPC.Models;

internal sealed class XmlElementProvider : HashedFileElement
{
    public XmlElementProvider(string filePath) : base(filePath)
    {
    }

    public override string GetNodeName()
    {
        return StringResolver.Decode(344075037);
    }

    public override XElement ToXElement()
    {
        return base.ToXElement();
    }
}
