/*
 * Revit command that saves the session's in-session print setup under a newly generated name,
 * finds the saved PrintSetting again by that name, and makes it current. It then sets centered
 * paper placement and zoom on that setting and saves it. Execute takes the active document and
 * runs this whole sequence inside one manual transaction. Any exception becomes a failed result
 * whose message carries the exception text and stack trace.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using System.Security;


namespace Calbedex.Plugins.Revit
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]

    public class ADSetPrintsettings : IExternalCommand
    {
        void ADExample(Document doc)
        {
            string myRandomWord = "CalbedexBIM";
                                              // Random.Next is non-negative, so names look like
                                              // "CalbedexBIM" + 12345 = "CalbedexBIM12345"; the
                                              // suffix keeps runs from reusing one name, though a
                                              // repeat is possible.
                                              int randomNumber = new System.Random().Next();

            //random number

            string printSetUpName = myRandomWord + randomNumber;

            using (Transaction t = new Transaction(doc, "Print with new random sheet"))
            {
                t.Start();
                PrintManager printManager = doc.PrintManager;

                // InSession is made current first because SaveAs stores the current setting under
                // the new name.
                printManager.PrintSetup.CurrentPrintSetting =
                printManager.PrintSetup.InSession;
                printManager.PrintSetup.SaveAs(printSetUpName);
                // retrieve print settings with same name
                FilteredElementCollector psCollector =
                    new FilteredElementCollector(doc);
                psCollector.OfClass(typeof(PrintSetting));
                PrintSetting psToUse = null;
                // Elements are matched on exact name, and the loop stops at the first PrintSetting
                // whose name equals the generated one.
                foreach (PrintSetting ps in psCollector.ToElements())
                {
                    if (ps.Name == printSetUpName)
                    {
                        psToUse = ps;
                        break;
                    }
                }
                // set to use current print settings
                printManager.PrintSetup.CurrentPrintSetting = psToUse;
                // Apply makes the chosen setting active before its parameters are edited, and the
                // Save below writes the placement and zoom changes back to that named setting.
                printManager.Apply();

                // Set placemnet,zoom, ,yes and save
                psToUse.PrintParameters.PaperPlacement =PaperPlacementType.Center;
                psToUse.PrintParameters.ZoomType = ZoomType.Zoom;
                printManager.PrintSetup.Save();

                t.Commit();
            }
        }

        public Autodesk.Revit.UI.Result Execute(
          ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            try
            {
                Document doc = cmdData.Application.ActiveUIDocument.Document;

                ADExample(doc);

                return Result.Succeeded;
            }
            catch (Exception e)
            {
                // The message returned to Revit is the exception text, a line break, then the
                // stack trace.
                msg = (e.Message + Convert.ToString("\r\n") + e.StackTrace);
                return Result.Failed;
            }
        }
    }
}
