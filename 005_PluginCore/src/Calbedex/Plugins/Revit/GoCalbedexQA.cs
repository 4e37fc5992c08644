/*
 * Revit command that passes a fixed web address to Process.Start, which opens it outside Revit,
 * and returns Succeeded without touching the model.
 */
using System.Diagnostics;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
    [TransactionAttribute(TransactionMode.Manual)]
    [RegenerationAttribute(RegenerationOption.Manual)]
    public class GoCalbedexQA : IExternalCommand
    {
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            Process.Start("https://www.calbedex.com/inbim/plug-in-for-revit-qa?utm_source=qa_tab");
            return Result.Succeeded;
        }
    }
}
