using System.Collections.Generic;
using Autodesk.Revit.DB.Architecture;

/// <summary>
/// Mirrors IRoomExporter member for member, but uses the Writer-prefixed item, segment, opening and
/// warning types, so the two contracts cannot be swapped.
/// </summary>
public interface IRoomExportWriter
{
    double GetTotalArea();
    string GetName();
    Dictionary<string, object> GetProperties();
    void SetProperty(string key, string value);
    WriterRoomItem AddRoom(string name, double area);
    /// <summary>
    /// Position is passed as x, y and z beside the Room, so callers supply it apart from the
    /// element.
    /// </summary>
    void WriteRoom(Room room, string name, List<WriterRoomItem> rooms, List<WriterRoomSegment> segments, List<WriterRoomOpening> openings, double x, double y, double z);
    void WriteRoom(string name, List<WriterRoomItem> rooms, List<WriterRoomSegment> segments, List<List<Double2>> outlines, double height);
    void WriteSummary(string name, List<WriterRoomSegment> segments, List<List<Double2>> outlines, double height);
    /// <summary>
    /// This overload takes a code, count and area that the first WriteSummary overload has no way
    /// to receive.
    /// </summary>
    void WriteSummary(string name, string code, int count, double area, List<WriterRoomSegment> segments, List<WriterRoomOpening> openings);
    WriterWarningList GetErrors();
    WriterWarningList GetWarnings();
    void SetOutputPath(string path);
}

/// <summary>
/// Unlike the other two room contracts, this one has AddSpace and WriteDetails but no SetProperty,
/// and its WriteRoom overloads take no Room element.
/// </summary>
public interface IRoomExportSource
{
    double GetTotalArea();
    string GetName();
    Dictionary<string, object> GetProperties();
    SourceRoomItem AddRoom(string name, double area);
    SourceRoomItem AddSpace(string name, double area);
    void WriteRoom(string name, List<SourceRoomItem> rooms, List<SourceRoomSegment> segments, List<SourceRoomOpening> openings, double x, double y, double z);
    void WriteRoom(string name, List<SourceRoomItem> rooms, List<SourceRoomSegment> segments, List<List<Double2>> outlines, double height);
    void WriteSummary(string name, List<SourceRoomSegment> segments, List<SourceRoomOpening> openings);
    void WriteSummary(string name, List<SourceRoomSegment> segments, List<List<Double2>> outlines, double height);
    void WriteDetails(string name, List<SourceRoomSegment> segments, List<List<Double2>> outlines);
    SourceWarningList GetErrors();
    SourceWarningList GetWarnings();
    void SetOutputPath(string path);
}

