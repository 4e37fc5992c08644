internal sealed partial class NameListProvider : LineSegment
{
    /// <summary>
    /// Takes the parsed segment's fields as its own.
    /// </summary>
    public NameListProvider(LineSegment segment) : base(segment.Label, segment.Position, segment.IsLocked, segment.StartPoint, segment.EndPoint, segment.Order)
    {
    }

    public override string GetTypeName() => ResourceDecoder.GetString(1125820104);

    public static NameListProvider CreateFromArray(string[] a)
    {
        // The array is passed through Parse before construction.
        return new NameListProvider(LineSegment.Parse(a));
    }
}
