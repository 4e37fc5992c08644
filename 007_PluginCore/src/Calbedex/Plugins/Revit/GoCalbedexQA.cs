/*
 * A Revit external command that opens AppUrls.CalbedexQAUrl with Process.Start, which uses the
 * system's default handler for that value, and then always reports success.
 */
using System.Diagnostics;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using UIFrameworkServices;

namespace Calbedex.Plugins.Revit
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class GoCalbedexQA : IExternalCommand
    {
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            Process.Start(AppUrls.CalbedexQAUrl);
            return Result.Succeeded;
        }
    }
}
