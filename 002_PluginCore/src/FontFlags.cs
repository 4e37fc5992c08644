using System;

/// <summary>
/// How a font is loaded: the style simulations applied to its glyphs (Bold, Italic), the values
/// of WPF's StyleSimulations that GlyphFont hands them on as. The font engines set them from a
/// glyph's IsLocked and IsHidden, the flags that their CreateSignature takes as italic and bold,
/// so Locked and Hidden are the same simulations under the names those callers use.
/// </summary>
[Flags]
public enum FontFlags
{
    None = 0,
    Bold = 1,
    Italic = 2,
    Locked = Italic,
    Hidden = Bold
}
