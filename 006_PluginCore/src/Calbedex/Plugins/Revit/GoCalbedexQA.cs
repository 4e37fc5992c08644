/*
 * Opens a fixed QA web page in the system's default browser and always reports success to Revit.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Calbedex.Plugins.Revit.Auth;

namespace Calbedex.Plugins.Revit
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class GoCalbedexQA : IExternalCommand
    {
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // UseShellExecute hands the address to the shell, which opens it in the default
            // browser instead of running it as a program.
            var processInfo = new System.Diagnostics.ProcessStartInfo("https://qa.example/App/QA") { UseShellExecute = true,};
            System.Diagnostics.Process.Start(processInfo);
            
            return Result.Succeeded;
        }
    }
}
