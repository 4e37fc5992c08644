/*
 * Contract for writing model content. It reports scale, document name and metadata, and creates
 * named points and nodes. It writes geometry and layers in several variants: with offsets, solids,
 * contours, an elevation or a grid spacing. It also moves through a node tree through its root
 * node, its active node and selection by name.
 */
using System.Collections.Generic;

public interface IModelWriter
{
    double GetScale();
    string GetDocumentName();
    Dictionary<string, object> GetMetadata();
    SurfacePoint AddPoint(string name, double value);
    SurfacePoint AddNode(string name, double value);
    void WriteGeometry(string name, List<SurfacePoint> points, List<ModelLayer> layers, List<SolidBody> solids, double offsetX, double offsetY, double offsetZ);
    void WriteGeometryWithLayers(string name, List<SurfacePoint> points, List<ModelLayer> layers, List<List<Contour>> contours, double elevation);
    void WriteLayer(string name, List<ModelLayer> layers, List<SolidBody> solids);
    void WriteLayerWithGrid(string name, List<ModelLayer> layers, List<List<Contour>> contours, double spacing);
    void WriteGrid(string name, List<ModelLayer> layers, List<List<Contour>> contours);
    ModelNode GetRootNode();
    ModelNode GetActiveNode();
    void SelectNode(string name);
}
