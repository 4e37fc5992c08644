using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Plugin.Interopability;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The room step that ExportUtilities's ExportRooms runs: the document's rooms and, per area
/// plan, its areas, written in the frame of an unrotated plan at the origin (model X and Y, stored
/// as the drawing frames store a plan view's right and up directions).
/// </summary>
internal sealed partial class RoomFileExporter
{
    internal static void Export(Document doc, IRoomExporter exporter, XYZ shiftOrigin)
    {
        var frame = new MapAnnotation(string.Empty, string.Empty, new Bounds2D(), Vector3D.Zero(), new Vector3D(0, 0, 1), new Vector3D(1, 0, 0), null);
        AddRooms(doc, exporter, string.Empty, frame, new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_Rooms).WhereElementIsNotElementType(), null, shiftOrigin);
        // An area shown in several area plans is written once, with the first plan that shows it.
        var written = new HashSet<int>();
        foreach (ViewPlan plan in new FilteredElementCollector(doc).OfClass(typeof(ViewPlan)).Cast<ViewPlan>().Where(v => v.ViewType == ViewType.AreaPlan && !v.IsTemplate))
        {
            var areas = new FilteredElementCollector(doc, plan.Id).OfCategory(BuiltInCategory.OST_Areas).WhereElementIsNotElementType().Where(a => written.Add(a.Id.IntegerValue)).ToList();
            AddRoomsPlan(doc, exporter, string.Empty, frame, areas, plan, shiftOrigin);
        }
    }

    /// <summary>
    /// The rooms' counterpart of AddRoomsPlan, which writes the areas: a placed room's name, number
    /// and area in square metres, its parameters, and its floor faces or its outline, as the
    /// exporter asks.
    /// </summary>
    static void AddRooms(Document doc, IRoomExporter exporter, string warningHeader, MapAnnotation annotation, IEnumerable<Element> spatialElements, ViewPlan roomPlan, XYZ shiftOrigin)
    {
        foreach (Element element in spatialElements)
        {
            Room room = element as Room;
            if (room == null) continue;
            double area = UnitConversion.FeetToMeters(UnitConversion.FeetToMeters(room.Area));
            if (area == 0)
            {
                exporter.AddMessage(StringTable.cxg(-417500552) + room.Name + warningHeader);
                continue;
            }
            var items = new List<NamePair>
            {
                new NamePair(StringTable.cxg(-417500585), room.Name),
                new NamePair(StringTable.cxg(-417500248), room.Number),
                exporter.CreateItem(StringTable.cxg(-417500225), area)
            };
            List<TextQuad> parameters = GetParameters(room, exporter.GetProperties());
            switch (exporter.GetPrimaryTable())
            {
                case CalculationMode.RoomFace:
                    double bottom, top;
                    List<Triangle2D> faces = GetSpatialElementFaces(doc, roomPlan, room, annotation, shiftOrigin, exporter, out bottom, out top);
                    exporter.Build(room, room.UniqueId, items, parameters, faces, area, bottom, top);
                    break;
                case CalculationMode.RoomVolume:
                    exporter.Build(room.UniqueId, items, parameters, convertXYZ(room, annotation, shiftOrigin), area);
                    break;
            }
        }
    }
}
