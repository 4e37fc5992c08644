/// <summary>
/// Element type that passes its file path to the base and reports two fixed decoded names.
/// </summary>
internal sealed class LabelledPlan : ElementTypeName
{
    public LabelledPlan(string filePath) : base(filePath)
    {
    }

    public override string GetTagName()
    {
        return StringResolver.Decode(344094051);
    }

    public override string GetNodeName()
    {
        return StringResolver.Decode(344094103);
    }
}
