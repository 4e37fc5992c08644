/*
 * Runs the export job on the active document inside one transaction. Before exporting, it hooks
 * the job's dialog handler and hands over the document units. If print settings cannot be
 * configured, it shows a warning and fails.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using Transaction = Autodesk.Revit.DB.Transaction;
using Autodesk.Revit.Attributes;

namespace Calbedex.Plugins.Revit
{
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class BexExport : IExternalCommand
    {
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            Document document = cmdData.Application.ActiveUIDocument.Document;
            Result result;
            try
            {
                // Attached before any work starts, so Revit dialogs raised during the export reach
                // the job's handler.
                cmdData.Application.DialogBoxShowing += ExportJob.OnDialogBoxShowing;

                ExportJob.DisplayUnits = document.GetUnits();
                if(!ExportJob.TryConfigurePrintSettings(document))
                {
                    ExportJob.ShowWarning();
                    return Autodesk.Revit.UI.Result.Failed;
                }

                // If Run throws, the transaction is disposed without Commit, and Revit rolls back
                // the uncommitted changes.
                using (Transaction t = new Transaction(document, "Export Project"))
                {
                    t.Start();
                    ExportJob.Run(cmdData.Application);
                    result = Result.Succeeded;
                    t.Commit();
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message + " " + ex.StackTrace;
                result = Result.Failed;
            }
            finally
            {
                // The finally block also runs after the early failed return, so the handler is
                // always detached and the print setting restored.
                cmdData.Application.DialogBoxShowing -= ExportJob.OnDialogBoxShowing;
                ExportJob.RestorePrintSetting(document);
            }
            return result;
        }
    }
}
