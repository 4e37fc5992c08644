// Stand-in for the host's Autodesk.Revit.DB.IModelExportContext: the export context of a model
// (3D) export. This stand-in's CustomExporter calls only the IExportContext members, so the node
// callbacks of the host's interface are not declared here.
namespace Autodesk.Revit.DB
{
    public interface IModelExportContext : IExportContext
    {
    }
}
