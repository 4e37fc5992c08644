using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
  /// <summary>
  /// The "IFCToBox" command ("Move an IFC model to the box."): the upload page for the active
  /// document. FileUploadHandler runs the page on the document's export source, and
  /// DocumentExporter exports and uploads the files the page commits through the drawing
  /// exporter's ExportHandler.
  /// </summary>
  [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
  public class IFCToBox : IExternalCommand
  {
    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      Document document = commandData.Application.ActiveUIDocument.Document;
      FileUploadHandler controller = FileUploadHandler.Create(new RevitProjectDataProvider(document));
      if (controller == null)
      {
        return Result.Cancelled;
      }
      // Created here, on Revit's thread: the exporter sends its document steps back to this
      // thread's context.
      var exporter = new ExportUtilities.ExportHandler(CadProgramRegistry.GetProgram(), CadProgramRegistry.GetUserName(), CadProgramRegistry.GetProjectPath(), document);
      new DocumentExporter(document, controller, exporter).StartUpload();
      return Result.Succeeded;
    }
  }
}
