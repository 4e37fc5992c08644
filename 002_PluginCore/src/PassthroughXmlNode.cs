/// <summary>
/// A HashedFileElement built from a file path, whose node name is produced by StringResolver.Decode
/// of a fixed constant.
/// </summary>
internal sealed class PassthroughXmlNode : HashedFileElement
{
    public PassthroughXmlNode(string filePath) : base(filePath)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetNodeName()
    {
        return StringResolver.Decode(344142278);
    }
}
