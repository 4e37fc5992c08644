internal sealed partial class ArgumentSet : LineSegment
{
    /// <summary>
    /// Takes the parsed segment's fields as its own.
    /// </summary>
    public ArgumentSet(LineSegment segment) : base(segment.Label, segment.Position, segment.IsLocked, segment.StartPoint, segment.EndPoint, segment.Order)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetTypeName()
    {
        // The name is resolved through StringResolver.Decode from a fixed key.
        return StringResolver.Decode(344110140);
    }

    /// <summary>
    /// Hands the raw args to LineSegment.Parse and copies the parsed segment's fields into a new
    /// instance.
    /// </summary>
    public static ArgumentSet FromArgs(string[] args)
    {
        return new ArgumentSet(LineSegment.Parse(args));
    }
}
