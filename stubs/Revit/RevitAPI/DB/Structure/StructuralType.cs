// Stand-in for the host's Autodesk.Revit.DB.Structure namespace, which the add-in's files import
// (TempProcessTracker, ExportPreviewWindow, RoomFileExporter): its StructuralType, the kind of a
// placed family instance.
namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural = 0 }
}
