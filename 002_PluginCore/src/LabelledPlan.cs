internal sealed class LabelledPlan : ElementTypeName
{
    public LabelledPlan(string filePath) : base(filePath)
    {
    }

    public override string GetElementName()
    {
        return StringResolver.Decode(344094051);
    }

    public override string GetRootName()
    {
        return StringResolver.Decode(344094103);
    }
}
