internal sealed partial class TitledPlan : LineSegment
{
    public override string GetTypeName()
    {
        return StringResolver.Decode(344109922);
    }

    public static TitledPlan FromParts(string[] parts)
    {
        return new TitledPlan(LineSegment.Parse(parts));
    }
}
