public sealed class IndexedElement : ProjectItem
{
    private int index;

    public IndexedElement(string name, int index)
        : base(name)
    {
        this.index = index;
    }

    public override string GetElementName()
    {
        return ResourceDecoder.GetString(1125803543);
    }

    public override string GetRootName()
    {
        return ResourceDecoder.GetString(1125803544);
    }

    public override System.Xml.Linq.XElement ToXml(Vector3D origin)
    {
        System.Xml.Linq.XElement xElement = base.ToXml(origin);
        xElement.SetAttributeValue(ResourceDecoder.GetString(1125801993), index);
        return xElement;
    }
}
