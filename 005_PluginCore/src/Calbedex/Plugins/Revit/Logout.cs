/*
 * Revit command whose Execute only calls PluginEntry.RegisterCommands and returns Succeeded; its
 * read-only transaction mode keeps it from modifying the document.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
    [TransactionAttribute(TransactionMode.ReadOnly)]
    [RegenerationAttribute(RegenerationOption.Manual)]
    public class Logout : IExternalCommand
    {
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            PluginEntry.RegisterCommands();

            return Result.Succeeded;
        }
    }
}
