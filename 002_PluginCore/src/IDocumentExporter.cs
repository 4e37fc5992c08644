using System.Collections.Generic;

/// <summary>
/// Writes area data for a document; GetScaleFactor converts model units to output units.
/// </summary>
internal interface IDocumentExporter
{
    double GetScaleFactor();
    string GetName();
    Dictionary<string, object> GetProperties();
    StringPair CreateItem(string name, double value);
    StringPair CreateGroup(string name, double value);
    /// <summary>
    /// This overload takes corner sets and a 3D origin; the next one takes flat outlines and a
    /// single value.
    /// </summary>
    void Build(string name, List<StringPair> items, List<Quad> quads, List<Triangle2D> corners, double x, double y, double z);
    void Build(string name, List<StringPair> items, List<Quad> quads, List<List<Double2>> outlines, double value);
    /// <summary>
    /// Attach adds to an item already built under the given name, so it should follow Build.
    /// </summary>
    void Attach(string name, List<Quad> quads, List<Triangle2D> corners);
    void Attach(string name, List<Quad> quads, List<List<Double2>> outlines, double value);
    void Link(string name, List<Quad> quads, List<List<Double2>> outlines);
    AreaMode GetPrimaryTable();
    AreaMode GetSecondaryTable();
    /// <summary>
    /// Save is the last call, once all items have been built and attached.
    /// </summary>
    void Save(string path);
    /// <summary>
    /// A note about a room or area that the export skips (no area, or a boundary that is not a closed loop).
    /// </summary>
    void Log(string message);
}

/// <summary>
/// How an area is written: as a mesh of its faces, or as its outline.
/// </summary>
internal enum AreaMode
{
    Mesh,
    Outline
}
