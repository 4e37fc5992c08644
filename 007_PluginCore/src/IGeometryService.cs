/*
 * A contract for querying a font's kind, style and height, and for glyph metrics, outlines,
 * contours, kerning and character mappings, most of them addressed by glyph index.
 */
using System.Collections.Generic;

public interface IGeometryService
{
    FontKind GetKindCode();
    bool IsBold();
    bool IsItalic();
    double GetHeight();
    double GetAdvanceWidth(uint glyphIndex);
    Bounds2D GetGlyphOutline(uint glyphIndex);
    char GetCharacter(uint glyphIndex);
    uint GetGlyphIndex(char character);
    double GetKerning(uint leftGlyphIndex, uint rightGlyphIndex);
    double GetBlackBoxBottom(uint glyphIndex);
    /// <summary>
    /// Each inner list is one run of points, and the outer list holds all of a glyph's runs.
    /// </summary>
    List<List<Vector2D2>> GetGlyphContours(uint glyphIndex);
    bool TryGetName(CharacterSource source, out string name);
    bool TryGetName(string key, out string name);
    /// <summary>
    /// The caller supplies the array that receives the glyph data.
    /// </summary>
    void FillGlyphData(uint glyphIndex, int[] data);
    uint GetUnsupportedValue(uint glyphIndex);
}
