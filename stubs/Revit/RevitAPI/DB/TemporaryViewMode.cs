// Stand-in for the host's Autodesk.Revit.DB.TemporaryViewMode: the temporary display modes of a view.
namespace Autodesk.Revit.DB
{
    public enum TemporaryViewMode { TemporaryHideIsolate = 1, TemporaryViewProperties = 2, WorksharingDisplay = 3 }
}
