/*
 * Room export contract with the same members as IRoomExportContext, but using ParameterValue,
 * RoomFixture, RoomFinish and ExportHeader types; the two are not interchangeable.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB.Architecture;

public interface IRoomExporter
{
    double GetScale();
    string GetName();
    Dictionary<string, object> GetProperties();
    /// <summary>
    /// Property values are written as strings, while GetProperties returns them typed as object.
    /// </summary>
    void SetProperty(string key, string value);
    ParameterValue CreateItem(string name, double value);
    /// <summary>
    /// Overload taking a Revit Room with its area, perimeter and height.
    /// </summary>
    void AddRoom(Room room, string name, List<ParameterValue> parameters, List<RoomFixture> fixtures, List<RoomFinish> finishes, double area, double perimeter, double height);
    void AddRoom(string name, List<ParameterValue> parameters, List<RoomFixture> fixtures, List<List<Contour>> contours, double height);
    void AddRoomElements(string name, List<RoomFixture> fixtures, List<List<Contour>> contours, double height);
    /// <summary>
    /// Overload locating elements by name, code, index and elevation rather than by contours.
    /// </summary>
    void AddRoomElements(string name, string code, int index, double elevation, List<RoomFixture> fixtures, List<RoomFinish> finishes);
    ExportHeader GetHeaderSection();
    ExportHeader GetBodySection();
    void Save(string path);
}
