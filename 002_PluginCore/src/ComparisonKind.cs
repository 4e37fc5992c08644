/// <summary>
/// The rule that decides from a winding number whether a point is filled (Odd, NonZero, Positive,
/// Negative, AbsGeqTwo), and the two kinds of font header (Outline, Horizontal).
/// </summary>
public enum ComparisonKind
{
    Positive,
    Negative,
    NonZero,
    Odd,
    AbsGeqTwo,
    Outline,
    Horizontal
}
