/*
 * Read contract over building data: current view, loaded and read-only state, tolerance, and
 * lookups by unsigned index for values, headers, characters, scales, distances and contour rows.
 */
using System.Collections.Generic;

public interface IBuildingData
{
    DocumentView GetCurrentView();
    bool IsLoaded();
    bool IsReadOnly();
    double GetTolerance();
    double GetValueAt(uint index);
    RowHeader GetHeaderAt(uint index);
    char GetCharAt(uint index);
    uint GetIndexOf(char value);
    double GetDistance(uint from, uint to);
    double GetScaleAt(uint index);
    List<List<Contour>> GetRows(uint index);
    /// <summary>
    /// Both TryResolve overloads return a bool and yield the resolved string through the out
    /// parameter.
    /// </summary>
    bool TryResolve(ObjectReference reference, out string value);
    bool TryResolve(string key, out string value);
    void FillIndices(uint index, int[] indices);
    uint GetNext(uint index);
}
