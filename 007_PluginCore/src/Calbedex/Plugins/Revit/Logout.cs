/*
 * A Revit external command that calls AuthSession.Logout and always returns Succeeded; its
 * read-only transaction mode means it does not change the document.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.ReadOnly)]
    public class Logout : IExternalCommand
    {
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            Result result = Result.Succeeded;
            AuthSession.Logout();
            return result;
        }
    }
}
