using System;

/// <summary>
/// How a font is loaded: the style simulations applied to its glyphs (Bold, Italic) and the
/// state of the text that uses it (Locked, Hidden).
/// </summary>
[Flags]
public enum FontFlags
{
    None = 0,
    Bold = 1,
    Italic = 2,
    Locked = 4,
    Hidden = 8
}
