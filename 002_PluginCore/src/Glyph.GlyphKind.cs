public sealed partial class Glyph
{
    /// <summary>
    /// How a text is placed about its position: from it (Left, also read as baseline), centred on
    /// it (Center, also read as hiddenvertical) or ending at it (Right); the number is what the
    /// text's XML and string forms carry. Opaque and Clip are the fill modes of a styled shape.
    /// </summary>
    public enum GlyphKind
    {
        Left = 0,
        baseline = Left,
        Center = 1,
        hiddenvertical = Center,
        Right = 2,
        Opaque = 3,
        Clip = 4
    }
}
