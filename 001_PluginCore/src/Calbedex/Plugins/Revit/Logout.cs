/*
 * Read-only Revit command that ends the session through SessionManager.Logout and returns
 * Succeeded unless Logout throws.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit {
	[Transaction(TransactionMode.ReadOnly)]
	[Regeneration(RegenerationOption.Manual)]
	public class Logout : IExternalCommand {
		public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems) {
			Result result = Result.Succeeded;
			
			
			SessionManager.Logout();

			return result;
		}
	}
}
