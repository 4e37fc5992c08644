using System.Collections.Generic;
using Autodesk.Revit.DB.Architecture;

/// <summary>
/// Room version of the exporter; Build can take the Revit Room the data comes from.
/// </summary>
public interface IRoomExporter
{
    double GetScaleFactor();
    string GetName();
    Dictionary<string, object> GetProperties();
    void SetProperty(string key, string value);
    NamePair CreateItem(string name, double value);
    void Build(Room room, string name, List<NamePair> items, List<TextQuad> quads, List<Triangle2D> slots, double x, double y, double z);
    void Build(string name, List<NamePair> items, List<TextQuad> quads, List<List<Double2>> outlines, double value);
    void Attach(string name, List<TextQuad> quads, List<List<Double2>> outlines, double value);
    void Attach(string name, string label, int index, double value, List<TextQuad> quads, List<Triangle2D> slots);
    CalculationMode GetPrimaryTable();
    CalculationMode ExportRoomsAs();
    void AddMessage(string message);
}

/// <summary>
/// Same calls as IRoomExporter but with the V2 item, label and view types, so the two versions do
/// not mix.
/// </summary>
public interface IRoomExporterV2
{
    double GetScaleFactor();
    string GetName();
    Dictionary<string, object> GetProperties();
    void SetProperty(string key, string value);
    AttributePair CreateItem(string name, double value);
    void Build(Room room, string name, List<AttributePair> items, List<ParameterRecord> labels, List<Triangle2D> views, double x, double y, double z);
    void Build(string name, List<AttributePair> items, List<ParameterRecord> labels, List<List<Double2>> outlines, double value);
    void Attach(string name, List<ParameterRecord> labels, List<List<Double2>> outlines, double value);
    void Attach(string name, string label, int index, double value, List<ParameterRecord> labels, List<Triangle2D> views);
    IFCParameterizedSpaceBoundaries GetPrimaryTable();
    IFCParameterizedSpaceBoundaries ExportParameterizedSpaceBoundaries();
    void AddError(string message);
}

/// <summary>
/// How a room is written: as its faces, or as its outline with the room's area.
/// </summary>
public enum CalculationMode
{
    RoomFace,
    RoomVolume
}

/// <summary>
/// How an area's boundaries are written: the preview outline, or the parameterized boundaries.
/// </summary>
public enum IFCParameterizedSpaceBoundaries
{
    SpaceBoundaries_Preview,
    SpaceBoundaries_Parameterized
}
