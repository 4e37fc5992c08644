internal sealed partial class StringList : LineSegment
{
    /// <summary>
    /// Takes the parsed segment's fields as its own.
    /// </summary>
    public StringList(LineSegment segment) : base(segment.Label, segment.Position, segment.IsLocked, segment.StartPoint, segment.EndPoint, segment.Order)
    {
    }

    /// <summary>
    /// Returns the fixed name "Root" whatever the segment's fields.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override string GetTypeName()
    {
        return "Root";
    }

    /// <summary>
    /// Parses the array with LineSegment.Parse, then copies the parsed segment's label, position,
    /// lock flag, end points and order into a new StringList.
    /// </summary>
    public static StringList FromArray(string[] p0)
    {
        string[] path = p0;

        return new StringList(LineSegment.Parse(path));
    }
}
