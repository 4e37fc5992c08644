/*
 * Creates a new named print setting from the in-session print setup inside one transaction. It
 * then finds that setting again as an element, makes it current, and sets its paper placement to
 * margins and its zoom type to zoom before saving. Execute runs this on the active document and
 * turns any exception into a failed result carrying the message and stack trace.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System;

namespace Calbedex.Plugins.Revit
{
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class ADSetPrintsettings : IExternalCommand
    {
        private void ADExample(Document doc)
        {
            // A random non-negative int is appended to the name, so 12345 gives a name ending in
            // TESTPS_12345 and repeated runs are unlikely to hit an existing setting name.
            int num = (new System.Random()).Next();
            string name = "\\TESTPS_" + num.ToString();
            using (Transaction trans = new Transaction(doc, "Add PrintSettings"))
            {
                trans.Start();

                PrintManager newPrintManager = doc.PrintManager;
                // SaveAs stores the current setting under the new name, so the in-session setup is
                // made current first to serve as the source.
                newPrintManager.PrintSetup.CurrentPrintSetting = newPrintManager.PrintSetup.InSession;
                newPrintManager.PrintSetup.SaveAs(name);

                FilteredElementCollector fec = new FilteredElementCollector(doc);
                fec.OfClass(typeof(PrintSetting));

                PrintSetting thisone = null;
                // SaveAs hands back no element, so every PrintSetting in the document is scanned
                // for the exact name just saved.
                foreach (PrintSetting item in fec.ToElements())
                {
                    if (item.Name == name)
                    {
                        thisone = item as PrintSetting;
                        break;
                    }
                }
                
                // Apply makes the found setting active before its parameters change, and Save
                // afterwards writes those changes back to the named setting.
                newPrintManager.PrintSetup.CurrentPrintSetting = thisone;
                newPrintManager.Apply();

                thisone.PrintParameters.PaperPlacement = PaperPlacementType.Margins;
                thisone.PrintParameters.ZoomType = ZoomType.Zoom;
                newPrintManager.PrintSetup.Save();
                trans.Commit();

            }
        }
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            try
            {
                Document m_Doc = cmdData.Application.ActiveUIDocument.Document;
                ADExample(m_Doc);
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                msg = ex.Message + " " + ex.StackTrace;
                return Result.Failed;
            }
        }
    }
}
