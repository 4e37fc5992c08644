internal sealed partial class TitledPlan : LineSegment
{
    /// <summary>
    /// Takes the parsed segment's fields as its own.
    /// </summary>
    public TitledPlan(LineSegment segment) : base(segment.Label, segment.Position, segment.IsLocked, segment.StartPoint, segment.EndPoint, segment.Order)
    {
    }

    public override string GetTypeName()
    {
        return StringResolver.Decode(344109922);
    }

    public static TitledPlan FromParts(string[] parts)
    {
        return new TitledPlan(LineSegment.Parse(parts));
    }
}
