/*
 * Revit command that extracts the active model. It hooks a dialog handler, gives the exporter the
 * project units, and checks that print settings can be configured for the view. It then runs the
 * export inside one transaction.
 */
using System;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI.Events;

namespace Calbedex.Plugins.Revit
{
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]

  public class BexExport : IExternalCommand
  {
    public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
    {
      Document doc = cmdData.Application.ActiveUIDocument.Document;

      try
      {
        // Subscribed first. The finally block unsubscribes it and deletes the temporary print
        // setting on every exit, including the early failed return.
        cmdData.Application.DialogBoxShowing += ModelExporter.OnDialogBoxShowing;

        Units prjUnits = doc.GetUnits();
        ModelExporter.DisplayUnits = prjUnits;

        // If configuration fails, the user is shown help about the view and the command fails
        // before any transaction opens.
        if (!ModelExporter.ConfigurePrintSettings(doc))
        {
          ModelExporter.ShowWrongViewHelp();
          return Result.Failed;
        }

        using (Transaction trans = new Transaction(doc, "Box Extraction"))
        {

          trans.Start();
          ModelExporter.RunExport(cmdData.Application);
          trans.Commit();
        }

        return Result.Succeeded;
      }
      catch (Exception e)
      {
        msg = (e.Message + Convert.ToString("\r\n") + e.StackTrace);
        return Result.Failed;
      }
      finally
      {
        // Clean up event and variables
        cmdData.Application.DialogBoxShowing -= ModelExporter.OnDialogBoxShowing;
        ModelExporter.DeleteTemporaryPrintSetting(doc);
      }
    }
  }
}
