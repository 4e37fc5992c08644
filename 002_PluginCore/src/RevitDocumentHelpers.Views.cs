using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

/// <summary>
/// The view lookups of RevitDocumentHelpers that the comments pane uses.
/// </summary>
public static partial class RevitDocumentHelpers
{
    /// <summary>
    /// Retrieves a list of all 3D, walkthrough and rendering View3D elements that are not templates
    /// </summary>
    /// <param name="document">Revit Document to filter from</param>
    /// <returns>A list of View3D elements</returns>
    public static List<View3D> Get3DViews(Document document)
    {
        FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
        filteredElementCollector.OfCategory(BuiltInCategory.OST_Views);
        List<View3D> list = new List<View3D>();
        using (IEnumerator<Element> enumerator = filteredElementCollector.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Element element = enumerator.Current;
                if (element is View3D)
                {
                    View3D view = element as View3D;
                    ViewType viewType = view.ViewType;
                    // Only perspective-style and walkthrough types are kept; other View3D types
                    // are ignored.
                    if (viewType == ViewType.ThreeD || viewType == ViewType.Walkthrough || viewType == ViewType.Rendering)
                    {
                        if (!view.IsTemplate)
                        {
                            list.Add(view);
                        }
                    }
                }
            }
        }
        return list;
    }

    public static ProjectPosition GetProjectPosition(Document document)
    {
        // The position at the internal origin of the active project location.
        XYZ xyz = new XYZ(0.0, 0.0, 0.0);
        ProjectLocation activeProjectLocation = document.ActiveProjectLocation;
        if (activeProjectLocation == null)
        {
            return null;
        }
        return activeProjectLocation.GetProjectPosition(xyz);
    }

    private static List<ViewType> ScheduleViewTypes = new List<ViewType>
    {
        ViewType.PanelSchedule,
        ViewType.Schedule
    };

    /// <summary>
    /// The printable sheets and/or the other printable views of a document, leaving out view
    /// templates.
    /// </summary>
    public static List<View> GetViews(Document document, bool includeSheets, bool includeViews)
    {
        return GetPrintableViews<View>(document).Where(view => view.ViewType == ViewType.DrawingSheet ? includeSheets : includeViews).ToList();
    }
}
