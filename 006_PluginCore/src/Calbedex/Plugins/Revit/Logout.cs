/*
 * Logs the user out through AuthenticationController; read-only transaction mode means Revit opens
 * no model transaction, since the document is not changed.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Revit.Auth;

namespace Calbedex.Plugins.Revit
{
    [Transaction(TransactionMode.ReadOnly)]
    [Regeneration(RegenerationOption.Manual)]
    public class Logout : IExternalCommand
    {
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems) {
            AuthenticationController.Logout();
            return Result.Succeeded;
        }
    }
}
