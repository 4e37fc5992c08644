/*
 * Contract for assembling a room export: it reads scale, name and a property dictionary, creates
 * named numeric parameters, adds rooms or room elements with fixtures, finishes or contours,
 * exposes header and body sections, and saves to a path.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB.Architecture;

public interface IRoomExportContext
{
    double GetScale();
    string GetName();
    Dictionary<string, object> GetProperties();
    void SetProperty(string key, string value);
    ExportParameter CreateItem(string name, double value);
    /// <summary>
    /// Overload taking a Revit Room plus its measured area, perimeter and height.
    /// </summary>
    void AddRoom(Room room, string name, List<ExportParameter> parameters, List<RoomFixtureSet> fixtures, List<RoomFinishSet> finishes, double area, double perimeter, double height);
    /// <summary>
    /// Overload without a Room, where nested contour lists give the room's outline.
    /// </summary>
    void AddRoom(string name, List<ExportParameter> parameters, List<RoomFixtureSet> fixtures, List<List<Contour>> contours, double height);
    void AddRoomElements(string name, List<RoomFixtureSet> fixtures, List<List<Contour>> contours, double height);
    void AddRoomElements(string name, string code, int index, double elevation, List<RoomFixtureSet> fixtures, List<RoomFinishSet> finishes);
    ExportBody GetHeaderSection();
    ExportBody GetBodySection();
    void Save(string path);
}
