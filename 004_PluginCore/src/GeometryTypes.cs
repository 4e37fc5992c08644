/*
 * Declares plain geometry values, a tree node and a reader contract. Point2D, Size2D and Vector2D
 * are mutable structs of doubles, copied on each assignment. SpatialNode holds Parent, Left,
 * Right, FirstChild and LastChild references along with geometry, style and attributes.
 * IGeometryReader exposes a header, bounds, distances and lookups addressed by uint index.
 */
using System.Collections.Generic;

public struct Point2D
{
    public double X;
    public double Y;
}

public struct Size2D
{
    public double Width;
    public double Height;
}

public struct Vector2D
{
    public double X;
    public double Y;
}

[NodeFormat(0)]
[NodeVersion(2)]
internal sealed class SpatialNode
{
    public NodePoint StartPoint;
    public NodePoint EndPoint;
    public long Id;
    public double Length;
    public int Level;
    public int Index;
    public int Flags;
    public NodeStyle Style;
    /// <summary>
    /// All five links are plain references that start as null, and the class does nothing to keep
    /// them consistent with each other, so that is left to the code that assigns them.
    /// </summary>
    public SpatialNode Parent;
    public SpatialNode Left;
    public SpatialNode Right;
    public SpatialNode FirstChild;
    public SpatialNode LastChild;
    public NodeGeometry Geometry;
    public NodeAttributes Attributes;
    internal bool IsLocked;
    internal NodeOwner Owner;
}

public interface IGeometryReader
{
    GeometryHeader GetHeader();
    bool IsValid();
    bool IsEmpty();
    double GetTolerance();
    double GetNumber(uint index);
    BoundingBox3D GetBounds(uint index);
    char GetChar(uint index);
    uint GetIndex(char value);
    double GetDistance(uint from, uint to);
    double GetLength(uint index);
    List<List<Point>> GetGroups(uint index);
    /// <summary>
    /// Both TryResolve overloads follow the try pattern: they return false instead of throwing, and
    /// the resolved string comes back through the out parameter.
    /// </summary>
    bool TryResolve(GeometryKey key, out string result);
    bool TryResolve(string key, out string result);
    void SetIndices(uint index, int[] indices);
    uint GetNext(uint index);
}
