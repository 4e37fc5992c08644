/*
 * Declares a room exporter contract that adds rooms and reports a total area. It writes room and
 * summary records, each through two overloads, and reports errors and warnings. ProjectInfo groups
 * a project's name, code, address, room records and metadata.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB.Architecture;

public interface IRoomExporter
{
    double GetTotalArea();
    string GetName();
    Dictionary<string, object> GetProperties();
    void SetProperty(string key, string value);
    RoomItem AddRoom(string name, double area);
    /// <summary>
    /// Takes a Revit Room plus an x, y, z position. The next overload works from outline point
    /// lists and a height instead.
    /// </summary>
    void WriteRoom(Room room, string name, List<RoomItem> rooms, List<RoomSegment> segments, List<RoomOpening> openings, double x, double y, double z);
    void WriteRoom(string name, List<RoomItem> rooms, List<RoomSegment> segments, List<List<Point>> outlines, double height);
    void WriteSummary(string name, List<RoomSegment> segments, List<List<Point>> outlines, double height);
    void WriteSummary(string name, string code, int count, double area, List<RoomSegment> segments, List<RoomOpening> openings);
    WarningList GetErrors();
    WarningList GetWarnings();
    void SetOutputPath(string path);
}

internal sealed class ProjectInfo
{
    public string Name;
    public string Code;
    public string Address;
    public List<RoomRecord> Rooms;
    public ProjectMetadata Metadata;
}
