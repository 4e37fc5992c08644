using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The room step that ModelExporter's RunExport calls: the document's rooms and, per area plan,
/// its areas, written in the frame of an unrotated plan at the origin (model X and Y, stored as
/// the drawing frames store a plan view's right and up directions).
/// </summary>
internal sealed partial class RoomAreaExporter
{
    internal static void Export(Document document, IRoomExporterV2 exporter, XYZ offset)
    {
        var frame = new BoundsElementWriter(string.Empty, string.Empty, new BoundingBoxUV(), XYZ.Zero, new XYZ(0, 0, 1), new XYZ(1, 0, 0), null);
        ExportRoomElements(document, exporter, string.Empty, frame, new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_Rooms).WhereElementIsNotElementType(), null, offset);
        // An area shown in several area plans is written once, with the first plan that shows it.
        var written = new HashSet<int>();
        foreach (ViewPlan plan in new FilteredElementCollector(document).OfClass(typeof(ViewPlan)).Cast<ViewPlan>().Where(v => v.ViewType == ViewType.AreaPlan && !v.IsTemplate))
        {
            var areas = new FilteredElementCollector(document, plan.Id).OfCategory(BuiltInCategory.OST_Areas).WhereElementIsNotElementType().Where(a => written.Add(a.Id.IntegerValue)).ToList();
            ExportRooms(document, exporter, string.Empty, frame, areas, plan, offset);
        }
    }

    /// <summary>
    /// The rooms' counterpart of ExportRooms, which writes the areas: a placed room's name, number
    /// and area in square metres, its parameters, and its floor faces or its outline, as the
    /// exporter asks.
    /// </summary>
    private static void ExportRoomElements(Document document, IRoomExporterV2 exporter, string exportErrorProperty, BoundsElementWriter writer, IEnumerable<Element> rooms, ViewPlan roomBoundingView, XYZ offset)
    {
        foreach (Element element in rooms)
        {
            Room room = element as Room;
            if (room == null) continue;
            double area = UnitConversion.FeetToMeters(UnitConversion.FeetToMeters(room.Area));
            if (area == 0)
            {
                exporter.AddError(StringTable.cxg(-417500552) + room.Name + exportErrorProperty);
                continue;
            }
            var items = new List<AttributePair>
            {
                new AttributePair(StringTable.cxg(-417500585), room.Name),
                new AttributePair(StringTable.cxg(-417500248), room.Number),
                exporter.CreateItem(StringTable.cxg(-417500225), area)
            };
            List<ParameterRecord> parameters = GetParameters(room, exporter.GetProperties());
            switch (exporter.GetPrimaryTable())
            {
                case IFCParameterizedSpaceBoundaries.SpaceBoundaries_Preview:
                    double minHeight, maxHeight;
                    List<Triangle2D> geoms = CreateSpaceBoundariesPreview(document, roomBoundingView, room, writer, offset, exporter, out minHeight, out maxHeight);
                    exporter.Build(room, room.UniqueId, items, parameters, geoms, area, minHeight, maxHeight);
                    break;
                case IFCParameterizedSpaceBoundaries.SpaceBoundaries_Parameterized:
                    exporter.Build(room.UniqueId, items, parameters, CreateSpace2DBoundaries(room, writer, offset), area);
                    break;
            }
        }
    }
}
