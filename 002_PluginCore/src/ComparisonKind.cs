/// <summary>
/// The rule that decides from a winding number whether a point is filled (Odd, NonZero, Positive,
/// Negative, AbsGeqTwo, in the order of VertexGeometry.TestCategory: the even-odd rule is the
/// default that the drawing's regions are filled by), and the two kinds of font header (Outline,
/// Horizontal).
/// </summary>
public enum ComparisonKind
{
    Odd,
    NonZero,
    Positive,
    Negative,
    AbsGeqTwo,
    Outline,
    Horizontal
}
