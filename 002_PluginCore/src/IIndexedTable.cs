using System.Collections.Generic;

public interface IIndexedTable
{
    ComparisonKind ReadHeader();
    bool IsValid();
    bool IsEmpty();
    double GetTotal();
    /// <summary>
    /// Indexes are unsigned, so negative positions cannot be passed.
    /// </summary>
    double GetValue(uint index);
    Bounds2D GetNode(uint index);
    char GetChar(uint index);
    uint GetIndex(char character);
    double GetDistance(uint first, uint second);
    double GetWeight(uint index);
    List<List<Double2>> GetRows(uint index);
    /// <summary>
    /// Try pattern: returns false and leaves result unusable when nothing resolves.
    /// </summary>
    bool TryResolve(Glyph glyph, out string result);
    bool TryResolve(string name, out string result);
    void SetValues(uint index, int[] values);
    uint GetParent(uint index);
}
